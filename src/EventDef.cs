/// <summary>
/// 事件名 used with EventBus, named like the other event keys ("--refresh-energy--").
/// </summary>
public static class EventDef
{
    public const string WX_LOGIN_SUCCESS = "--wx-login-success--";   // 微信登录成功, data: the app's JSONObject
    public const string WX_LOGIN_FAIL = "--wx-login-fail--";         // 微信登录失败
    public const string START_GAME = "--start-game--";               // 开始关卡, data: level
    public const string PLAY_INSTER_AD = "--play-inster-ad--";       // 播放插屏
    public const string UPDATE_USER_REAL = "--update-user-real--";   // 红包币变化, data: total_packet
    public const string UPDATE_USER_FAKE = "--update-user-fake--";   // 现金红包变化, data: fake_packet
}
