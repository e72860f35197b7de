using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for moving stock from storage onto one shelf slot.
/// </summary>
public class PutGoodsDialog : MonoEnhanced
{
    [SerializeField] private ShelfPanel Panel;

    /// <summary>
    /// UI商品图标
    /// </summary>
    [SerializeField] private Image Icon;

    /// <summary>
    /// UI商品名字
    /// </summary>
    [SerializeField] private Text NameLabel;

    /// <summary>
    /// UI商品价格
    /// </summary>
    [SerializeField] private Text PriceLabel;

    /// <summary>
    /// UI商品库存
    /// </summary>
    [SerializeField] private Text StockLabel;

    /// <summary>
    /// UI输入商品数量
    /// </summary>
    [SerializeField] private InputField CountInput;

    /// <summary>
    /// 增加数量
    /// </summary>
    [SerializeField] private EButton AddButton;

    /// <summary>
    /// 减少数量
    /// </summary>
    [SerializeField] private EButton MinusButton;

    /// <summary>
    /// 上架按钮
    /// </summary>
    [SerializeField] private EButton PutButton;

    [SerializeField] private EButton CloseButton;

    private StockItemData mData;
    private ShelfGrid mGrid;
    private int Count;

    private void Awake()
    {
        // MinusButton uses AddClickEvent while the others use SetClickEvent.
        CountInput.SetEndEditEvent(OnInputCount);
        PutButton.SetClickEvent(OnClickPut, false);
        AddButton.SetClickEvent(OnClickAdd, false);
        MinusButton.AddClickEvent(OnClickMinus);
        CloseButton.SetClickEvent(Disable,false);
        Disable();
    }

    /// <summary>
    /// 打开对话框
    /// </summary>
    public void OnOpenDialog(StockItemData s,
        ShelfGrid g)
    {
        mData = s;
        mGrid = g;
        var data = SingletonMono<DataManager>.Instance.GetItemData(mData.ItemID);
        Icon.sprite = Resources.Load<Sprite>("Images/Item/" + mData.ItemID);
        Icon.SetNativeSize();
        PriceLabel.text = "售价:" + data.ItemSellPrice;
        StockLabel.text = "库存:" + mData.Count;
        NameLabel.text = data.ItemName;
        Enable();
    }


    /// <summary>
    /// 上架
    /// </summary>
    // ReSharper disable Unity.PerformanceAnalysis
    private void OnClickPut()
    {
        // Nothing is put while the chosen count is 0.
        if (Count == 0)
        {
            return;
        }
        // The chosen count is placed on the shelf through a copy, so the shelf does not share
        // mData.
        var temp = new StockItemData();
        temp.ItemID = mData.ItemID;
        temp.Count = Count;
        mGrid.PutItemOnShelf(temp);
        // Storage loses the count only after the shelf holds the copy, then saved.
        mData.Count -= Count;
        SingletonMono<GameCore>.Instance.UpdateStockItem(mData);
        UIManager.Instance.AddTipMessage("上架成功");
        Disable();
        Panel.RefreshStocks();
    }

    /// <summary>
    /// 增加数量
    /// </summary>
    private void OnClickAdd()
    {
        Count++;
        // Keeps Count within 0 and the stock count, e.g. stock 7 stays at 7 after more presses.
        if (Count > mData.Count)
        {
            Count = mData.Count;
        }

        CountInput.text = Count.ToString();
    }

    /// <summary>
    /// 减少数量
    /// </summary>
    private void OnClickMinus()
    {
        Count--;
        if (Count < 0)
        {
            Count = 0;
        }

        CountInput.text = Count.ToString();
    }

    /// <summary>
    /// 输入框结束输入
    /// </summary>
    private void OnInputCount(string value)
    {
        // Text that does not parse becomes 0, and the value is then clamped to 0 and stock and
        // written back.
        if (!int.TryParse(value, out Count))
        {
            Count = 0;
        }
        if (Count < 0)
        {
            Count = 0;
        }

        if (Count > mData.Count)
        {
            Count = mData.Count;
        }

        CountInput.text = Count.ToString();
    }

    /// <summary>
    /// Resets state on close, so the next OnOpenDialog starts from 0 with no old stock or shelf.
    /// </summary>
    private void OnDisable()
    {
        mData = null;
        mGrid = null;
        CountInput.text = "0";
        Count = 0;
    }
}
