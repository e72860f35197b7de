/*
 * Wraps the ad SDK behind a singleton. Init starts the SDK with the app ID, then InitADS creates
 * one reward video ad and one interstitial ad and begins loading both. Each ad object lasts the
 * whole session, but its listener is replaced on every load or show call, so only the callbacks
 * from the most recent call apply. Listeners report readiness through the static RewardADLoaded
 * and InterstitialADLoaded flags. Closing a shown ad triggers a reload that first clears the flag.
 * ShowBannerAD rebuilds the banner from scratch on every call.
 */
using UnityEngine;
using Tencent.GDT;
using System;

public class ADManager : SingletonMono<ADManager>
{
    private const string AppID = "YOUR_GDT_APP_ID";
    private const string BannerADID = "YOUR_BANNER_AD_ID";
    private const string RewardADID = "YOUR_REWARD_AD_ID";
    private const string InterstitialADID = "YOUR_INTERSTITIAL_AD_ID";

    /// <summary>
    /// Only the listener attached to each of these objects changes over time; the reward and
    /// interstitial objects themselves are created once, in InitADS.
    /// </summary>
    private RewardVideoAd mRewardAD;
    private UnifiedBannerAd mBannerAD;
    private UnifiedInterstitialAd mInterstitialAD;

    /// <summary>
    /// Set true when a RewardVideoADListener reports a load, and set back to false only by
    /// ReloadRewardAD. It is static, so it can be read without the instance.
    /// </summary>
    public static bool RewardADLoaded { get; private set; }

    public static bool InterstitialADLoaded { get; private set; }

    private bool IsInit = false;

    public override void Init()
    {
        base.Init();
        // The SDK must be initialised before InitADS builds any ad object from it.
        GDTSDKManager.Init(AppID);
        InitADS();
    }

    public void InitADS()
    {

        // These first listeners carry no callbacks, so they only raise the loaded flags. The
        // reload after a close comes from the listeners installed in CallInterstitialAD and
        // CallRewardAD.
        mRewardAD = new RewardVideoAd(RewardADID);
        mInterstitialAD = new UnifiedInterstitialAd(InterstitialADID);
        mInterstitialAD.SetListener(new InterstitialADListener());
        mInterstitialAD.LoadAd();

        mRewardAD.SetListener(new RewardVideoADListener());
        mRewardAD.LoadAd();

    }

    /// <summary>
    /// 显示Banner广告
    /// </summary>
    public void ShowBannerAD()
    {
        // A new banner is created on every call; any earlier one is closed and its view removed.
        if (mBannerAD != null)
        {
            mBannerAD.CloseAd();
            AndroidDemoUtils.RemoveAdView(mBannerAD.GetAndroidNativeView());
        }
        mBannerAD = new UnifiedBannerAd(BannerADID, new AdSize(450, 120));
        mBannerAD.SetListener(new BannerADListener());
        mBannerAD.LoadAndShowAd();
        AndroidDemoUtils.ShowView(mBannerAD.GetAndroidNativeView());
    }

    /// <summary>
    /// 重新加载奖励广告
    /// </summary>
    public void ReloadRewardAd()
    {
        // Unlike the private ReloadRewardAD, this leaves RewardADLoaded unchanged and installs a
        // listener with no reward or close callback.
        mRewardAD.SetListener(new RewardVideoADListener());
        mRewardAD.LoadAd();
    }

    public void ReloadInterstitialAD()
    {
        // Cleared before LoadAd so the flag reads false until the new listener's OnAdLoaded sets
        // it.
        InterstitialADLoaded = false;
        InterstitialADListener listener = new InterstitialADListener();
        // The close callback points back at this method, so an ad shown while this listener is
        // still attached reloads again when it is closed.
        listener.SetCloseCallback(ReloadInterstitialAD);
        mInterstitialAD.SetListener(listener);
        mInterstitialAD.LoadAd();
    }

    public void CallInterstitialAD()
    {
        // Setting a fresh listener before Show drops the previous one; this listener's close
        // callback starts ReloadInterstitialAD when the ad is closed.
        InterstitialADListener listener = new InterstitialADListener();
        listener.SetCloseCallback(ReloadInterstitialAD);
        mInterstitialAD.SetListener(listener);
        mInterstitialAD.Show();
    }

    /// <summary>
    /// 调用奖励广告
    /// </summary>
    /// <param name="callback"></param>
    public void CallRewardAD(Action callback)
    {
        // The caller's action runs only from OnRewarded, never from the close event, so closing
        // before the reward grants nothing; closing runs ReloadRewardAD.
        RewardVideoADListener listener = new RewardVideoADListener();
        listener.SetRewardCallback(callback);
        listener.SetCloseCallback(ReloadRewardAD);
        mRewardAD.SetListener(listener);
        mRewardAD.ShowAD();
    }

    private void ReloadRewardAD()
    {
        // Reset so the ad just shown is not reported as loaded until OnAdLoaded fires for the new
        // load.
        RewardADLoaded = false;
        mRewardAD.SetListener(new RewardVideoADListener());
        mRewardAD.LoadAd();
    }

    /// <summary>
    /// Every banner event is ignored; ShowBannerAD shows the view without waiting for a load
    /// result.
    /// </summary>
    private class BannerADListener : IUnifiedBannerAdListener
    {
        public void OnAdClicked()
        {
        }

        public void OnAdClosed()
        {
        }

        public void OnAdExposured()
        {
        }

        public void OnAdLeaveApp()
        {
        }

        public void OnAdLoaded()
        {
        }

        public void OnDetailPageClosed()
        {
        }

        public void OnDetailPageShown()
        {
        }

        public void OnError(AdError error)
        {
        }
    }

    /// <summary>
    /// 奖励广告回调
    /// </summary>
    private class RewardVideoADListener : IRewardVideoAdListener
    {
        /// <summary>
        /// Each listener instance holds its own callbacks; a listener built without calling the
        /// setters leaves them null.
        /// </summary>
        private Action RewardCallback;

        private Action CloseCallback;

        private Action LoadedCallback;


        /// <summary>
        /// 设置奖励回调
        /// </summary>
        /// <param name="a"></param>
        public void SetRewardCallback(Action a)
        {
            RewardCallback = a;
        }

        public void SetCloseCallback(Action a)
        {
            CloseCallback = a;
        }

        public void SetLoadedCallback(Action a)
        {
            LoadedCallback = a;
        }

        public void OnAdClicked()
        {

        }

        public void OnAdClosed()
        {
            // Uses the null-conditional call, so a listener made without SetCloseCallback ignores
            // the close.
            CloseCallback?.Invoke();

        }

        public void OnAdExposured()
        {
        }

        public void OnAdLoaded()
        {
            // Writes the outer class's static flag, which the nested class can reach despite the
            // private setter.
            ADManager.RewardADLoaded = true;
        }

        public void OnAdShown()
        {
        }

        public void OnError(AdError error)
        {
        }

        public void OnRewarded()
        {
            RewardCallback?.Invoke();
        }

        public void OnVideoCached()
        {
        }

        public void OnVideoCompleted()
        {
        }
    }

    private class InterstitialADListener : IUnifiedInterstitialAdListener
    {
        private Action CloseCallback;

        private Action LoadCallback;
        public void SetCloseCallback(Action a)
        {
            CloseCallback = a;
        }

        public void SetLoadCallback(Action a)
        {
            LoadCallback = a;
        }

        public void OnAdClicked()
        {

        }

        public void OnAdClosed()
        {
            // Runs ReloadInterstitialAD when the listener was built by CallInterstitialAD or
            // ReloadInterstitialAD; does nothing otherwise.
            CloseCallback?.Invoke();
        }

        public void OnAdExposured()
        {

        }

        public void OnAdLeaveApp()
        {

        }

        public void OnAdLoaded()
        {
            // The flag stays true until ReloadInterstitialAD clears it at the start of the next
            // load.
            ADManager.InterstitialADLoaded = true;
        }
        public void OnAdShown()
        {

        }

        public void OnError(AdError error)
        {

        }

        public void OnVideoCompleted()
        {

        }

        public void OnVideoDetailPageClosed()
        {

        }

        public void OnVideoDetailPageShown()
        {

        }

        public void OnVideoError()
        {

        }

        public void OnVideoInit()
        {

        }

        public void OnVideoLoading()
        {

        }

        public void OnVideoPaused()
        {

        }

        public void OnVideoStarted()
        {

        }
    }
}
