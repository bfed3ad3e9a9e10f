/*
 * Holds the super packet progress and its once-a-day flag, refreshed from the server. SendAdSuper
 * copies progress into cur_finish_count and count, and when the reply has neither field it sets
 * the daily flag through SetTodayIsGetSuperHB; both emit "--refresh-super-hb-fill--" so the UI can
 * redraw with GetSuperTextShow.
 */
using System;
using UnityEngine;

public class SuperHBManager
{
    private static SuperHBManager instance;
    public int cur_finish_count;
    public int count;
    public int TodayIsGetSuperHB;
    public static SuperHBManager GetInstance() {
        if (instance == null) {
            instance = new SuperHBManager();
        }

        return instance;
    }

    public string GetSuperTextShow()
    {
        int cur = cur_finish_count; // 当前进度
        int all_count = count;
        if (TodayIsGetSuperHB == 1)
        {
            return "";
        }

        if (cur < all_count)
        {
            // Shows the remaining count, so count 5 and cur_finish_count 2 gives 3; once cur
            // reaches count the ready message is returned.
            return String.Format("再观看<color=red>{0}次</color>激励视频可以激活超级红包!",(all_count - cur));
        }
        return  "超级红包已经激活,快去领取吧!";
    }

    public void SendAdSuper()
    {
        RequestUtils.AdSuperPacket("ad/superPacket",res =>
        {
            if (res.HasField("finish_count"))
            {
                this.cur_finish_count = res["finish_count"].ToInt();
            }

            if (res.HasField("count"))
            {
                this.count = res["count"].ToInt();
            }

            if (!res.HasField("finish_count") && !res.HasField("count"))
            {
                SetTodayIsGetSuperHB(1);
            }
            EventBus.GetInstance().Emit("--refresh-super-hb-fill--");
        },(errcode,err) =>
        {
            GameCtrl.GetInstance().OpenToastUI(err);
        });
    }
    public void SetTodayIsGetSuperHB(int value)
    {
        JSONObject json = new JSONObject();
        json.AddField("TodayIsGetSuperHB",value);
        RequestUtils.GamePatch("game/patchData",json,res =>
        {
            // The local flag changes only after the server accepts the patch; on failure it keeps
            // its old value.
            this.TodayIsGetSuperHB = value;
            Debug.Log("SuperHBManager 设置成功  " + this.TodayIsGetSuperHB);
            EventBus.GetInstance().Emit("--refresh-super-hb-fill--");
        },(code,err) =>
        {
            Debug.Log("设置失败");
        });
    } 
}
