/*
 * Serializable set of slot names, each defaulting to a fixed key string. ADManager.SetAdSetting
 * creates a fresh default instance.
 */
using System;

[Serializable]
public class XZAdSlot
{
	public string reward_install_open = "reward_install_open";

	public string reward_topon_slot_id = "reward_topon";

	public string reward_slot_id = "reward_slot_id";

	public string splash_slot_id = "splash_slot_id";

	public string flow_slot_id = "flow_slot_id";

	public string inter_slot_id = "inter_slot_id";

	public string full_slot_id = "full_slot_id";

	public string banner_slot_id = "banner_slot_id";
}
