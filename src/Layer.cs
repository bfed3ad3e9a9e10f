/*
 * Serializable wrapper around one list of layer values, used inside UpLayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Layer
{
	public List<int> layer;
}
