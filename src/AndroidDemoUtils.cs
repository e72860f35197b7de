/*
 * Asks a Java-side view-manager singleton to attach or detach a given Android view on the current
 * Unity activity. Both public methods look up the manager afresh on each call. They share the
 * activity reference, which GetActivity reads from the Unity player class once and caches.
 */
using UnityEngine;

public class AndroidDemoUtils {
    private static AndroidJavaObject activity;

    public static void ShowView(AndroidJavaObject view)
    {
        AndroidJavaObject AdViewManager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager").CallStatic<AndroidJavaObject>("getInstance");
        AdViewManager.Call("addAdView", GetActivity(), view);
    }

    public static void RemoveAdView(AndroidJavaObject view)
    {
        AndroidJavaObject AdViewManager = new AndroidJavaClass("com.qq.e.union.demo.UnionAdViewManager").CallStatic<AndroidJavaObject>("getInstance");
        AdViewManager.Call("removeAdView", GetActivity(), view);
    }

    static AndroidJavaObject GetActivity()
    {
        // The activity is fetched only on the first call; later calls reuse the cached object,
        // even if the player's current activity has since changed.
        if (activity == null)
            activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        return activity;
    }
}
