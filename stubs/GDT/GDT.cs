// Stand-in for the GDT ad SDK (Tencent.GDT): no ads can be had here, so each call prints a line and reports to the listener at once.
using System;
using UnityEngine;

namespace Tencent.GDT
{
    public static class GDTSDKManager
    {
        public static void Init(string appId)
        {
            Console.WriteLine("[gdt] GDTSDKManager.Init");
        }
    }

    public class AdError
    {
        private readonly string msg;

        public AdError(string msg)
        {
            this.msg = msg;
        }

        public string GetErrorMsg()
        {
            return msg;
        }
    }

    public class AdSize
    {
        public readonly int Width;
        public readonly int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnAdLoaded();
        void OnVideoCached();
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnVideoCompleted();
        void OnRewarded();
        void OnAdClosed();
        void OnError(AdError error);
    }

    public interface IUnifiedInterstitialAdListener
    {
        void OnAdLoaded();
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnError(AdError error);
        void OnVideoInit();
        void OnVideoLoading();
        void OnVideoStarted();
        void OnVideoPaused();
        void OnVideoCompleted();
        void OnVideoError();
        void OnVideoDetailPageShown();
        void OnVideoDetailPageClosed();
    }

    public interface IUnifiedBannerAdListener
    {
        void OnAdLoaded();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnDetailPageShown();
        void OnDetailPageClosed();
        void OnError(AdError error);
    }

    public class RewardVideoAd
    {
        private IRewardVideoAdListener listener;

        /// <summary>
        /// posId is ignored here, so every placement acts the same; the real SDK uses it to pick
        /// which ad slot to load.
        /// </summary>
        public RewardVideoAd(string posId)
        {
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAd()
        {
            Console.WriteLine("[gdt] RewardVideoAd.LoadAd");
            listener?.OnAdLoaded();
        }

        public void ShowAD()
        {
            Console.WriteLine("[gdt] RewardVideoAd.ShowAD");
            listener?.OnAdShown();
            listener?.OnAdExposured();
            listener?.OnVideoCompleted();
            listener?.OnRewarded();
            listener?.OnAdClosed();
        }
    }

    public class UnifiedInterstitialAd
    {
        private IUnifiedInterstitialAdListener listener;

        public UnifiedInterstitialAd(string posId)
        {
        }

        public void SetListener(IUnifiedInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAd()
        {
            Console.WriteLine("[gdt] UnifiedInterstitialAd.LoadAd");
            listener?.OnAdLoaded();
        }

        public void Show()
        {
            Console.WriteLine("[gdt] UnifiedInterstitialAd.Show");
            listener?.OnAdShown();
            listener?.OnAdExposured();
            listener?.OnAdClosed();
        }
    }

    public class UnifiedBannerAd
    {
        private IUnifiedBannerAdListener listener;
        private AndroidJavaObject view;

        public UnifiedBannerAd(string posId, AdSize size)
        {
        }

        public void SetListener(IUnifiedBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void LoadAndShowAd()
        {
            Console.WriteLine("[gdt] UnifiedBannerAd.LoadAndShowAd");
            listener?.OnAdLoaded();
            listener?.OnAdExposured();
        }

        public void CloseAd()
        {
            Console.WriteLine("[gdt] UnifiedBannerAd.CloseAd");
            listener?.OnAdClosed();
        }

        // The banner's view on the device, made on first request.
        public AndroidJavaObject GetAndroidNativeView()
        {
            if (view == null)
                view = new AndroidJavaObject("android.view.View");
            return view;
        }
    }
}
