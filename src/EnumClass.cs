/*
 * Groups the enums shared by the game: ad networks, bottom menu pages, accelerate tip kinds,
 * pop-up kinds, grid cell contents and ad formats.
 */
using UnityEngine;

public class EnumClass
{
    /// <summary>
    /// Values after an explicit assignment count on from it, so csj is 15 and yky is 51; inserting
    /// or reordering members shifts every stored or sent number.
    /// </summary>
    public enum AdPlatfrom
    {
        topon,//topon
        facebook,
        admob,
        inmobi,
        applovin = 5,
        mintegral,
        mopub,
        ylh,
        chartboost,
        tapjoy,
        ironsource,
        unityad,
        vungle,
        adcolony,
        csj,
        appnext = 21,
        baidu,
        nend,
        maio,
        startapp,
        kwad = 28,
        sigmob,
        mytarget = 32,
        googleadmanger,
        ogury = 36,
        fyber,
        huawei = 39,
        helium,
        kidoz = 45,
        gromore,
        a4g = 48,
        mimeng,
        pangle,
        yky,
    }

    public enum MenuStatus//底部菜单页
    {
        HOME,//首页
        TASK,//任务
        Friend,//好友
        MYINFO,//我的
    }

    public enum ManualAccelerateTipsType//手动加速类型
    {
        NoInterface,//都没有
        RewardRedPacket,//奖励红包
        LayingProgress,//放蛋进度过半
        DontFrequentlyClick,//不要频繁点击
        Interstitial//插屏
    }

    public enum PopupType//弹窗类型
    {
        FrequentlyClick,//频繁点击
        RedPacket,//红包
        NoPage,//没有页面
        Inster,//插屏
    }

    /// <summary>
    /// Members have no explicit values, so NORMALEGG is 0 and SPACE is 4.
    /// </summary>
    public enum GrowState
    {
        NORMALEGG,//正常蛋
        GOLDEGG,//金蛋
        RUBBISH,//垃圾
        REDPACKET,//红包
        SPACE,//空
    }

    public enum AdType
    {
        NATIVE,
        REWARD_VIDEO,
        INTERSTITIAL,
        FULL_SCREEN_VIDEO,
        BANNER,
    }
}
