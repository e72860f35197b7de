/*
 * Drives one shelf slot, which has three states. A slot is locked (Status 0) with an unlock price,
 * stocked with an icon and a take-down button showing the count, or empty with a placeholder icon.
 * ShelfPanel calls SetGridData first, which stores the slot record and the owning panel; every
 * later method relies on those two. Selling, stocking, taking down and unlocking each change mData
 * and write it back through GameCore.UpdateGridData, keyed by the panel's FacilityID. Data holds
 * the ItemData of the current stock and is set back to null when the slot is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShelfGrid : MonoBehaviour
{
    public ItemData Data;

    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image Lock;
    [SerializeField]
    private EButton EventButton;
    [SerializeField]
    private EButton UnlockButton;
    [SerializeField]
    private Text PriceLabel;
    
    private ShelfGridData mData;
    private ShelfPanel mPanel;
    private int Price;
    private bool IsClear;
    
    /// <summary>
    /// A locked slot never counts as empty. An unlocked slot is empty when ItemID is 0.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            if (mData.Status == 0)
                return false;
            return mData.ItemID == 0;
        }
    }

    private void Awake()
    {
        UnlockButton.SetClickEvent(OnClickUnlock);
        EventButton.SetClickEvent(OnClickOff);
    }
    public void SetGridData(ShelfGridData data, ShelfPanel panel)
    {
        mData = data;
        mPanel = panel;
        if(mData.Status == 0)
        {
            Lock.Show();
            EventButton.Hide();
            Icon.Hide();
            PriceLabel.gameObject.Show();
            FacilityData facilityData = SingletonMono<DataManager>.Instance.GetFacilityData(panel.FacilityID);
            // The price table repeats every four slots, so GridIndex 5 uses UnlockShelf[1].
            int gridIndex = mData.GridIndex % 4;
            Price = facilityData.UnlockShelf[gridIndex];
            PriceLabel.text = Utils.NumberAbbreviation(Price);
        }
        else
        {
            Lock.Hide();
            PriceLabel.gameObject.Hide();
            if(mData.ItemID != 0)
            {
                EventButton.Show();
                Icon.Show();
                Icon.sprite = Resources.Load<Sprite>("Images/Item/"+mData.ItemID);
                Icon.SetNativeSize();
                Data = SingletonMono<DataManager>.Instance.GetItemData(mData.ItemID);
                EventButton.SetText("下架("+mData.ItemCount+")");
            }
            else
            {
                EventButton.Hide();
            }
        }
    }

    /// <summary>
    /// Removes one unit per sale; callers only sell from slots whose Data is set and that are not
    /// empty.
    /// </summary>
    public void OnSellItem()
    {
        mData.ItemCount -= 1;
        EventButton.SetText("下架(" + mData.ItemCount + ")");
        // Clearing ItemID right away makes IsEmpty true for the next drop or sale. The icon reset
        // runs 0.01 seconds later through ResetGrid.
        if (mData.ItemCount == 0)
        {
            mData.ItemID = 0;
            SingletonMono<CoroutineAssistant>.Instance.StartCoroutineDelay(0.01f, ResetGrid);
        }
        // The record is persisted after every single sale, not only when the slot runs out.
        SingletonMono<GameCore>.Instance.UpdateGridData(mPanel.FacilityID, mData);
    }

    /// <summary>
    /// Fills the slot with the given stack and persists it; the stock entry itself is not changed
    /// here.
    /// </summary>
    public void PutItemOnShelf(StockItemData data)
    {
        Data = SingletonMono<DataManager>.Instance.GetItemData(data.ItemID);
        mData.ItemID = Data.ItemID;
        mData.ItemCount = data.Count;
        Icon.sprite = Resources.Load<Sprite>("Images/Item/" + mData.ItemID);
        Icon.SetNativeSize();
        SingletonMono<GameCore>.Instance.UpdateGridData(mPanel.FacilityID, mData);
        EventButton.Show();
        EventButton.SetText("下架(" + mData.ItemCount + ")");
        Debug.Log(mData.ItemID);
        Debug.Log(mData.ItemCount);
    }
    private void OnClickOff()//下架 将物品转入仓库
    {
        EventButton.Hide();
        // Data.Type and Data.ItemID are read here, before Data is nulled further down. The shelf's
        // quantity is then merged into an existing stock entry, or into a new one when none
        // matches.
        StockItemData data = SingletonMono<GameCore>.Instance.GetStockData(Data.Type, Data.ItemID);
        if (data != null)
            data.Count += mData.ItemCount;
        else
        {
            data = new StockItemData();
            data.ItemID = this.Data.ItemID;
            data.Type = Data.Type;
            data.Count = mData.ItemCount;
        }
        this.Data = null;
        SingletonMono<GameCore>.Instance.UpdateStockItem(data);
        // The placeholder sprite depends on the owning panel's shelf type.
        if(mPanel.mShelfType == ShelfType.Icecreame)
        {
            Icon.sprite = Resources.Load<Sprite>("Images/Item/0001");
        }
        else
        {
            Icon.sprite = Resources.Load<Sprite>("Images/Item/0000");
        }
        
        Icon.SetNativeSize();
        mData.ItemID = 0;
        mData.ItemCount = 0;
        SingletonMono<GameCore>.Instance.UpdateGridData(mPanel.FacilityID, mData);
        // The panel's stock list is rebuilt so that the returned quantity appears in it.
        mPanel.RefreshStocks();
    }

    private void OnClickUnlock()
    {
        // An exact balance is enough: with 500 money and a price of 500, the slot unlocks and the
        // balance drops to 0.
        if (SingletonMono<GameCore>.Instance.Money >= Price)
        {
            SingletonMono<GameCore>.Instance.AddMoney(-Price);
            // Status is set on the local record as well as through GameCore.UnlockGrid, so IsEmpty
            // reflects the unlock immediately.
            mData.Status = 1;
            SingletonMono<GameCore>.Instance.UnlockGrid(mPanel.FacilityID, mData.GridIndex);
            Lock.Hide();
            PriceLabel.gameObject.Hide();
            EventButton.Hide();
            Icon.Show();
            UIManager.Instance.AddTipMessage("成功解锁货位!");
        }
        else
        {
            UIManager.Instance.AddTipMessage("金钱不足!");
        }
    }

    private void ResetGrid()
    {
        // Returns early when the slot has already been cleared, for example by taking the stock
        // down.
        if (Data == null)
            return;
        EventButton.Hide();
        if (mPanel.mShelfType == ShelfType.Icecreame)
        {
            Icon.sprite = Resources.Load<Sprite>("Images/Item/0001");
        }
        else
        {
            Icon.sprite = Resources.Load<Sprite>("Images/Item/0000");
        }
        
        Icon.SetNativeSize();
        this.Data = null;
    }
}
