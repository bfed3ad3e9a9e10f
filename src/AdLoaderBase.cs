/*
 * Keeps per-ad-type loader state in memory and in SharedPreUtils: last request time, last traffic
 * group, last load result and last real eCPM. From that state it picks the traffic group sent with
 * an ad request. Storage keys end with getAdType(), so a subclass that overrides it, such as
 * BannerAd, keeps separate state. getLocalParams asks an EcpmGroupBase for a group: a daily start
 * group, a step down after a failed load, or a step up from the last eCPM. A time-based group can
 * override that choice, and the chosen group is saved for the next request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdLoaderBase
{
	protected void setLastRequestTime()
	{
		// The time is stored as a string, and getLastRequestTime parses it back with
		// Convert.ToInt64.
		this.lastRequestTime = Constant.GetTimeStamp(true);
		SharedPreUtils.GetInstance().putstring(this.getLocalLastRequestTimeKey(), this.lastRequestTime.ToString());
	}

	private string getLocalLastRequestTimeKey()
	{
		return "last_request_time_key_" + this.getAdType();
	}

	private string getLocalLastEcpmGroupNameKey()
	{
		return "ad_loader_last_group_" + this.getAdType();
	}

	private string getLocalAdLoaderLoadSuccessKey()
	{
		return "ad_loader_load_success_" + this.getAdType();
	}

	private string getLocalAdLoaderLastRealEcpmKey()
	{
		return "ad_loader_load_real_ecpm_" + this.getAdType();
	}

	protected long getLastRequestTime()
	{
		// Unlike the other getters, this one always reads storage. Convert.ToInt64 maps a null
		// string to 0, and a 0 is replaced by the current time without being saved.
		this.lastRequestTime = Convert.ToInt64(SharedPreUtils.GetInstance().getstring(this.getLocalLastRequestTimeKey()));
		if (this.lastRequestTime == 0L)
		{
			this.lastRequestTime = Constant.GetTimeStamp(true);
		}
		return this.lastRequestTime;
	}

	protected void setLastEcpmGroupName(int groupName)
	{
		this.lastEcpmGroupName = groupName;
		SharedPreUtils.GetInstance().putInt(this.getLocalLastEcpmGroupNameKey(), groupName);
	}

	protected int getLastEcpmGroupName()
	{
		// A value of 0 or less counts as unset and is reread from storage, defaulting to 0.
		// getLastRealEcpm follows the same rule.
		if (this.lastEcpmGroupName <= 0)
		{
			this.lastEcpmGroupName = SharedPreUtils.GetInstance().getInt(this.getLocalLastEcpmGroupNameKey(), 0);
		}
		return this.lastEcpmGroupName;
	}

	protected void setLoadSuccess(bool isLoadSuccess)
	{
		this.isLoadSuccess = isLoadSuccess;
		// Recording a load result also stamps the request time, which the time-based group check
		// receives.
		this.setLastRequestTime();
		SharedPreUtils.GetInstance().putInt(this.getLocalAdLoaderLoadSuccessKey(), Convert.ToInt32(isLoadSuccess));
	}

	protected bool isLastLoadSuccess()
	{
		// A cached false is always rechecked against storage, so once true is seen it stays true
		// in memory until setLoadSuccess(false).
		if (!this.isLoadSuccess)
		{
			this.isLoadSuccess = SharedPreUtils.GetInstance().getBool(this.getLocalAdLoaderLoadSuccessKey(), false);
		}
		return this.isLoadSuccess;
	}

	protected void setLastRealEcpm(double lastRealEcpm)
	{
		// The value is stored as a float, so precision beyond float is lost on reload; the
		// in-memory field keeps the double.
		SharedPreUtils.GetInstance().putFloat(this.getLocalAdLoaderLastRealEcpmKey(), (float)lastRealEcpm);
		this.lastRealEcpm = lastRealEcpm;
	}

	protected double getLastRealEcpm()
	{
		if (this.lastRealEcpm <= 0.0)
		{
			this.lastRealEcpm = SharedPreUtils.GetInstance().getFloat(this.getLocalAdLoaderLastRealEcpmKey(), 0);
		}
		return this.lastRealEcpm;
	}

	protected void resetLocalState()
	{
		// Only the stored keys are removed. The cached fields keep their values, and the getters
		// reread storage only when those fields are unset.
		SharedPreUtils.GetInstance().remove(this.getLocalAdLoaderLastRealEcpmKey());
		SharedPreUtils.GetInstance().remove(this.getLocalAdLoaderLoadSuccessKey());
		SharedPreUtils.GetInstance().remove(this.getLocalLastEcpmGroupNameKey());
		SharedPreUtils.GetInstance().remove(this.getLocalLastRequestTimeKey());
	}

	protected virtual string getAdType()
	{
		// Default type for loaders that do not override it. It is also the suffix of every storage
		// key.
		return EnumClass.AdType.REWARD_VIDEO.ToString();
	}

	protected int getGroupName(EcpmGroupBase groupBase)
	{
		int result = -1;
		int ecpmLevel = this.getEcpmLevel();
		// On the first load of the day, storage is cleared and the group starts from the
		// configured start group for the level.
		if (groupBase.isFirstForDay())
		{
			Debug.Log("每天第一次加载前重置");
			this.resetLocalState();
			result = groupBase.getStartEcpmGroupName(ecpmLevel);
		}
		else
		{
			double last_real_ecpm = this.getLastRealEcpm();
			// After a failed load, step down from the last group. After a successful one, step up
			// based on the last real eCPM.
			if (!this.isLastLoadSuccess())
			{
				result = groupBase.nextDownEcpmGroupName(ecpmLevel, this.getLastEcpmGroupName());
			}
			else
			{
				result = groupBase.nextUpEcpmGroupName(ecpmLevel, last_real_ecpm);
			}
		}
		return result;
	}

	protected void updateRequestNum(EcpmGroupBase groupBase)
	{
		groupBase.updateRequestNum();
	}

	protected Dictionary<string, string> getLocalParams(EcpmGroupBase groupBase)
	{
		int groupName = this.getGroupName(groupBase);
		// Called with a fixed first argument of 1, the last request time and the last group. A
		// positive result replaces the group chosen above.
		int timeGroupName = groupBase.nextEcpmGroupNameForTime(1, this.getLastRequestTime(), this.getLastEcpmGroupName());
		if (timeGroupName > 0)
		{
			groupName = timeGroupName;
		}
		Dictionary<string, string> localParams = new Dictionary<string, string>();
		// Example: group 3 gives {"level1": "3"} and saves 3 as the last group. A group of 0 or
		// less returns an empty dictionary and saves nothing.
		if (groupName > 0)
		{
			int ecpmLevel = this.getEcpmLevel();
			localParams.Add("level" + ecpmLevel, groupName.ToString());
			this.setLastEcpmGroupName(groupName);
			Debug.Log("本次流量分组：level=" + ecpmLevel + "类型=" + this.getAdType() + ",groupName=" + groupName + ",isLoadSuccess=" + this.isLastLoadSuccess());
		}
		else
		{
			Debug.Log("没有流量分组信息");
		}
		return localParams;
	}

	private int getEcpmLevel()
	{
		// Fixed at 1, so every request uses the "level1" key.
		return 1;
	}

	private double lastRealEcpm;

	private int lastEcpmGroupName;

	private bool isLoadSuccess;

	private long lastRequestTime;
}
