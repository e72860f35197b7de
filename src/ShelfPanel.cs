/*
 * Runs a shelf facility's panel. On enable it slides in, copies the facility's slot records from
 * GameCore into its ShelfGrid children, and rebuilds the draggable stock list for its shelf type.
 * Dropping a StockItem on an empty slot comes back through SetCurrentDragStock, which hands the
 * stock and the slot to GoodsDialog. OnSell is the sale entry point: it finds the first stocked
 * slot holding the item, adds income and removes one unit. FacilityID and mShelfType together
 * choose which GameCore lists are read.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


public class ShelfPanel : MonoEnhanced
{
    public int FacilityID;
    public ShelfType mShelfType;
    [SerializeField]
    private Transform StockParent;
    [SerializeField]
    private EButton SelfButton;
    [SerializeField]
    private GameObject StockItemPrefab;
    [SerializeField]
    private PutGoodsDialog GoodsDialog;
  
    [SerializeField]
    private List<ShelfGrid> Grids;
    [SerializeField]
    private FloatObjectParent FloatParent;
    private Transform DragParent;
    [SerializeField]
    private RectTransform AnimRect;
    private Vector2 EndPos = Vector2.zero;

    private List<StockItem> StockItems;
    private List<ShelfGridData> mLoadDatas = new List<ShelfGridData>();

    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(OnClickClose);
        StockItems = new List<StockItem>();
        // StockItem calls GetComponent<ShelfPanel> on this transform, so drag proxies must be
        // parented to the panel object itself.
        DragParent = transform;
        // Unlike the other panels, the full panel height is added here, so a 1920-pixel screen and
        // an 800-pixel panel give y = 960 + 800 = 1760.
        EndPos.y = Screen.height / 2f + AnimRect.sizeDelta.y ;
        AnimRect.anchoredPosition = EndPos;
        Disable();
    }
    private void OnEnable()
    {
        AnimRect.DOAnchorPos(Vector2.zero, 0.5f);
        LoadData();
        RefreshStocks();
    }
    private void OnClickClose()
    {
        AnimRect.DOAnchorPos(EndPos, 0.5f).OnComplete(Disable);
    }

    public void LoadData()
    {
        switch (mShelfType)
        {
            case ShelfType.Snacks:
                // Facility 2003 reads SnackGrids and any other snack facility reads SnackGrids2. A
                // list is taken only when it is non-empty; otherwise mLoadDatas keeps its earlier
                // contents, which start as an empty list.
                if (FacilityID == 2003)
                {
                    if (SingletonMono<GameCore>.Instance.SnackGrids.Count > 0)
                    {
                        mLoadDatas = SingletonMono<GameCore>.Instance.SnackGrids;
                    }
                }
                else
                {
                    if (SingletonMono<GameCore>.Instance.SnackGrids2.Count > 0)
                    {
                        mLoadDatas = SingletonMono<GameCore>.Instance.SnackGrids2;
                    }
                }
                
                break;
            case ShelfType.Toy:
                if (FacilityID == 2001)
                {
                    if (SingletonMono<GameCore>.Instance.ToyGrids.Count > 0)
                    {
                        mLoadDatas = SingletonMono<GameCore>.Instance.ToyGrids;
                    }
                }
                else
                {
                    if (SingletonMono<GameCore>.Instance.ToyGrids2.Count > 0)
                    {
                        mLoadDatas = SingletonMono<GameCore>.Instance.ToyGrids2;
                    }
                }
                break;
            case ShelfType.Icecreame:
                if (SingletonMono<GameCore>.Instance.IcecreamGrids.Count > 0)
                {
                    mLoadDatas = SingletonMono<GameCore>.Instance.IcecreamGrids;
                }
                break;
        }
        // Slots are matched by position, so Grids must hold at least as many entries as the loaded
        // list. A shorter Grids list makes the indexer throw.
        for (int i = 0; i < mLoadDatas.Count; ++i)
        {
            Grids[i].SetGridData(mLoadDatas[i], this);
        }
        
    }

    public void RefreshStocks()
    {
        // Every existing row is removed from the front and destroyed before the list is rebuilt,
        // so repeated refreshes never leave duplicate rows.
        while (StockItems.Count > 0)
        {
            GameObject obj = StockItems[0].gameObject;
            StockItems.RemoveAt(0);
            Destroy(obj);
        }
        switch (mShelfType)
        {
            case ShelfType.Snacks:
                for (int i = 0; i < SingletonMono<GameCore>.Instance.SnacksStockItems.Count; ++i)
                {
                    // Snack stock with ItemID 1088 gets no row.
                    if (SingletonMono<GameCore>.Instance.SnacksStockItems[i].ItemID != 1088)
                    {
                        StockItem item = Utils.CreateGameObject<StockItem>(StockItemPrefab, StockParent, Vector3.zero);
                        item.SetItemData(SingletonMono<GameCore>.Instance.SnacksStockItems[i], DragParent);
                        StockItems.Add(item);
                    }
                }
                break;
            case ShelfType.Toy:
                for (int i = 0; i < SingletonMono<GameCore>.Instance.ToysStockItems.Count; ++i)
                {
                    StockItem item = Utils.CreateGameObject<StockItem>(StockItemPrefab, StockParent, Vector3.zero);
                    item.SetItemData(SingletonMono<GameCore>.Instance.ToysStockItems[i], DragParent);
                    StockItems.Add(item);
                }
                break;
            case ShelfType.Icecreame:
                for (int i = 0; i < SingletonMono<GameCore>.Instance.IceCreamStockItems.Count; ++i)
                {
                    StockItem item = Utils.CreateGameObject<StockItem>(StockItemPrefab, StockParent, Vector3.zero);
                    item.SetItemData(SingletonMono<GameCore>.Instance.IceCreamStockItems[i], DragParent);
                    StockItems.Add(item);
                }
                break;
        }
    }
   
    public bool OnSell(int id)
    {
        // An id of 0 marks an empty slot, so it never sells.
        if (id == 0)
        {
            return false;
        }
        foreach(ShelfGrid grid in Grids)
        {
            // The Data null check skips slots that were never stocked or were cleared. Slots are
            // searched in Grids order and the first match wins, so one call sells exactly one
            // unit.
            if(grid.Data!=null&&grid.Data.ItemID == id&&!grid.IsEmpty)
            {
                // Income is one unit's ItemSellPrice, credited to this facility.
                FloatParent.AddIncome(FacilityID, grid.Data.ItemSellPrice);
                grid.OnSellItem();
                return true;
            }
        }
        return false;
    }

    public void SetCurrentDragStock(StockItemData data,ShelfGrid grid)
    {
        GoodsDialog.OnOpenDialog(data, grid);
    }
    private void OnDisable()
    {

    }
}
