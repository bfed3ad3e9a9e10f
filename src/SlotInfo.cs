/*
 * Serializable ad slot: its id, its type and the weighted ad sources it serves.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SlotInfo
{
	public string slot_id;

	public string type;

	public List<AdInfo> ads;
}
