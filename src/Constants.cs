/// <summary>
/// Holds the application id, the per-format ad position ids read by the ad examples, and the tag
/// under which ad listeners log. All are mutable static strings, so they can be reassigned at
/// runtime before an ad is created.
/// </summary>
public class Constants {
    //AppId
    public static string appid = "YOUR_APP_ID";
    //Banner广告
    public static string bannerPosId = "YOUR_BANNER_POS_ID";
    //插屏(非模板渲染)
    public static string interstitialNoVideoPosId = "YOUR_INTERSTITIAL_NO_VIDEO_POS_ID";
    //插屏(模板渲染)
    public static string interstitialVideoPosId = "YOUR_INTERSTITIAL_VIDEO_POS_ID";
    //插屏全屏
    public static string interstitialFullScreenVideoPosId = "YOUR_INTERSTITIAL_FULL_SCREEN_VIDEO_POS_ID";
    //激励视频
    public static string rewardVideoPosId = "YOUR_REWARD_VIDEO_POS_ID";
    //原生自定义
    public static string nativeExpressPosId = "YOUR_NATIVE_EXPRESS_POS_ID";
    //原生视频
    public static string nativeExpressVideoPosId = "YOUR_NATIVE_EXPRESS_VIDEO_POS_ID";
    /// <summary>
    /// The banner listener passes this as the tag argument of unityLogger.Log, so every ad event
    /// line carries the same prefix.
    /// </summary>
    public static string tagForLog = "GDT_UNITY_LOG";
}
