/*
 * Shows a text prompt whose ad button plays a rewarded ad and, once the ad completes, runs the
 * callback stored by SetADMessage before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : MonoEnhanced
{
    [SerializeField] private Text ContentText;
    [SerializeField] private EButton ConfirmButton;
    [SerializeField] private EButton ADButton;
    [SerializeField] private EButton SelfButton;

    private Action ADCallback;

    public override void Init()
    {
        base.Init();
        SelfButton.SetClickEvent(Disable, false);
        ConfirmButton.SetClickEvent(Disable, false);
        ADButton.SetClickEvent(OnClickAD, false);
        Disable();
    }

    public void SetADMessage(string msg)
    {
        Enable();
        ContentText.text = msg;
        // Without a caller-supplied callback, the ad grants 100000 money through MoneyCallback.
        ADCallback = MoneyCallback;
    }

    public void SetADMessage(string msg, Action adcallback)
    {
        Enable();
        ContentText.text = msg;
        ADCallback = adcallback;
    }

    private void OnClickAD()
    {
        SingletonMono<ADManager>.Instance.CallRewardAD(OnCallback);
    }

    private void OnDisable()
    {
        // Clearing here stops a later prompt from reusing a callback left behind by an earlier
        // one.
        ADCallback = null;
    }

    private void OnCallback()
    {
        // Invoked before Disable, since OnDisable clears ADCallback once the panel is disabled.
        ADCallback?.Invoke();
        Disable();
    }

    private void MoneyCallback()
    {
        UIManager.Instance.AddTipMessage("感谢支持!获得10万金钱!");
        SingletonMono<GameCore>.Instance.AddMoney(100000);
    }
}
