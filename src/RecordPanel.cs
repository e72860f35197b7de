/*
 * Shows the unlocked snack, ice cream and toy items as icon grids, and each cell opens a shared
 * detail preview. On each enable, cells are created only as needed to match the current unlock
 * counts, then bound to item data by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordPanel : MonoEnhanced
{
    [SerializeField] private EButton CloseButton;

    [SerializeField] private EButton SelfButton;

    [SerializeField] private Image ItemImage;
    [SerializeField] private Text ItemDesc;

    [SerializeField] private Transform SnackItemParent;
    [SerializeField] private Transform IceCreamParent;
    [SerializeField] private Transform ToyItemParent;
    [SerializeField] private GameObject ItemPrefab;

    [SerializeField] private RecordDetailPanel DetailPanel;

    /// <summary>
    /// Each list follows the matching unlock list in GameCore, index for index.
    /// </summary>
    private List<RecordItem> SnackItems;
    private List<RecordItem> IceItems;
    private List<RecordItem> ToyItems;
    public override void Init()
    {
        base.Init();
        SnackItems = new List<RecordItem>();
        ToyItems = new List<RecordItem>();
        IceItems = new List<RecordItem>();
        SelfButton.SetClickEvent(Disable, false);
        CloseButton.SetClickEvent(Disable, false);
        Disable();
    }

    /// <summary>
    /// Called from each cell's click; all cells share this one detail panel.
    /// </summary>
    public void SetPreviewItem( ItemData data)
    {
        DetailPanel.SetData(data);
    }
    void OnEnable()
    {
        // Rows are added and rebound only when there are fewer rows than unlocked items. For
        // example, 3 cells and 5 unlocks create 2 cells, then bind all 5. With equal counts
        // nothing is rebound. The list null check covers an enable that happens before Init.
        if (SingletonMono<GameCore>.Instance.UnlockSnackItems != null && SnackItems != null && SnackItems.Count < SingletonMono<GameCore>.Instance.UnlockSnackItems.Count)
        {
            var count = SingletonMono<GameCore>.Instance.UnlockSnackItems.Count - SnackItems.Count;
            for (int i = 0; i < count; i++)
            {
                SnackItems.Add(Utils.CreateGameObject<RecordItem>(ItemPrefab, SnackItemParent));
            }

            for (int i = 0; i < SnackItems.Count; i++)
            {
                // Cell i shows unlock entry i, so the cell order follows the order of the unlock
                // list.
                SnackItems[i].SetItemData(SingletonMono<DataManager>.Instance.GetItemData(SingletonMono<GameCore>.Instance.UnlockSnackItems[i]), this);
            }
        }
        
        // The same grow-and-rebind step, applied to ice cream items.
        if (SingletonMono<GameCore>.Instance.UnlockIcecreamItems != null && IceItems != null && IceItems.Count < SingletonMono<GameCore>.Instance.UnlockIcecreamItems.Count)
        {
            var count = SingletonMono<GameCore>.Instance.UnlockIcecreamItems.Count - IceItems.Count;
            for (int i = 0; i < count; i++)
            {
                IceItems.Add(Utils.CreateGameObject<RecordItem>(ItemPrefab, IceCreamParent));
            }

            for (int i = 0; i < IceItems.Count; i++)
            {
                IceItems[i].SetItemData(SingletonMono<DataManager>.Instance.GetItemData(SingletonMono<GameCore>.Instance.UnlockIcecreamItems[i]), this);
            }
        }
        if (SingletonMono<GameCore>.Instance.UnlockToyItems != null && ToyItems != null && ToyItems.Count < SingletonMono<GameCore>.Instance.UnlockToyItems.Count)
        {
            var count = SingletonMono<GameCore>.Instance.UnlockToyItems.Count - ToyItems.Count;
            for (int i = 0; i < count; i++)
            {
                ToyItems.Add(Utils.CreateGameObject<RecordItem>(ItemPrefab, ToyItemParent));
            }

            for (int i = 0; i < ToyItems.Count; i++)
            {
                ToyItems[i].SetItemData(SingletonMono<DataManager>.Instance.GetItemData(SingletonMono<GameCore>.Instance.UnlockToyItems[i]), this);
            }
        }
    }
}
