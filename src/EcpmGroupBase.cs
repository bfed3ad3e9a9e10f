/*
 * Chooses eCPM group values for ad requests from a tiered config, where each level holds a list of
 * eCPM values and the methods move a position up or down that list. getData parses the JSON that
 * EcpmDataMgr downloaded for the subclass's ad type and caches it. The group-name methods return
 * -1 when no config exists. A per-type request count kept in SharedPreUtils decides how far
 * upLayerNum jumps. checkDiffDate and isFirstForDay clear every type's count once the stored day
 * stamp belongs to another day.
 */
using System;
using UnityEngine;

//上层调用 会传入上一个层级eg:1 ，调用内部需要转为下一个层级eg:2
public class EcpmGroupBase
{
    //记录广告请求次数 判断是否超过最大值，超过收缩层级
    static string REQUEST_NUM_KEY_PREFIX = "request_ad_num";

    static string DIFF_DAY_KEY = "diff_day_key";

    /// <summary>
    /// Cached after the first successful parse; while it is null, each getData call tries again.
    /// </summary>
    EcpmGroupBean data;

    /// <summary>
    /// Returns an empty string here, so getData finds no config unless a subclass returns an AdType
    /// name.
    /// </summary>
    protected virtual string getAdType(){
        return "";
    }

    //不同广告类型，用不同的key 记录不同的策略
    private string getLayerConfigKey()
    {
        return "ad_config_group_str_" + getAdType();
    }

    public EcpmGroupBean getData(){
        // Parses only once and reuses the cached object afterwards. If a download has not
        // finished, its field is still unset, data stays null, and a later call retries.
        if (data == null && EcpmDataMgr.instance != null)
        {
            JSONObject groupJson = null;
            if (getAdType().Equals(EnumClass.AdType.REWARD_VIDEO.ToString()) && !Constant.IsNullStr(EcpmDataMgr.instance.rewardJson))
            {
                groupJson = new JSONObject(EcpmDataMgr.instance.rewardJson);
            }
            else if (getAdType().Equals(EnumClass.AdType.INTERSTITIAL.ToString()) && !Constant.IsNullStr(EcpmDataMgr.instance.instlJson))
            {
                groupJson = new JSONObject(EcpmDataMgr.instance.instlJson);
            }
            else if (getAdType().Equals(EnumClass.AdType.NATIVE.ToString()) && !Constant.IsNullStr(EcpmDataMgr.instance.flowJson))
            {
                groupJson = new JSONObject(EcpmDataMgr.instance.flowJson);
            }
            // Any other type ends up here with groupJson null, including FULL_SCREEN_VIDEO and the
            // empty base type.
            if (groupJson == null)
            {
                data = null;
            }
            else
            {
                // Re-serializes the parsed object, then JsonUtility fills the EcpmGroupBean fields
                // whose names match the JSON keys.
                data = JsonUtility.FromJson<EcpmGroupBean>(groupJson.ToString());
            }
        }


        //没有配置就返回null
        if (data == null)
        {
            Debug.Log("配置文件没有找到:"+getAdType());
        }
        return data;
    }

    public void updateRequestNum()
    {
        // Kept per ad type under request_ad_num_<type>; the count keeps growing until a day change
        // resets it.
        string request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + getAdType();
        int req_num = SharedPreUtils.GetInstance().getInt(request_num_key, 0);
        req_num = req_num + 1;
        SharedPreUtils.GetInstance().putInt(request_num_key, (req_num));
        Debug.Log("RequestNum:" + req_num+"|"+getAdType());
    }

    public int getRequestNum(){
        string request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + getAdType();
        int req_num = SharedPreUtils.GetInstance().getInt(request_num_key, 0);
        return req_num;
    }

    /// <summary>
    /// Clears the counters of all four ad types at once, whichever subclass calls it.
    /// </summary>
    private void resetRequestNum(){
        string request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + EnumClass.AdType.REWARD_VIDEO;
        SharedPreUtils.GetInstance().putInt(request_num_key, 0);
        request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + EnumClass.AdType.FULL_SCREEN_VIDEO;
        SharedPreUtils.GetInstance().putInt(request_num_key, 0);
        request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + EnumClass.AdType.NATIVE;
        SharedPreUtils.GetInstance().putInt(request_num_key, 0);
        request_num_key = REQUEST_NUM_KEY_PREFIX + "_" + EnumClass.AdType.INTERSTITIAL;
        SharedPreUtils.GetInstance().putInt(request_num_key, 0);
    }

    public void checkDiffDate(){
        // This stamp is shared by all ad types; a value of 0 means nothing is stored yet, so the
        // first call only records the current time.
        long last_time = System.Convert.ToInt64(SharedPreUtils.GetInstance().getstring(DIFF_DAY_KEY));
        if (last_time == 0)
        {
            SharedPreUtils.GetInstance().putstring(DIFF_DAY_KEY, Constant.GetTimeStamp(true).ToString());
        }
        else
        {
            // On a new day every counter returns to 0 and the stamp moves to now; on the same day
            // nothing changes.
            if (Constant.IsDiffDate(Constant.GetTimeStamp(true), last_time))
            {
                resetRequestNum();
                SharedPreUtils.GetInstance().putstring(DIFF_DAY_KEY, Constant.GetTimeStamp(true).ToString());
            }
        }
    }

    //判断是否为第一个用户当日第一次调用广告
    public bool isFirstForDay(){
        // Keeps a separate stamp per ad type, so each type reports true once per day, yet a new
        // day found here still resets the counters of every type.
        string diff_date_key = DIFF_DAY_KEY + "_"+getAdType();
        long last_time = System.Convert.ToInt64(SharedPreUtils.GetInstance().getstring(diff_date_key));
        if (last_time == 0)
        {
            SharedPreUtils.GetInstance().putstring(diff_date_key, Constant.GetTimeStamp(true).ToString());
            return true;
        }
        else
        {
            if (Constant.IsDiffDate(Constant.GetTimeStamp(true), last_time))
            {
                resetRequestNum();
                SharedPreUtils.GetInstance().putstring(diff_date_key, Constant.GetTimeStamp(true).ToString());
                return true;
            }
        }
        return false;
    }

    //根据层级下标,取出 ecpm组名
    public int getStartEcpmGroupName(int level)
    {
        if (level <= 0)
        {
            level = 1;
        }
        data = getData();
        if (data != null)
        {
            int start_ecpm_group_index = getStartEcpmGroupNameIndex(level);
            // Returns 500 when the config has no levels; otherwise the level's start position
            // picks a value. Example: start_ecpm [3,2] with level 2 gives position 2, the second
            // value of levels[1].
            if (data.levels != null&&data.levels.Count>0)
            {
                return getEcpmGroupName(level, start_ecpm_group_index);
            }
            else
            {
                Debug.Log("ecpm group empty for level, this.data.levels is null|" + getAdType());
                return 500;
            }

        }
        else
        {
            return -1;
        }
    }

    //根据层级,取出 ecpm组的下标
    private int getStartEcpmGroupNameIndex(int level)
    {
        int start_ecpm_group_index = 1;
        if (data.start_ecpm != null&&data.start_ecpm.Count>0)
        {
            // Levels past the end of start_ecpm reuse its last entry: with 2 entries, level 5
            // reads start_ecpm[1]. Entries are 1-based positions.
            int index = level;
            if (index > data.start_ecpm.Count)
            {
                index = data.start_ecpm.Count;
            }
            index = index - 1;

            start_ecpm_group_index = data.start_ecpm[index];
        }
        else
        {
            Debug.Log("this.data.start_ecpm  is null，  没有配置|" + getAdType());
        }
        return start_ecpm_group_index;
    }

    //取出 ecpm组名
    private int getEcpmGroupName(int level, int startEcpmGroupIndex)
    {
        Level levelData = getLevelData(level);
        // Positions past the end clamp to the last value: position 9 in a 4-value list reads
        // level[3].
        if (startEcpmGroupIndex >= levelData.level.Count)
        {
            startEcpmGroupIndex = levelData.level.Count;
        }
        int currentStartEcpmName = levelData.level[startEcpmGroupIndex-1];
        return currentStartEcpmName;
    }

    //取出 ecpm 数据
    private Level getLevelData(int level)
    {
        int index = level;
        // Clamps into 1..Count, so level 0 reads levels[0] and level 7 with 3 levels reads levels[2].
        if (level >= data.levels.Count)
        {
            index = data.levels.Count;
        }
        if (index <= 0)
        {
            index = 1;
        }
        Level levelData = data.levels[index-1];
        return levelData;
    }

    //根据层级,获取几层层级，取负值，代表往上走
    public int upLayerNum(int level)
    {
        if (level <= 0)
        {
            level = 1;
        }
        data = getData();
        if (data != null)
        {
            // up_layer is a list of [threshold, steps] pairs checked in order, and the first
            // threshold at or above today's count gives the steps. Example: count 7 with
            // [[5,1],[10,2]] gives 2. If no pair matches, the result falls through to 2.
            int requestNum = getRequestNum();
            if (level >= data.up_layers.Count)
            {
                level = data.up_layers.Count;
            }
            UpLayer upLayer_level = data.up_layers[level - 1];
            for (int i = 0; i < upLayer_level.up_layer.Count; i++)
            {
                Layer reqLayer = upLayer_level.up_layer[i];
                if (requestNum <= reqLayer.layer[0])
                {
                    return reqLayer.layer[1];
                }
            }
        }
        Debug.Log("获取向上跳转层级 走默认 =2");
        return 2;
    }

    //根据层级,获取几层层级，取正值，代表往下走
    public int downLayerNum(int level)
    {
        if (level <= 0)
        {
            level = 1;
        }
        data = getData();
        if (data != null)
        {
            // down_layer holds one step count per level; levels past its end reuse the last entry.
            if (level >= data.down_layer.Count)
            {
                level = data.down_layer.Count;
            }
            return data.down_layer[level - 1];
        }
        Debug.Log("获取向下跳转层级 走默认 =2|" + getAdType());
        return 1;
    }

    //向上跳转层级,返回ecpm----->真实请求次数提升一次命中的概率。距离请求越近，真实请求次数2000，命中层级1000人，提升层级1000 命中概率 25%，如果提升层级500
    // 在真实请求次数2000基础往上走，往上命中概率 100%
    //原始命中1000，提升的层级500，实际命中500，概率 100*0.5
    //层级这里传入：0，表示从0级上升
    public int nextUpEcpmGroupName(int level,double real_ecpm)
    {
        int levelNum = upLayerNum(level);
        data = getData();
        if (data != null)
        {
            // Moving up lowers the index, which selects a larger value. Example: [100,80,50,20]
            // with real_ecpm 60 gives index 1; 2 steps up gives -1, clamped to 0, so the result is
            // 100.
            int realEcpmIndex = getRealEcpmIndexForLevel(level,real_ecpm);
            realEcpmIndex = realEcpmIndex - levelNum;
            if (realEcpmIndex < 0){
                realEcpmIndex = 0;
            }
            int ecpm_name = getLevelData(level).level[realEcpmIndex];
            return ecpm_name;
        }
        else
        {
            Debug.Log("配置没到找到：level=" + level + ",real_ecpm=" + real_ecpm+"|"+getAdType());
            return -1;
        }
    }

    //向下跳转层级
    public int nextDownEcpmGroupName(int level, double group_ecpm)
    {
        int downLayer = downLayerNum(level);
        data = getData();
        if (data != null)
        {
            // Adding steps moves toward smaller values and stops at the last entry. Example:
            // [100,80,50,20] with group_ecpm 50 gives index 2, and one step down gives 3, so the
            // result is 20.
            int realEcpmIndex = getRealEcpmIndexForLevel(level, group_ecpm);
            realEcpmIndex = realEcpmIndex + downLayer;
            Level levelData = getLevelData(level);
            if (realEcpmIndex >= levelData.level.Count)
            {
                realEcpmIndex = levelData.level.Count -1;
            }
            int ecpm_name = levelData.level[realEcpmIndex];
            return ecpm_name;
        }
        else
        {
            Debug.LogError("配置没到找到：level=" + level + ",group_ecpm=" + group_ecpm + "|" + getAdType());
            return -1;
        }
    }

    //根据层级,从ecpm组中，计算真实的ecpm下标
    public int getRealEcpmIndexForLevel(int level, double real_ecpm)
    {
        Level levelData = getLevelData(level);
        // Starts at the last index. An exact match returns its own index; otherwise the first
        // smaller value returns the index before it, which is the nearest larger value. Example:
        // [100,80,50,20] returns 1 for 60, 3 for 10 and -1 for 150, so callers clamp.
        int real_ecpm_index = levelData.level.Count - 1;
        //如果遍历数组中没有找到，说明real_ecpm 比数组中最后一个数还要小
        for (int i = 0; i < levelData.level.Count; i++)
        {
            if (levelData.level[i] == real_ecpm)
            {
                real_ecpm_index = i;
                break;
            }
            if (levelData.level[i] < real_ecpm)
            {
                real_ecpm_index = i-1;
                break;
            }
        }
        return real_ecpm_index;
    }



    //根据层级与时间,取出目前时间应该往上或者往下几层
    public int nextEcpmGroupNameForTime(int level, long last_time, int last_group_name)
    {
        if (level <= 0)
        {
            level = 1;
        }
        data = getData();
        if (data != null)
        {
            // Each entry of step_times is a [threshold, steps] pair; levels past its end reuse the
            // last pair.
            if (level > data.step_times.Count)
            {
                level = data.step_times.Count;
            }
            StepTime stepTime = data.step_times[level - 1];

            //获取当前时间,并计算有多久没有调用广告了
            long currentTime = Constant.GetTimeStamp(true);
            // The gap is divided by 1000 before it is compared with step_time[0], so that
            // threshold is in units 1000 times larger than the timestamps.
            long diff_time = (currentTime - last_time)/1000;
            //如果间隔时间大于当前层级所在时间段，缩减层级，否则不变
            if (diff_time >= stepTime.step_time[0])
            {
                // Example: pair [300,2], last group 50 in [100,80,50,20] and a divided gap of 400
                // give index 2 minus 2, which is 0, so the result is 100.
                int step_num = stepTime.step_time[1];
                int realEcpmIndex = getRealEcpmIndexForLevel(level,last_group_name);
                realEcpmIndex = realEcpmIndex - step_num;
                if (realEcpmIndex < 0)
                {
                    realEcpmIndex = 0;
                }
                int ecpm_name = getLevelData(level).level[realEcpmIndex];
                return ecpm_name;
            }
            // -1 means keep the current group: too little time has passed, or there is no config.
            return -1;
        }
        return -1;
    }
}
