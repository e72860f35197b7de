/*
 * Roasts sausages one at a time from stock and holds the ready count that OnSell consumes. Roast
 * clicks queue sausages in RoastCount. A repeating one-second coroutine with id 2009 drives
 * OnCount, which finishes one sausage every five ticks, moves it from SausageStock to CurrentCount
 * and saves that count. LoadData must run before selling or roasting so that CurrentCount starts
 * from the saved count. A rewarded ad moves up to 30 unqueued stock items straight to ready.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SausagePanel : MonoEnhanced
{
    [SerializeField] private EButton CloseButton;
    [SerializeField] private EButton SelfButton;
    [SerializeField] private EButton RoastButton;
    [SerializeField] private EButton ADButton;

    [SerializeField] private Text CountLabel;

    [SerializeField] private Text StockLabel;

    [SerializeField] private Text RoastLabel;

    [SerializeField] private ProgressBar ProgressBar;

    [SerializeField] private FloatObjectParent FloatParent;
    [SerializeField] private RectTransform AnimRect;

    private Vector2 EndPos = Vector2.zero;
    private int Count = 0;
    /// <summary>
    /// Count is the tick within the current sausage, and MaxCount is its length in ticks: 5 while
    /// roasting, 0 when idle.
    /// </summary>
    private int MaxCount = 0;

    /// <summary>
    /// RoastCount is the queue still to finish, and CurrentCount is the number of ready sausages
    /// available to sell.
    /// </summary>
    private int RoastCount;
    private int CurrentCount;

    private bool Roasting = false;

    private StockItemData data;

    private int SellPrice;

    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(OnClickClose,false);
        CloseButton.SetClickEvent(OnClickClose,false);
        RoastButton.SetClickEvent(OnClickRoast,false);
        ADButton.SetClickEvent(OnClickAD,false);
        SellPrice = SingletonMono<DataManager>.Instance.GetItemData(1088).ItemSellPrice;
        EndPos.y = Screen.height/2f + AnimRect.sizeDelta.y/2f;
        AnimRect.anchoredPosition = EndPos;
        Disable();
    }

    private void OnEnable()
    {
        DOTweenModuleUI.DOAnchorPos(AnimRect, Vector2.zero, 0.5F);
        StockLabel.text = "烤肠库存:"+SingletonMono<GameCore>.Instance.SausageStock.Count;
        RoastLabel.text = "正在烤制:"+RoastCount;
        // This label reads the saved count rather than CurrentCount; the two agree once LoadData
        // has run.
        CountLabel.text = "当前数量:"+ SingletonMono<GameCore>.Instance.SausageSaveData.Count;
    }

    private void OnClickClose()
    {
        DOTweenModuleUI.DOAnchorPos(AnimRect, EndPos, 0.5F).OnComplete(Disable);
    }


    public void LoadData()
    {
        CurrentCount =  SingletonMono<GameCore>.Instance.SausageSaveData.Count;
    }
    
   private void OnClickRoast()
    {
        if (RoastCount == 0 && SingletonMono<GameCore>.Instance.SausageStock.Count == 0)
        {
            UIManager.Instance.AddTipMessage("没有库存不能烤制!");
            return;
        }

        // Stock is reduced only when a roast finishes, so the queue may not exceed the stock. For
        // example, stock 3 with 3 already queued is refused.
        if (RoastCount >= SingletonMono<GameCore>.Instance.SausageStock.Count)
        {
            UIManager.Instance.AddTipMessage("当前库存已经全部在烤制!");
            return;
         
        }
        // The coroutine is started only when idle. Further clicks only lengthen the queue that the
        // running coroutine works through.
        if (!Roasting)
        {
            RoastCount++;
           
            Count = 0;
            MaxCount = 5;
            Roasting = true;
            RoastLabel.text = "正在烤制:"+RoastCount;
            SingletonMono<CoroutineAssistant>.Instance.StartCoroutineRepeat(1F,OnCount,2009);
        }
        else
        {
            RoastCount++;
            RoastLabel.text = "正在烤制:"+RoastCount;
        }
    }

    private void OnCount()
    {
        Count++;
        // Each tick adds 1/5 to the bar: 0.2, 0.4 and so on up to 1.0.
        ProgressBar.value = (float)Count / MaxCount;
        if (Count >= MaxCount)
        {
            RoastCount--;
            ProgressBar.value = 0;
          
            SingletonMono<GameCore>.Instance.SausageStock.Count--;
            CurrentCount++;
            RoastLabel.text = "正在烤制:"+RoastCount;
            CountLabel.text = "当前数量:"+CurrentCount;
            StockLabel.text = "烤肠库存:"+SingletonMono<GameCore>.Instance.SausageStock.Count;
            // 保存烤制数据
            SingletonMono<GameCore>.Instance.SausageSaveData.Count = CurrentCount;
            Count = 0;
            // With more sausages queued, the next one restarts at tick 0. Otherwise coroutine 2009
            // is stopped and the panel is idle again.
            if (RoastCount > 0)
            {
                MaxCount = 5;
            }
            else
            {
                Roasting = false;
                MaxCount = 0;
                RoastLabel.text = "正在烤制:0";
                 UIManager.Instance.AddTipMessage("当前所有烤肠完成!");
                SingletonMono<CoroutineAssistant>.Instance.StopRepeatCoroutine(2009);
            }
        }
    }

    private void OnClickAD()
    {
        SingletonMono<ADManager>.Instance.CallRewardAD(ADCallback);
    }

    public bool OnSell()
    {
        // Returns false when nothing is ready, so the caller can tell no sale happened. Each sale
        // pays the sell price of item 1088.
        if (CurrentCount == 0)
        {
            return false;
        }

        CurrentCount--;
        SingletonMono<GameCore>.Instance.SausageSaveData.Count = CurrentCount;
        CountLabel.text = "当前数量:"+CurrentCount;
        FloatParent.AddIncome(2009, SellPrice);
        SingletonMono<GameCore>.Instance.UpgradeAchievement(AchievementType.SellSausag, 1);
        return true;
    }

    private void ADCallback()
    {
        // Only stock that is not already queued may be converted. Stock 50 with 5 queued allows
        // 45, capped at 30, leaving 20 in stock. Stock 10 with 4 queued moves 6.
        var maxCount = SingletonMono<GameCore>.Instance.SausageStock.Count - RoastCount;
        if (maxCount >= 30)
        {
            CurrentCount += 30;
            
            SingletonMono<GameCore>.Instance.SausageStock.Count -= 30;
        }
        else
        {
            CurrentCount += maxCount;
            SingletonMono<GameCore>.Instance.SausageStock.Count -= maxCount;
        }
        CountLabel.text = "当前数量:"+CurrentCount;
        StockLabel.text = "烤肠库存:"+SingletonMono<GameCore>.Instance.SausageStock.Count;
        SingletonMono<GameCore>.Instance.SausageSaveData.Count = CurrentCount;
    }
}
