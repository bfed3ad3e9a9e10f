/*
 * Serializable ad configuration: per-platform app credentials and the list of ad slots.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdSettings
{
	public List<AppInfo> ad_app_ids;

	public List<SlotInfo> slots;
}
