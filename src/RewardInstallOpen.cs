/*
 * Serializable reward-install config: platform app entries plus one slot id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RewardInstallOpen
{
	public List<AppInfo> ids;

	public string slot_id;
}
