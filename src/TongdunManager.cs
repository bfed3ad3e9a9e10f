/*
 * Bridges to an Android SDK through Java classes. TongdunManager forwards Init and GetBlackbox to
 * static methods of a Java wrapper class, created once and cached in manager, while the ENV
 * properties read environment strings from the SDK's agent class on each access. FMCallback lets
 * C# receive the SDK's onEvent call, and tempcallback stores the returned id as the black box in
 * both game data and SharedPreUtils, where RequestUtils reads it for registration and login.
 */
using UnityEngine;


public abstract class FMCallback : AndroidJavaProxy
{
    /// <summary>
    /// The base constructor names the Java interface being implemented; the Java side reaches
    /// onEvent by that method name.
    /// </summary>
    public FMCallback() : base("cn.tongdun.android.shell.inter.FMCallback")
    {
    }
    public abstract void onEvent(string id);
}

public class TongdunManager
{

    static AndroidJavaClass manager;
    private static string blackBox;

    private static AndroidJavaClass Manager
    {
        get
        {
            if (manager == null)
            {
                manager = new AndroidJavaClass("com.talnetor.game.tongdunManager");
            }
            return manager;
        }
    }

    public static string ENV_SANDBOX
    {
        get
        {
            // A new AndroidJavaClass is made on every read; the value is not cached.
            return new AndroidJavaClass("cn.tongdun.android.shell.FMAgent").GetStatic<string>("ENV_SANDBOX");
        }
    }

    public static string ENV_PRODUCTION
    {
        get
        {
            return new AndroidJavaClass("cn.tongdun.android.shell.FMAgent").GetStatic<string>("ENV_PRODUCTION");
        }
    }

    /// <summary>
    /// 注意 此方法初始化占用较大时间，建议异步调用
    /// </summary>
    /// <param name="activity"></param>
    /// <param name="env">Default:同盾服务器，集成初期建议使用同盾沙箱环境进行调试，灰度或生产环境使用TDFMAgent.ENV_PRODUCTION</param>
    /// <param name="s">用于控制采集时长，取值范围:1-5，默认值3，时长为s*300ms</param>
    /// <param name="callback">返回调用结果，用于检查SDK是否正确运行</param>
    public static void Init(AndroidJavaObject activity, string env, int s, FMCallback callback)
    {
        Manager.CallStatic("Init", activity, env, s, callback);
    }

    /// <summary>
    /// 注意 此方法初始化占用较大时间，建议异步调用
    /// </summary>
    /// <param name="activity"></param>
    /// <param name="env">Default:同盾服务器，集成初期建议使用同盾沙箱环境进行调试，灰度或生产环境使用TDFMAgent.ENV_PRODUCTION</param>
    /// <param name="callback">返回blackbox，通过此接口返回blackbox，用户可获取blackbox</param>
    public static void Init(AndroidJavaObject activity, string env, FMCallback callback)
    {
        Manager.CallStatic("Init", activity, env, callback);
    }

    /// <summary>
    /// 注意 此方法初始化占用较大时间，建议异步调用
    /// </summary>
    /// <param name="activity"></param>
    /// <param name="env">Default:同盾服务器，集成初期建议使用同盾沙箱环境进行调试，灰度或生产环境使用TDFMAgent.ENV_PRODUCTION</param>
    public static void Init(AndroidJavaObject activity, string env)
    {
        Manager.CallStatic("Init", activity, env);
    }

    /// <summary>
    /// 同盾黑盒获取接口 仅作保底使用，不推荐实时调用
    /// </summary>
    /// <param name="activity"></param>
    /// <returns></returns>
    public static string GetBlackbox(AndroidJavaObject activity)
    {
        return Manager.CallStatic<string>("GetBlackbox", activity);
    }


}
class tempcallback : FMCallback
{
    public override void onEvent(string id)
    {
        Debug.Log("tongdunid------" + id);
        // Writing both stores keeps them in step, since RequestUtils prefers the SharedPreUtils
        // copy unless it is "0".
        GameManager.GetInstance().GetGameData().data.black_box = id;
        SharedPreUtils.GetInstance().putstring("black_box", id);
    }

}
