/*
 * Creates a banner ad and gives it a listener that reports every ad lifecycle callback as both a
 * toast and a log line. It then places the ad's native Android view on screen through
 * AndroidDemoUtils. CloseBannerAdView reverses this by closing the ad and removing that same view.
 * It depends on the ad field that only LoadAndShowBanner sets, so the load call must come first.
 */
using Tencent.GDT;
using UnityEngine;
using ToastPlugin;

public class BannerExample : MonoBehaviour
{
    private UnifiedBannerAd ad;  //应用需使用成员变量引用Ad对象，否则会被gc回收无法正常展示

    public void LoadAndShowBanner()
    {
        // Each call replaces the field with a new ad of 375 by 60 for the banner position id. The
        // previous ad is no longer referenced here.
        ad = new UnifiedBannerAd(Constants.bannerPosId, new AdSize(375, 60));
        ad.SetListener(new ExampleBannerListener());

        // 拉取广告
        ad.LoadAndShowAd();
        // The native view is attached right after the load request, without waiting for
        // OnAdLoaded.
        AndroidDemoUtils.ShowView(ad.GetAndroidNativeView());
    }
    /// <summary>
    /// Each callback builds a message from its event name, shows it as a short toast and logs it
    /// under Constants.tagForLog, so every event is visible both on screen and in the log.
    /// </summary>
    private class ExampleBannerListener : IUnifiedBannerAdListener
    {
        public void OnAdLoaded()
        {
            string msg = "OnAdLoaded";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnError(AdError error)
        {
            // The SDK error text is appended with no separator, directly after the word OnError.
            string msg = "OnError" + error.GetErrorMsg();
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnAdExposured()
        {
            string msg = "OnAdExposured";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnAdClicked()
        {
            string msg = "OnAdClicked";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnAdLeaveApp()
        {
            string msg = "OnAdLeaveApp";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnAdClosed()
        {
            string msg = "OnAdClosed";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnDetailPageShown()
        {
            string msg = "OnDetailPageShown";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
        public void OnDetailPageClosed()
        {
            string msg = "OnDetailPageClosed";
            ToastHelper.ShowToast(msg, false);
            UnityEngine.Debug.unityLogger.Log(Constants.tagForLog, msg);
        }
    }
    // Unity引擎层提供Banner广告关闭接口
    public void CloseBannerAdView()
    {
        ad.CloseAd();
        // The view is fetched from the same ad object that was shown, so the manager can find and
        // remove the view it added earlier.
        AndroidDemoUtils.RemoveAdView(ad.GetAndroidNativeView());
    }
}
