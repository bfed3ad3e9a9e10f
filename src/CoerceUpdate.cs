/*
 * Holds the APK download location and version for forced updates, caches the current Android
 * activity, and chains DownLoadTool's download with installation through MySentManager.
 * DownLoadTool.instance must already be set by its Awake before DownLoadApk is called.
 */
using System;
using UnityEngine;

public class CoerceUpdate
{
    public static string DownLoadApkUrl = "https://download.example/apk/app.apk";

    public static string DownLoadVersion = "1.2.3";

    static AndroidJavaObject activity;

    public static void Check()
    {
    }

    public static AndroidJavaObject GetActivity()
    {
        // Looked up once from UnityPlayer.currentActivity and reused on every later call.
        if (activity == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return activity;

    }

    //下载安装指定Apk
    public static void DownLoadApk(Action endAction = null,Action<float> proAction =null)
    {
        DownLoadTool.instance.LoadFile(DownLoadApkUrl, DownLoadVersion,
            path =>
            {
                MySentManager.GetInstance().InstallApk(GetActivity(), path);
                endAction?.Invoke();
            }, proAction);
    }
    
}
