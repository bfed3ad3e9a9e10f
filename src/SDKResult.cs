using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// 广告SDK初始化回调: logs success or failure.
/// </summary>
public class SDKResult : ATSDKInitListener
{
    public void initSuccess()
    {
        Debug.Log("ATSDK init success");
    }

    public void initFail(string message)
    {
        Debug.Log("ATSDK init fail: " + message);
    }
}
