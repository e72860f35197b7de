/*
 * Offers two publicity buffs in a slide-in panel: a free one (buff 3001) limited by a 20-second
 * cooldown, and an ad-rewarded one (buff 3004) with no cooldown. Each success shows a tip,
 * advances a task and closes the panel. Opening the panel may also show an interstitial ad.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PublicityPanel : MonoEnhanced
{
    [SerializeField] private EButton CloseButton;
    [SerializeField] private EButton SelfButton;
    [SerializeField] private EButton NormalButton;
    [SerializeField] private EButton ADButton;
    [SerializeField] private RectTransform AnimRect;

    private Vector2 EndPos = Vector2.zero;
    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(OnClickClose,false);
        CloseButton.SetClickEvent(Disable, false);
        NormalButton.SetClickEvent(OnClickNormal,false);
        ADButton.SetClickEvent(OnClickAD,false);
        // The panel is parked at an upward offset so OnEnable can slide it in, and the self button
        // slides it back out.
        EndPos.y = Screen.height / 2f + AnimRect.sizeDelta.y / 2f;
        AnimRect.anchoredPosition = EndPos;
        Disable();
    }

    private void OnClickNormal()
    {
        // Only one free buff is allowed at a time. The flag stays set for 20 seconds after a use,
        // until ResetCoolDown runs from the delayed coroutine.
        if (CoolingDown)
        {
            UIManager.Instance.AddTipMessage("免费宣传效果只能存在一个!");
            return;
        }
        UIManager.Instance.AddBuff(SingletonMono<DataManager>.Instance.GetBuffData(3001));
        UIManager.Instance.AddTipMessage("宣传成功!");
        SingletonMono<GameCore>.Instance.UpgradeAchievement(AchievementType.PublicityCount, 1);
        SingletonMono<GameCore>.Instance.UpgradeTask(TaskType.PublicizeCount, 1);
        SingletonMono<AudioManager>.Instance.PlaySound(7, Camera.main.transform.position);
        CoolingDown = true;
        SingletonMono<CoroutineAssistant>.Instance.StartCoroutineDelay(20F, ResetCoolDown);
        Disable();
    }

    private bool CoolingDown = false;

    private void OnEnable()
    {
        DOTweenModuleUI.DOAnchorPos(AnimRect, Vector2.zero, 0.5F);
        // When an interstitial is loaded, each opening has a 5% chance (r ≤ 0.05) of showing it.
        if (ADManager.InterstitialADLoaded)
        {
            var r = Random.Range(0, 1F);
            if (r <= 0.05F)
            {
                SingletonMono<ADManager>.Instance.CallInterstitialAD();
            }
        }
    }

    private void OnClickClose()
    {
        DOTweenModuleUI.DOAnchorPos(AnimRect, EndPos, 0.5F).OnComplete(Disable);
    }


    void ResetCoolDown()
    {
        CoolingDown = false;
    }

    private void OnClickAD()
    {
        SingletonMono<ADManager>.Instance.CallRewardAD(OnADCallback);
    }

    /// <summary>
    /// Runs only after the rewarded ad completes. Unlike the free path, it does not update the
    /// publicity achievement.
    /// </summary>
    private void OnADCallback()
    {
        UIManager.Instance.AddBuff(SingletonMono<DataManager>.Instance.GetBuffData(3004));
        UIManager.Instance.AddTipMessage("宣传成功!");
        SingletonMono<GameCore>.Instance.UpgradeTask(TaskType.ADPublicize, 1);
        Disable();
    }
}
