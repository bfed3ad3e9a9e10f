/*
 * Builds the record handed to the Android side for the news reward feature and saves it as JSON.
 * Static properties backed by PlayerPrefs hold a day-reset flag, a server-provided daily count and
 * a first-award count. InitBXShortVideoData sets the static maximum from server JSON. GetBXData
 * loads the saved AndroidBXData through AndroidJosnTool or builds a new one, overwrites fields
 * with current game data, and applies a pending day reset or server count. It then writes the
 * record back and returns it.
 */
using AnyThinkAds.ThirdParty.LitJson;
using UnityEngine;

public class AndroidBX_AwardData
{

    /// <summary>
    /// Default used until InitBXShortVideoData reads newsrwardMax. The field initializers in
    /// AndroidBXData copy it whenever a new record is built.
    /// </summary>
    public static int BX_NewsMaxNumber = 20; //受服务器数据控制

    /// <summary>
    /// A value of 1 means a day reset is pending. GetBXData consumes it and sets it back to 0.
    /// </summary>
    public static int ISToday { get => PlayerPrefs.GetInt("AndroidBX_AwardData_ISToday", 0); set => PlayerPrefs.SetInt("AndroidBX_AwardData_ISToday", value); }

    /// <summary>
    /// -100 marks that no server count is waiting. GetBXData uses any other value once and then
    /// restores -100.
    /// </summary>
    public static int webNewsNumber { get => PlayerPrefs.GetInt("AndroidBX_AwardData_webNewsNumber", -100); set => PlayerPrefs.SetInt("AndroidBX_AwardData_webNewsNumber", value); }

    public static int FristNewGetAward { get => PlayerPrefs.GetInt("AndroidBX_AwardData_FristNewGetAward", 0); set => PlayerPrefs.SetInt("AndroidBX_AwardData_FristNewGetAward", value); }

    public static int newsTodayGetMaxNumGetMoney { get => PlayerPrefs.GetInt("_NewsGetNumGetMoney", 0); set => PlayerPrefs.SetInt("_NewsGetNumGetMoney", value); }
    public static void TodayRefresh() {
        ISToday = 1;

    }
    public static void InitBXShortVideoData(JsonData json) {

        try
        {
            // A missing or non-numeric newsrwardMax throws here. The catch rethrows it, so the
            // caller sees the exception and the previous maximum stays.
            BX_NewsMaxNumber = int.Parse(json["newsrwardMax"].ToString());
            Debug.Log("WEB_HTTP_ 新闻最大领取次数 : " + BX_NewsMaxNumber);
        }
        catch (System.Exception)
        {

            throw;
        }
    }

    public static AndroidBXData GetBXData()
    {
        AndroidBXData data;

        var readData = AndroidJosnTool.ReadJson<AndroidBXData>();
        // A freshly built record already takes NewsMaxNumber from its initializer, so only a
        // loaded record needs it copied.
        if (readData == null )
        {
            data = new AndroidBXData();
        }
        else
        {
            data = readData;
            data.NewsMaxNumber = BX_NewsMaxNumber;
        }
        data.fristAwardNews = GameManager.GetInstance().GetGameData().config.first_news_award;
        data.fristNews = AndroidBX_AwardData.FristNewGetAward;

        data.HBResidual = GameManager.GetInstance().GetGameData().data.total_packet;
        // The day reset takes precedence: a waiting server count is skipped and will be cleared
        // below. The server is told to zero DayGetNumber_news, and the local count is zeroed
        // whether or not that request succeeds.
        if (ISToday == 1)
        {

            data.DayGetNumber_news = 0;
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("DayGetNumber_news", "0");
            RequestUtils.GamePatch("game/patchData", jsonObject, (JSONObject res) => {
                Debug.Log("重置每日宝箱次数成功");

            }, (int code, string err) => {
                Debug.Log("重置每日宝箱次数失败");


            });
            webNewsNumber = -100;

            ISToday = 0;
           
        }
        else if (webNewsNumber != -100)
        {
            Debug.Log("数据在服务器存在 :" + webNewsNumber);
            data.DayGetNumber_news = webNewsNumber;
            webNewsNumber = -100;
        }

        LaodRewardData laodRewardData = new LaodRewardData();
        laodRewardData.appver= GameManager.GetInstance().GetGameData().data.version;
        laodRewardData.aid = GameManager.GetInstance().GetGameData().playerInfo.aid;
        laodRewardData.group = GameManager.GetInstance().GetGameData().playerInfo.group;
        laodRewardData.promotion = GameManager.GetInstance().GetGameData().playerInfo.promotion;
        laodRewardData.wechat_binded = GameManager.GetInstance().GetGameData().playerInfo.wechat_binded;

        data.loadreData = laodRewardData;
        // The file is rewritten on every call before returning, so the saved copy matches the
        // returned record.
        AndroidJosnTool.WriteJsonFile(data);

        return data;

    }




}



public class AndroidBXData
{
    /// <summary>
    /// These initializers read GameManager state at construction, so game data must be loaded
    /// before any AndroidBXData or LaodRewardData is created.
    /// </summary>
    public int USERDay = GameManager.GetInstance().GetGameData().data.create_days;
    public string Token = GameManager.GetInstance().GetGameData().playerInfo.token;

    public int DayGetNumber_news;
    public int NewsMaxNumber = AndroidBX_AwardData.BX_NewsMaxNumber;//最大可领取次数

    public int fristAwardNews; //可领取第一次观看奖励次数
    public int fristNews = AndroidBX_AwardData.FristNewGetAward;//已领取第一次观看奖励次数

    public int HBResidual = GameManager.GetInstance().GetGameData().data.total_packet;//总红包数 
    public LaodRewardData loadreData;

}
public class LaodRewardData
{
    public string appver = GameManager.GetInstance().GetGameData().data.version;
    public string aid = GameManager.GetInstance().GetGameData().playerInfo.aid;
    public string group = GameManager.GetInstance().GetGameData().playerInfo.group;
    public bool promotion = GameManager.GetInstance().GetGameData().playerInfo.promotion;
    public bool wechat_binded = GameManager.GetInstance().GetGameData().playerInfo.wechat_binded;
}
