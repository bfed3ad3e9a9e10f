/*
 * Holds the game's state in plain classes: server config, back-end settings, the player's profile,
 * per-day counters and small request payloads. Constructing GameData builds a Data, whose
 * constructor immediately reads or resets the daily counters through SharedPreUtils, so that
 * storage must be ready first. The counters are restored only when the stored last_login_time
 * equals today's local date; on any other value they restart at zero, are written back, and
 * AndroidBX_AwardData.TodayRefresh runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
    public Config config;//配置信息

    public Data data = new Data();//游戏数据

    public PlayerInfo playerInfo;//个人信息

    public OtherConfig bdConfig;//后台的属性

    /// <summary>
    /// Starts empty rather than null, so callers can iterate or add without a null check; the same
    /// holds for wheel_term.
    /// </summary>
    public List<ReceiveRewards> finger_tap = new List<ReceiveRewards>();//加速领取奖励的次数

    public List<Wheel> wheel_term = new List<Wheel>();
    /// <summary>
    /// 转盘配置
    /// </summary>
    public class Wheel
    {
        public int downValue;//金币下限
        public int upValue;//金币上限
    }

    /// <summary>
    /// 配置
    /// </summary>
    [Serializable]
    public class Config
    {
        public int reward_ad_limit;//今日看激励广告上限
        public int common_ad_max;//今日看广告上限
        public int windfall_interval;//天降横财
        public int wheel_limit;//幸运转盘次数
        public int online_interval;//奖励间隔
        public int online_max_limit;//奖励次数
        public List<int> bubbles;//生成气泡时间间隔
        public int egg_energy_click_times;//充能点击次数
        public int energy_limit;//后续充能进度
        public int energy_add;//充能进度增量
        public int red_max_limit;//红色恒核爆炸限制
        public int red_reward;//红色恒核爆炸后获得
        public int gold_reward;//黄色恒核爆炸后获得
        public int first_ecpm_judge;//初始数据判断条件
        public int fake_cashout_num;//假弹名单初始人数
        public int first_news_award;//新闻模块首次引导奖励
        public int super_hb_count;//超级红包次数
        public int interInterval;//插屏间隔
    }

    /// <summary>
    /// 后台配置
    /// </summary>
    [Serializable]
    public class OtherConfig
    {
        public int rwardMax;//激励每次可点击的次数
        public List<double> basicRewardCoefficient;//基数系数
        public List<double> interstitialRewardCoefficient;//插屏系数
        public List<int> basicReward;//基础数奖励
        public List<int> getSuperRewardIndexCorrespondenceReward;//获取超级红包的打地鼠数量对应奖励
        public List<int> getSuperRewardIndex;//获取超级红包的打地鼠数量
        public List<int> oldgetSuperRewardIndexCorrespondenceReward;//获取超级红包的打地鼠数量对应奖励(老用户)
        public List<int> oldgetSuperRewardIndex;//获取超级红包的打地鼠数量(老用户)
    }

    /// <summary>
    /// 游戏数据
    /// </summary>
    public class Data
    {
        /// <summary>
        /// The constructor handles only cur_wheel_count, cur_bubble_count, cur_online_count,
        /// cur_receive_count and is_get_login_reward; other fields here, cur_ad_count included,
        /// start at their type defaults.
        /// </summary>
        public int ad_count;//观看广告次数
        public int cur_ad_count;//今日观看广告次数
        public int cur_wheel_count;//今日使用转盘次数
        public int cur_bubble_count;//今日点击气泡次数
        public int cur_online_count;//今日获取奖励次数
        public int cur_receive_count;// 今日领取奖励次数
        public int total_packet;//红包剩余总额
        public int fake_packet;//假提升红包数
        public int withDraw;//已提现金额
        public int firstEcpm;//坏的角标为1，要继续判断
        public bool is_get_login_reward;//是否领取登录奖励
        public bool is_complete_guide;//是否完成引导
        public string version;//当前版本
        public string black_box;//是否是高价值区域0否1是
        public int create_days;//注册天数
        public int t_p_count;//点咪咕气泡次数


        public Data()
        {
            // Year, month and day joined by colons with no time part, so any two moments on the
            // same local calendar day compare equal and the first construction on a new day takes
            // the reset branch.
            string time = System.DateTime.Now.ToString("yyyy:MM:dd");
            if (SharedPreUtils.GetInstance().getstring("last_login_time") != time)
            {
                cur_wheel_count = 0;
                cur_bubble_count = 0;
                cur_online_count = 0;
                cur_receive_count = 0;
                is_get_login_reward = false;
                // Zeros are written back so later reads from storage agree with the reset; the
                // login-reward flag is stored as 0 or 1.
                SharedPreUtils.GetInstance().putInt("cur_wheel_count", cur_wheel_count);
                SharedPreUtils.GetInstance().putInt("cur_bubble_count", cur_bubble_count);
                SharedPreUtils.GetInstance().putInt("cur_online_count", cur_online_count);
                SharedPreUtils.GetInstance().putInt("cur_receive_count", cur_receive_count);
                SharedPreUtils.GetInstance().putInt("is_get_login_reward", Convert.ToInt32(is_get_login_reward));
                AndroidBX_AwardData.TodayRefresh();
            }
            else
            {
                // The default 0 passed here is used for missing keys, so a day with nothing stored
                // yet loads as zero counts.
                cur_wheel_count = SharedPreUtils.GetInstance().getInt("cur_wheel_count", 0);
                cur_bubble_count = SharedPreUtils.GetInstance().getInt("cur_bubble_count", 0);
                cur_online_count = SharedPreUtils.GetInstance().getInt("cur_online_count", 0);
                cur_receive_count = SharedPreUtils.GetInstance().getInt("cur_receive_count", 0);
                // Any nonzero stored value reads as true.
                is_get_login_reward = Convert.ToBoolean(SharedPreUtils.GetInstance().getInt("is_get_login_reward", 0));
            }
        }
    }

    /// <summary>
    /// 个人信息
    /// </summary>
    [Serializable]
    public class PlayerInfo
    {
        public string avatar;  //头像
        public string nickname; //昵称
        public string token;    //令牌
        public string aid;  //唯一id
        public string group;    //分组
        public string create_time;  //创号时间
        public bool promotion;  //是否开启推广
        public bool wechat_binded;  //是否绑定了微信
    }

    /// <summary>
    /// 气泡
    /// </summary>
    public class Bubble
    {
        public int index;//随机产生地气泡序号
        public int downtime;//停留时间
    }

    /// <summary>
    /// 偷蛋传入参数
    /// </summary>
    public class StealEgg
    {
        public int goldEggNum;//金蛋个数
        public int norEggNum;//放蛋个数
    }

    /// <summary>
    /// 微信登陆数据
    /// </summary>
    [System.Serializable]
    public class WXLoginEvent
    {
        public string code;
        public string state;
        /// <summary>
        /// wxkey and ig_platform start as empty strings, not null, while code and state start null.
        /// </summary>
        public string wxkey = "";
        public string ig_platform = "";
        public int confirm;
    }
}
