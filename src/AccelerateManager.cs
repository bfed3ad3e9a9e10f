/*
 * Keeps one lazily created AccelerateManager that works out, from game data, which popup reward
 * comes next and how many taps the manual speed-up needs. InitPopupReward uses
 * data.cur_receive_count as an index into finger_tap to pick the current ReceiveRewards. Once the
 * count reaches the list length, the pick is null. It then sets manual_random_value, and
 * CurReceoveRewards exposes the pick to callers. ReceiveRewards is the plain record stored in that
 * list.
 */
using UnityEngine;
/// <summary>
/// 加速现象管理器
/// </summary>
public class AccelerateManager
{
    /// <summary>
    /// Created on the first GetInstance call. The getter has no locking, so callers are expected to
    /// use it from one thread.
    /// </summary>
    private static AccelerateManager instance;

    public static AccelerateManager GetInstance()
    {
        if (instance == null)
        {
            instance = new AccelerateManager();

        }
        return instance;
    }

    /// <summary>
    /// 红包领取和进度PopUp一起出现的时候，只要用户点击过一次手动加速按钮，下面的标记位设置为true
    /// </summary>
    public bool isGetReceiveReward;
    /// <summary>
    /// 手动加速的领取数值，推送过来的
    /// </summary>
    public int manual_add_energy_value;

    /// <summary>
    /// 手动加速领取 还剩点击数量
    /// </summary>
    public int manual_random_value;

    private ReceiveRewards curReceoveRewards;

    public ReceiveRewards CurReceoveRewards {
        get { return curReceoveRewards; }
    }

    public AccelerateManager()
    {
        isGetReceiveReward = false;
    }

    public void InitPopupReward(bool isLogin)
    {
        // Bounds check on the index. With 5 finger_tap entries, counts 0 to 4 pick an entry, and 5
        // or more leave curReceoveRewards null.
        if (GameManager.GetInstance().GetGameData().data.cur_receive_count < GameManager.GetInstance().GetGameData().finger_tap.Count)
        {
            curReceoveRewards = GameManager.GetInstance().GetGameData().finger_tap[GameManager.GetInstance().GetGameData().data.cur_receive_count];

        }
        else
        {
            curReceoveRewards = null;
        }

        // On login, only state 2 or a missing entry resets manual_random_value to the full
        // configured tap count; any other state keeps the earlier value. Off login,
        // manual_add_energy_value is cleared, state 2 gets the full count, and every other case
        // draws a random count.
        if (isLogin)
        {
            if (curReceoveRewards != null)
            {
                //进度弹框
                if (curReceoveRewards.acc_tips_state == 2)
                {
                    manual_random_value = GameManager.GetInstance().GetGameData().config.egg_energy_click_times;
                }
            }
            else
            {
                manual_random_value = GameManager.GetInstance().GetGameData().config.egg_energy_click_times;

            }
        }
        else
        {
            manual_add_energy_value = 0;
            if (curReceoveRewards != null)
            {
                if (curReceoveRewards.acc_tips_state == 2)
                {
                    manual_random_value = GameManager.GetInstance().GetGameData().config.egg_energy_click_times;
                }
                else
                {
                    // The integer overload of Random.Range excludes its upper bound, so with
                    // egg_energy_click_times 6 this yields 2 to 5 taps and never the full count.
                    manual_random_value = UnityEngine.Random.Range(2, GameManager.GetInstance().GetGameData().config.egg_energy_click_times);
                }
          
            }
            else
            {
                manual_random_value = UnityEngine.Random.Range(2, GameManager.GetInstance().GetGameData().config.egg_energy_click_times);

            }
        }


    }
}

/// <summary>
/// 加速提示领取红包和进度的类
/// </summary>
public class ReceiveRewards
{
    /// <summary>
    /// 0：普通提示 1:红包 2:进度
    /// </summary>
    public int acc_tips_state;
    /// <summary>
    /// 加速提示需要领取的红包数量
    /// </summary>
    public int rewards;
}
