/*
 * Wraps every server call in one shared Request helper and builds the JSON body for each endpoint.
 * Each endpoint method assembles its fields, often from device info returned by MySentManager's
 * GetReqBaseBean or from GameManager's game data, then passes url, body and both callbacks to
 * Request. Request unwraps the reply: code 200000 hands the "data" field to the success callback,
 * any other code goes to the failure callback with the server's code and message, and a null reply
 * or transport error reports code -1. riskCallback, a Java proxy, either freezes the game behind a
 * given object or runs a follow-up action.
 */
using UnityEngine;
using PackDLL.Data;
using System;

public class RequestUtils
{
    /// <summary>
    /// Private constructor, so the class is reached only through its static methods.
    /// </summary>
    private RequestUtils() {

    }

    /// <summary>
    /// Posts data to uri and routes the reply to at most one of the two callbacks; both are
    /// optional and are skipped when null through ?.Invoke.
    /// </summary>
    public static void Request(string uri, JSONObject data = null, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        MySentManager.GetInstance().PostRequest(uri, data, res =>
        {
            // A null reply, or one that parsed to JSON null, is not treated as an answer and falls
            // to the -1 failure branch below.
            if (res != null && !res.IsNull)
            {
                if (res["code"].i == 200000)
                {
                    cbSuccess?.Invoke(res["data"]);
                }
                else
                {
                    // This code first broadcasts "--user-exp--" on the EventBus and then still
                    // runs the failure callback, so global listeners and the caller both hear
                    // about it.
                    if (res["code"].i == 200009)
                    {
                        // 过期的
                        EventBus.GetInstance().Emit("--user-exp--");
                    }
                    // The long code is cast to int, and the caller receives the server's own code
                    // and "msg" text as they came.
                    cbFail?.Invoke((int)res["code"].i, res["msg"].str);
                }
            }
            else
            {
                cbFail?.Invoke(-1, "服务器错误");
            }
        }, err =>
        {
            // Errors raised by PostRequest itself share the -1 code with an empty reply; err
            // carries the text.
            cbFail?.Invoke(-1, err);
        });
    }

    #region 接口

    /// <summary>
    /// 用户注册
    /// </summary>
    public static void UserRegister(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // Device fields are read from the JSON string returned by GetReqBaseBean; each missing key
        // falls back to an empty string rather than failing the request.
        JSONObject requestInfoJson = new JSONObject(MySentManager.GetInstance().GetReqBaseBean());
        json.AddField("appcode", MySentManager.GetInstance().GetWxAppId());
        json.AddField("appver", requestInfoJson.HasField("version_name") ? requestInfoJson["version_name"].str : "");
        json.AddField("imei", requestInfoJson.HasField("imei") ? requestInfoJson["imei"].str : "");
        // The request field is named imei2 but is read from the device info key imei1.
        json.AddField("imei2", requestInfoJson.HasField("imei1") ? requestInfoJson["imei1"].str : "");
        json.AddField("oaid", requestInfoJson.HasField("oaid") ? requestInfoJson["oaid"].str : "");
        json.AddField("idfa", "");
        // os is fixed to 1 and idfa is always sent empty, whatever the device info holds.
        json.AddField("os", 1);
        json.AddField("osv",requestInfoJson.HasField("os_version")? requestInfoJson["os_version"].str : "");
        json.AddField("brand", requestInfoJson.HasField("brand") ? requestInfoJson["brand"].str : "");
        json.AddField("ua", requestInfoJson.HasField("ua")? requestInfoJson["ua"].str : "");
        json.AddField("model", requestInfoJson.HasField("model")? requestInfoJson["model"].str : "");
         // The value stored under "black_box" in SharedPreUtils is sent unless it equals "0", in
         // which case the copy kept in game data is sent instead; tempcallback in TongdunManager
         // writes both of these.
         json.AddField("black_box",SharedPreUtils.GetInstance().getstring("black_box") !="0"?SharedPreUtils.GetInstance().getstring("black_box"):GameManager.GetInstance().GetGameData().data.black_box);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 用户登录
    /// </summary>
    public static void UserLogin(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        JSONObject requestInfoJson = new JSONObject(MySentManager.GetInstance().GetReqBaseBean(),-2,false, false);
        // Besides building the body, login records the app version into game data as a side
        // effect, set to empty when the device info lacks version_name.
        GameManager.GetInstance().GetGameData().data.version = requestInfoJson.HasField("version_name") ? requestInfoJson["version_name"].str : "";
        json.AddField("appver", requestInfoJson.HasField("version_name") ? requestInfoJson["version_name"].str : "");
        json.AddField("imei", requestInfoJson.HasField("imei") ? requestInfoJson["imei"].str : "");
        json.AddField("imei2", requestInfoJson.HasField("imei1") ? requestInfoJson["imei1"].str : "");
        // Login sends mac, which registration does not, while registration sends appcode, which
        // login does not.
        json.AddField("mac", requestInfoJson.HasField("mac") ? requestInfoJson["mac"].str : "");
        json.AddField("oaid", requestInfoJson.HasField("oaid") ? requestInfoJson["oaid"].str : "");
        json.AddField("idfa", "");
        json.AddField("os", 1);
        json.AddField("osv", requestInfoJson.HasField("os_version")? requestInfoJson["os_version"].str : "");
        json.AddField("brand", requestInfoJson.HasField("brand") ? requestInfoJson["brand"].str : "");
        json.AddField("ua", requestInfoJson.HasField("ua")? requestInfoJson["ua"].str : "");
        json.AddField("model", requestInfoJson.HasField("model")? requestInfoJson["model"].str : "");
        json.AddField("black_box", SharedPreUtils.GetInstance().getstring("black_box") !="0"?SharedPreUtils.GetInstance().getstring("black_box"):GameManager.GetInstance().GetGameData().data.black_box);
        // The three is_ flags are sent as ints and default to 0 when the device info lacks them.
        json.AddField("is_r", requestInfoJson.HasField("is_r") ? (int)requestInfoJson["is_r"].i : 0);
        json.AddField("is_u", requestInfoJson.HasField("is_u") ? (int)requestInfoJson["is_u"].i : 0);
        json.AddField("is_s", requestInfoJson.HasField("is_s") ? (int)requestInfoJson["is_s"].i : 0);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 视频或插屏广告奖励
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void AdReward(string url, JSONObject data, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        // Passes the caller's body through unchanged; the caller builds all reward fields.
        Request(url, data, cbSuccess, cbFail);
    }

    /// <summary>
    /// 发起支付
    /// </summary>
    /// <param name="url"></param>
    /// <param name="itemId"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void PayApply(string url, int itemId, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("item_id", itemId);
        // Unlike login and registration, payment sends only the game data black box, without the
        // SharedPreUtils lookup.
        json.AddField("black_box", GameManager.GetInstance().GetGameData().data.black_box);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 用户消费记录
    /// </summary>
    /// <param name="url"></param>
    /// <param name="page"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void PayHistory(string url, int page, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("page", page);
        // Page size is fixed at 100 records per request; page is passed through as given.
        json.AddField("size", 100);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 上报广告事件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void AdEvent(string url, JSONObject data, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        Request(url, data, cbSuccess, cbFail);
    }

    /// <summary>
    /// 上报广告事件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="ad_type"></param>
    /// <param name="evt_type">曝光 or 点击</param>
    /// <param name="callbackInfo"></param>
    public static void JsonAdEvent(string url, int ad_type, string evt_type, AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        // Logs the whole callback info and two of its fields before reporting.
        Debug.Log(PackDLL.Data.ConvertData.PackReflectionEntity<AnyThinkAds.Api.ATCallbackInfo>.GetEntityToString(callbackInfo));
        Debug.Log("trace_id    " + callbackInfo.reward_custom_data);
        Debug.Log("id  " + callbackInfo.id);
        // 上报对应的事件类型
        JSONObject json = new JSONObject();
        // 视频广告
        if (ad_type == 1)
        {
            // ad_type picks which ADManager trace id tags the event: 1 reads reward_trace_uuid, 2
            // banner_trace_uuid, 4 instl_trace_uuid, 5 full_trace_uuid and 6 flow_trace_uuid.
            json.AddField("trace_id", ADManager.GetInstance().reward_trace_uuid);
        }
        else if (ad_type == 2)
        {
            json.AddField("trace_id", ADManager.GetInstance().banner_trace_uuid);

        }
        else if (ad_type == 4)
        {
            json.AddField("trace_id", ADManager.GetInstance().instl_trace_uuid);

        }
        else if (ad_type == 5)
        {
            json.AddField("trace_id", ADManager.GetInstance().full_trace_uuid);

        }
        else if (ad_type == 6)
        {

            json.AddField("trace_id", ADManager.GetInstance().flow_trace_uuid);
        }
        json.AddField("evt_type", evt_type);
        json.AddField("ad_type", ad_type);
        // platform is the string form of whatever GetAdPlatfrom maps network_firm_id to.
        json.AddField("platform", AdController.GetInstance().GetAdPlatfrom(callbackInfo.network_firm_id).ToString());
        json.AddField("slotid", callbackInfo.network_placement_id);
        // adsource_price is cast to int, so a price of 12.9 is reported as 12.
        json.AddField("ecpm", (int)callbackInfo.adsource_price);
        // Reporting is fire-and-forget: both outcomes are only logged, with the trace id read back
        // from the body built above.
        AdEvent(url, json, res =>
        {
            Debug.Log(string.Format("AD111 event 广告类型{0}  事件类型{1} 唯一ID{2} 事件成功",ad_type,evt_type,json["trace_id"].ToString()));
        }, (code, msg) =>
        {
            Debug.Log(string.Format("AD111 event {0}  {1} 唯一ID{2} 事件失败",ad_type,evt_type,json["trace_id"].ToString()));
        });

    }

    /// <summary>
    /// 用户微信绑定
    /// </summary>
    /// <param name="url"></param>
    /// <param name="code"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void UserWxBind(string url, string code, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("code", code);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 游戏签到
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void GameSign(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();

        // Sends an empty JSON object rather than null as the body.
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 更新游戏数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void GamePatch(string url, JSONObject data, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // Nests the caller's fields under "set"; SuperHBManager uses this to send {"set":
        // {"TodayIsGetSuperHB": value}}.
        json.AddField("set", data);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 获取用户余额
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void GameGet(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // GameGet and GameGetConf send the same {"loadall": true} body; only the url tells the
        // server which data to return.
        json.AddField("loadall", true);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 获取配置
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void GameGetConf(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("loadall", true);
        Request(url, json, cbSuccess, cbFail);
    }


    /// <summary>
    /// 发起申请
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cbSuccess"></param>
    /// <param name="cbFail"></param>
    public static void PayApplyfor(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // Sends only the game data black box, in the same way as PayApply.
        json.AddField("black_box", GameManager.GetInstance().GetGameData().data.black_box);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 激励视频红包池
    /// </summary>
    public static void AdPacket(string url, int packet, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // packet is sent as given; AdPacket and AdFPacket build identical bodies and differ only
        // by url.
        json.AddField("packet", packet);

        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 全屏广告红包池
    /// </summary>
    public static void AdFPacket(string url, int packet, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("packet", packet);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 用户初始化
    /// </summary>
    public static void UserInit(string url, int ecpm, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // UserInit and UserFirst both send only ecpm; the url decides which action the server
        // records.
        json.AddField("ecpm", ecpm);
        Request(url, json, cbSuccess, cbFail);
    }

    /// <summary>
    /// 用户打开
    /// </summary>
    public static void UserOpen(string url, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        // Empty object body, as in GameSign and AdSuperPacket.
        Request(url, json, cbSuccess, cbFail);
    }

   /// <summary>
   /// 用户新增
   /// </summary>
    public static void UserFirst(string url, int ecpm, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        json.AddField("ecpm", ecpm);
        Request(url, json, cbSuccess, cbFail);
    }
 
    /// <summary>
    /// 用户超级红包
    /// </summary>
    public static void AdSuperPacket(string url,  Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        JSONObject json = new JSONObject();
        
        Request(url, json, cbSuccess, cbFail);
    }
    
    /// <summary>
    /// 超级红包奖励
    /// </summary>
    public static void AdRewardSuper(string url, JSONObject json, Action<JSONObject> cbSuccess = null, Action<int, string> cbFail = null)
    {
        Request(url, json, cbSuccess, cbFail);
    }

    #endregion

}

/// <summary>
/// Implements the Java interface named in the base constructor; AndroidJavaProxy dispatches Java
/// calls by method name, so callback must keep its exact name and bool parameter to be reached.
/// </summary>
class riskCallback : AndroidJavaProxy
{
    private GameObject yichang;
    private Action action;

    public riskCallback(GameObject yichang, Action action) : base("com.sntech.ads.callback.RiskUserCallback")
    {
        this.yichang = yichang;
        this.action = action;
    }

    /// <summary>
    /// When isRisk is true the given object is shown and Time.timeScale is set to 0, halting
    /// time-scaled updates, and action is not run; otherwise only action runs.
    /// </summary>
    private void callback(bool isRisk)
    {
        Debug.Log("是否是作弊的" + isRisk);
        if (isRisk)
        {
            yichang.SetActive(true);
            Time.timeScale = 0;
        }
        else
        {
            action?.Invoke();
        }
    }

}
