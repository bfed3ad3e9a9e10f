/*
 * Serializable per-platform app credentials, plus a video count limit and timing limits with their
 * defaults.
 */
using System;

[Serializable]
public class AppInfo
{
	public string app_id;

	public string app_key;

	public string platform;

	public string pid = "";

	public int video_max_count = 10;

	public long period_time = 21600L;

	public long no_ad_time_out = 600L;

	public long video_step_time;
}
