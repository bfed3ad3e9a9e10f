/*
 * Serializable record of one ad source within a slot; layout_type defaults to "1".
 */
using System;

[Serializable]
public class AdInfo
{
	public string platform;

	public string ad_slot_id;

	public int weight;

	public string pid;

	public string ad_type;

	public string is_video;

	public string layout_type = "1";
}
