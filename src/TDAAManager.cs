/*
 * Forwards ad lifecycle events to an Android Java class through AndroidJavaClass. InitTD passes
 * the current activity and a channel name to the class's init. EventPost builds a TDData record
 * from MySentManager's request base JSON, serializes it with LitJson, and calls onEvent with the
 * name of the TDEventType member. The per-ad methods post one general event each. Several of them
 * then post a second event chosen by whether data.create_days is above 0.
 */
using UnityEngine;

public class TDAAManager
{
    /// <summary>
    /// Bound in the static initializer on first use of TDAAManager. Every call below goes through
    /// this one class reference.
    /// </summary>
    static AndroidJavaClass TDSDK = new AndroidJavaClass("com.talnetor.game.TDSDKManager");

    public static void InitTD(string channelName)
    {
        // The Java side receives the activity from CoerceUpdate.GetActivity together with the
        // channel name.
        TDSDK.CallStatic("init", CoerceUpdate.GetActivity(), channelName);
    }

    public static void EventPost(TDEventType type)
    {
        // The request base is parsed again for each event, so every post carries the device fields
        // as they are at that moment.
        JSONObject requestInfoJson = new JSONObject(MySentManager.GetInstance().GetReqBaseBean());
        Debug.Log(requestInfoJson);

        // Absent fields become empty strings, except os, which falls back to "1". is_r, is_u and
        // is_s are read as numbers and sent as text, so 1 becomes "1".
        string tdDataJson = AnyThinkAds.ThirdParty.LitJson.JsonMapper.ToJson(new TDData()
        {
          
            appver = requestInfoJson.HasField("version_name") ? requestInfoJson["version_name"].str : "",
            imei = requestInfoJson.HasField("imei") ? requestInfoJson["imei"].str : "",
            imei2 = requestInfoJson.HasField("imei1") ? requestInfoJson["imei1"].str : "",
            oaid = requestInfoJson.HasField("oaid") ? requestInfoJson["oaid"].str : "",
            idfa = requestInfoJson.HasField("idfa") ? requestInfoJson["idfa"].str : "",
            os = requestInfoJson.HasField("os") ? requestInfoJson["os"].str : "1",
            osv = requestInfoJson.HasField("os_version") ? requestInfoJson["os_version"].str : "",
            td_device_id = requestInfoJson.HasField("device_id") ? requestInfoJson["device_id"].str : "",
            brand = requestInfoJson.HasField("brand") ? requestInfoJson["brand"].str : "",
            is_r = requestInfoJson.HasField("is_r") ? requestInfoJson["is_r"].i.ToString() : "",
            is_u = requestInfoJson.HasField("is_u") ? requestInfoJson["is_u"].i.ToString() : "",
            is_s = requestInfoJson.HasField("is_s") ? requestInfoJson["is_s"].i.ToString() : "",

        });
        // The event name is the enum member's name, for example report_rewardad_show. The numeric
        // argument is 0 on every call.
        TDSDK.CallStatic("onEvent", CoerceUpdate.GetActivity(), type.ToString(), 0d, tdDataJson);
    }

    /// <summary>
    /// 穿山甲全屏视频广告播放    "anythink_native_ad_fullvideo_playc_impress"
    /// </summary>
    public static void Event_FullScene_ShowPost()
    {
    }
    /// <summary>
    /// 爆点
    /// </summary>
    public static void Event_FullScene_PlayCompletePost()
    {
    }
    public static void Event_FullScene_LoadEndPost()
    {
    }
    public static void Event_FullScene_LoadStartPost()
    {
    }

    /// <summary>
    /// 激励视频 加载成功
    /// </summary>
    public static void Event_Reward_LoadEndPost()
    {
        // A reward video load posts a single event, with no new or old user split.
        EventPost(TDEventType.report_rewardad_loaded);
    }
    /// <summary>
    /// 激励视频 请求
    /// </summary>
    public static void Event_Reward_LoadStartPost()
    {
        // The reward request event is likewise posted once per call.
        EventPost(TDEventType.report_rewardad_start_request);
    }
    /// <summary>
    /// 激励视频失败
    /// </summary>
    public static void Event_Reward_LoadErrorPost()
    {
        // The general uncomplete event is posted first, then one split event, so each failure
        // produces two posts.
        EventPost(TDEventType.report_rewardad_uncomplete);
        // create_days 0 counts as a new user and anything above 0 as an old user. A negative value
        // would also land in the new-user branch.
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_rewardad_uncomplete_old_user);
        }
        else
        {
            EventPost(TDEventType.report_rewardad_uncomplete_new_user);
        }

    }

    /// <summary>
    /// 激励视频 展示
    /// </summary>
    public static void Event_Reward_ShowPost()
    {
        EventPost(TDEventType.report_rewardad_show);
        // Same two-post pattern: a show on a user's first day sends report_rewardad_show and then
        // report_rewardad_show_new_user.
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_rewardad_show_old_user);
        }
        else
        {
            EventPost(TDEventType.report_rewardad_show_new_user);
        }
    }

    /// <summary>
    /// 激励爆点
    /// </summary>
    public static void Event_Reward_PlayCompletePost()
    {
        // Completion also posts the general event followed by the new or old user event.
        EventPost(TDEventType.report_rewardad_complete);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_rewardad_complete_old_user);
        }
        else
        {
            EventPost(TDEventType.report_rewardad_complete_new_user);
        }
    }

    /// <summary>
    /// 激励视频 点击
    /// </summary>
    public static void Event_Reward_OnCliockPost()
    {
        // Reward clicks post only the general event.
        EventPost(TDEventType.report_rewardad_click);
    }



    /// <summary>
    /// 全屏 成功
    /// </summary>
    public static void Event_Interstitial_LoadEndPost()
    {
        // Interstitial load success posts one event with no user split.
        EventPost(TDEventType.report_interstitial_loaded);
    }
    /// <summary>
    /// 全屏 请求
    /// </summary>
    public static void Event_Interstitial_LoadStartPost()
    {
        // The interstitial request also posts a single event.
        EventPost(TDEventType.report_interstitial_request);
    }
    /// <summary>
    /// 全屏 展示
    /// </summary>
    public static void Event_Interstitial_ShowPost()
    {
        // Interstitial show, dismiss and click each post the general event and then the split one.
        EventPost(TDEventType.report_interstitial_show);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_interstitial_show_old_user);
        }
        else
        {
            EventPost(TDEventType.report_interstitial_show_new_user);
        }
    }
    /// <summary>
    /// 全屏 关闭
    /// </summary>
    public static void Event_Interstitial_ClosePost()
    {
        EventPost(TDEventType.report_interstitial_dismiss);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_interstitial_dismiss_old_user);
        }
        else
        {
            EventPost(TDEventType.report_interstitial_dismiss_new_user);
        }
    }
    /// <summary>
    /// 全屏 点击
    /// </summary>
    public static void Event_Interstitial_OnCliockPost()
    {
        EventPost(TDEventType.report_interstitial_click);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_interstitial_click_old_user);
        }
        else
        {
            EventPost(TDEventType.report_interstitial_click_new_user);
        }
    }




    /// <summary>
    /// 横幅 广告 加载成功
    /// </summary>
    public static void Event_Bannerad_LoadEndPost()
    {
        // Banner load success posts a single event.
        EventPost(TDEventType.report_bannerad_load);
    }
    /// <summary>
    /// 横幅广告加载
    /// </summary>
    public static void Event_Bannerad_LoadStartPost()
    {
        // The banner request posts a single event.
        EventPost(TDEventType.report_bannerad_request);
    }
    /// <summary>
    /// 横幅 点击
    /// </summary>
    public static void Event_Bannerad_OnCliock()
    {
        // The banner split events use the _User spelling of their TDEventType members, as the feed
        // events do.
        EventPost(TDEventType.report_bannerad_click);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_bannerad_click_old_User);
        }
        else
        {
            EventPost(TDEventType.report_bannerad_click_new_User);
        }
    }
    /// <summary>
    /// 横幅 展示
    /// </summary>
    public static void Event_Bannerad_ShowPost()
    {
        // A banner show posts two events, the general one first.
        EventPost(TDEventType.report_bannerad_show);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_bannerad_show_old_User);
        }
        else
        {
            EventPost(TDEventType.report_bannerad_show_new_User);
        }
    }


    /// <summary>
    /// 内容流加载成功
    /// </summary>
    public static void Event_Feed_LoadEndPost()
    {
        // Feed load success posts a single event.
        EventPost(TDEventType.report_flowad_load);
    }
    /// <summary>
    /// 内容流加载
    /// </summary>
    public static void Event_Feed_LoadStartPost()
    {
        // The feed request posts a single event.
        EventPost(TDEventType.report_flowad_request);
    }
    /// <summary>
    /// 内容流 点击
    /// </summary>
    public static void Event_Feed_OnCliock()
    {
        // Feed clicks post the general event and then the new or old user event.
        EventPost(TDEventType.report_flowad_click);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_flowad_click_old_User);
        }
        else
        {
            EventPost(TDEventType.report_flowad_click_new_User);
        }
    }
    /// <summary>
    /// 内容流 展示
    /// </summary>
    public static void Event_Feed_ShowPost()
    {
        // Feed shows follow the same two-post pattern as feed clicks.
        EventPost(TDEventType.report_flowad_show);
        if (GameManager.GetInstance().GetGameData().data.create_days > 0)
        {
            EventPost(TDEventType.report_flowad_show_old_User);
        }
        else
        {
            EventPost(TDEventType.report_flowad_show_new_User);
        }
    }
}
/// <summary>
/// The public field names become the JSON keys passed to onEvent, and every value is sent as a
/// string.
/// </summary>
public class TDData
{
    public string appver;
    public string imei;
    public string imei2;
    public string oaid;
    public string idfa;
    public string os;
    public string osv;
    public string td_device_id;
    public string brand;
    public string is_r;
    public string is_u;
    public string is_s;
}
