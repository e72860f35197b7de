/*
 * Runs a paid lottery panel. A draw charges LotteryPrice, shakes the image for two seconds, then
 * rolls a reward tier and passes the item id to ShowReward(int), which grants money, stock or an
 * unlock. When money is short, or through the ad button, a free draw from only the rare and
 * advanced tiers runs instead. A PlayerPrefs counter turns every tenth paid draw into a
 * rare-or-advanced roll. IsCanLottery blocks new paid draws from the moment of payment until the
 * reward is granted.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LotteryPanel : MonoEnhanced
{
    [SerializeField] private RectTransform ImgRect;
    [SerializeField] private EButton CloseButton;
    [SerializeField] private EButton SelfButton;
    [SerializeField] private EButton LotteryButton;
    [SerializeField] private EButton ADButton;
    [SerializeField] private EButton DialogButton;
    [SerializeField] private Text PriceLabel;
    [SerializeField] private Text ItemDes;
    [SerializeField] private int LotteryPrice;
    [SerializeField] private GameObject RewardDialog;
    [SerializeField] private Image RewardIcon;

    /// <summary>
    /// Cleared when a paid draw starts and set again only at the end of ShowReward(int), so clicks
    /// during the shake are ignored.
    /// </summary>
    private bool IsCanLottery = true;


    private Vector2 EndPos = Vector2.zero;
    [SerializeField] private RectTransform AnimRect;

    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(OnClickClose);
        CloseButton.SetClickEvent(OnClickClose);
        LotteryButton.SetClickEvent(OnClickLottery);
        ADButton.SetClickEvent(OnClickAD);
        DialogButton.SetClickEvent(RewardDialog.Hide);
        LotteryDatas = SingletonMono<DataManager>.Instance.LotteryList;
        // Each list holds one reward tier's item ids, copied from GameData and picked from
        // uniformly by index.
        NormalRewards = new List<int>(GameData.LotteryItems1);
        NormalRewards2 = new List<int>(GameData.LotteryItems2);
        AdvancedRewards = new List<int>(GameData.LotteryItems3);
        RareRewards = new List<int>(GameData.LotteryItems4);
        PriceLabel.text = "价格:" + LotteryPrice;
        // EndPos is an upward offset of half the screen height plus half the panel height. The
        // panel is parked there so OnEnable can slide it in to zero over 0.5 s.
        EndPos.y = Screen.height / 2f + AnimRect.sizeDelta.y / 2f;
        AnimRect.anchoredPosition = EndPos;
        Disable();
    }

    private void OnEnable()
    {
        DOTweenModuleUI.DOAnchorPos(AnimRect, Vector2.zero, 0.5F);
    }

    private void OnClickClose()
    {
        // Slides back to EndPos before disabling, so the next OnEnable starts its slide from the
        // parked position again.
        DOTweenModuleUI.DOAnchorPos(AnimRect, EndPos, 0.5F).OnComplete(Disable);
    }

    private void OnClickLottery()
    {
        if (!IsCanLottery)
        {
            return;
        }

        // Money is taken as soon as the draw starts, while the reward is chosen only when the
        // two-second shake completes.
        if (SingletonMono<GameCore>.Instance.Money >= LotteryPrice)
        {
            IsCanLottery = false;
            SingletonMono<GameCore>.Instance.AddMoney(-LotteryPrice);
            ImgRect.DOShakeRotation(2F, 90F, 10, 60, true).OnComplete(ShowReward);
            SingletonMono<AudioManager>.Instance.PlaySound(6,Camera.main.transform.position);
        }
        else
        {
            // A draw accepted through this prompt uses ADCallback, which skips both payment and
            // the draw counter.
            UIManager.Instance.SetMessage("金钱不足!\n是否观看广告免费抽奖?", ADCallback);
        }
    }

    void ShowReward()
    {
        // REWARD_COUNT defaults to 1 and rises by one on each ordinary draw. On a fresh save the
        // tenth draw reads 10, takes the guaranteed branch and resets the counter to 1.
        var rewardCount = PlayerPrefs.GetInt("REWARD_COUNT",1);
        Debug.Log(rewardCount);
        if (rewardCount == 10)
        {
            PlayerPrefs.SetInt("REWARD_COUNT",1);
            // The range is 0 to 0.13, so the second test always passes and the reward is never 0.
            // It is rare when r ≤ 0.05 (about 5 in 13), otherwise advanced.
            var r = Random.Range(0, 0.13F);
            int rewardid =0;
            if ( r <= 0.05F)
            {
                rewardid = RareRewards[Random.Range(0, RareRewards.Count)];
            }
            else  if ( r <= 0.13F)
            {
                rewardid = AdvancedRewards[Random.Range(0, AdvancedRewards.Count)];
            }
            ShowReward(rewardid);
        }
        else
        {
            rewardCount++;
            PlayerPrefs.SetInt("REWARD_COUNT",rewardCount);

            // Cumulative thresholds give rare 5%, advanced 8%, the second normal tier 12% and the
            // first normal tier 25%. Above 0.5 (half of all draws) rewardid stays 0, which is the
            // consolation prize.
            var r = Random.Range(0, 1F);
            int rewardid = 0;
            if ( r <= 0.05F)
            {
                rewardid = RareRewards[Random.Range(0, RareRewards.Count)];
            }
            else if ( r <= 0.13F)
            {
                rewardid = AdvancedRewards[Random.Range(0, AdvancedRewards.Count)];
            }
            else if ( r <= 0.25F)
            {
                rewardid = NormalRewards2[Random.Range(0, NormalRewards2.Count)];
            }
            else if ( r <= 0.5F)
            {
                rewardid = NormalRewards[Random.Range(0, NormalRewards.Count)];
            }
            ShowReward(rewardid); 
        }
    }
    private List<LotteryData> LotteryDatas;
    private List<int> NormalRewards;
    private List<int> NormalRewards2;
    private List<int> AdvancedRewards;
    private List<int> RareRewards;

    private void OnClickAD()
    {
        SingletonMono<ADManager>.Instance.CallRewardAD(ADCallback);
    }

    private void ADCallback()
    {
        // Uses the same rare/advanced roll as the guaranteed draw, without touching money,
        // IsCanLottery or REWARD_COUNT. Reaching ShowReward(int) still sets IsCanLottery to true.
        var r = Random.Range(0, 0.13F);
        int rewardid = 0;
        if ( r <= 0.05F)
        {
            rewardid = RareRewards[Random.Range(0, RareRewards.Count)];
        }
        else if ( r <= 0.13F)
        {
            rewardid = AdvancedRewards[Random.Range(0, AdvancedRewards.Count)];
        }

        ShowReward(rewardid); 
    }

    private void ShowReward(int rewardID)
    {
        // Achievement and task progress count every draw, consolation prizes included.
        SingletonMono<GameCore>.Instance.UpgradeAchievement(AchievementType.LotteryCount, 1);
        SingletonMono<GameCore>.Instance.UpgradeTask(TaskType.LotteryCount, 1);
        // Id 0 means no item. Half the price is returned by integer division, e.g. a price of 25
        // returns 12.
        if (rewardID == 0)
        {
            SingletonMono<GameCore>.Instance.AddMoney(LotteryPrice / 2);
            UIManager.Instance.AddTipMessage("可惜了,中了个安慰奖了,获得金钱"+LotteryPrice/2);
        }
        else
        {
            var data = SingletonMono<DataManager>.Instance.GetItemData(rewardID); 
            RewardIcon.sprite = Resources.Load<Sprite>("Images/Item/" + rewardID);
            ItemDes.text = data.ItemDes;
            RewardDialog.Show();
            List<int> unlocks = new List<int>();
            // unlocks starts as an empty list, so an item type outside these three cases always
            // goes to UnlockItem.
            switch (data.Type)
            {
                case ItemType.Snack:
                    unlocks = SingletonMono<GameCore>.Instance.UnlockSnackItems;
                    break;
                case ItemType.Toy:
                    unlocks = SingletonMono<GameCore>.Instance.UnlockToyItems;
                    break;
                case ItemType.IceCreame:
                    unlocks = SingletonMono<GameCore>.Instance.UnlockIcecreamItems;
                    break;
            }

            // An item that is already unlocked adds 20 to its stock, and a stock record of 20 is
            // created when none exists. An item not yet unlocked is unlocked instead.
            if (unlocks.Contains(data.ItemID))
            {
                var stockdata = SingletonMono<GameCore>.Instance.GetStockData(data.Type, data.ItemID);
                if (stockdata == null)
                {
                    stockdata = new StockItemData();
                    stockdata.Type = data.Type;
                    stockdata.ItemID = data.ItemID;
                    stockdata.Count = 20;
                }
                else
                {
                    stockdata.Count += 20;
                }

                SingletonMono<GameCore>.Instance.UpdateStockItem(stockdata);
                UIManager.Instance.AddTipMessage("恭喜!获得"+data.ItemName + " x20!");
            }
            else
            {
                SingletonMono<GameCore>.Instance.UnlockItem(data);
                UIManager.Instance.AddTipMessage("恭喜!成功解锁[" +data.ItemName +"]!");
            }
            
            
            SingletonMono<AudioManager>.Instance.PlaySound(5,Camera.main.transform.position);
        }

        IsCanLottery = true;
    }
}
