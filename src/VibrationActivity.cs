/*
 * Caches Android Java handles once: a plugin activity class, the UnityPlayer class and the current
 * activity object read from it.
 */
using UnityEngine;

public static class VibrationActivity
{
    public static AndroidJavaClass activityClass = new AndroidJavaClass("com.izaron.androideffects.vibration.MyMainActivity");
    public static AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    public static AndroidJavaObject activityObj = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
}
