/*
 * Serializable wrapper around one list of level values for EcpmGroupBean.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Level
{
	public List<int> level;
}
