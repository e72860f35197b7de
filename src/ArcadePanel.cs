/*
 * Shows the arcade income kept in GameCore's ArcadeSaveData and moves it into the player's money
 * on collect.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arcade panel: shows the income stored in ArcadeSaveData and collects it.
/// </summary>
public class ArcadePanel : MonoEnhanced
{
    [SerializeField] private EButton CloseButton;
    [SerializeField] private EButton SelfButton;
    [SerializeField] private EButton CollectButton;
    [SerializeField] private Text MoneyLabel;

    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(Disable);
        CloseButton.SetClickEvent(Disable);
        CollectButton.SetClickEvent(OnClickCollect);
        // Registers with GameCore, then starts hidden; the panel's own button and the close button
        // both hide it again.
        SingletonMono<GameCore>.Instance.SetArcadePanel(this);
        Disable();
    }

    private void OnEnable()
    {
        // Reads the stored income each time the panel is shown, so the label is current on every
        // open.
        SetMoneyLabel(SingletonMono<GameCore>.Instance.ArcadeSaveData.TotalIncome);
    }

    public void SetMoneyLabel(int money)
    {
        MoneyLabel.text = Utils.NumberAbbreviation(money);
    }

    private void OnClickCollect()
    {
        ArcadeData data = SingletonMono<GameCore>.Instance.ArcadeSaveData;
        if (data.TotalIncome == 0)
        {
            UIManager.Instance.AddTipMessage("暂无收益!");
            return;
        }
        int income = data.TotalIncome;
        // Adds the whole stored income, then zeroes it, so a second collect finds zero and only
        // shows the tip.
        SingletonMono<GameCore>.Instance.AddMoney(income);
        data.TotalIncome = 0;
        SetMoneyLabel(0);
        UIManager.Instance.AddTipMessage("领取成功!获得金钱" + income);
    }
}
