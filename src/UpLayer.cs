/*
 * Serializable wrapper that holds the layer lists of one up-step entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UpLayer
{
	public List<Layer> up_layer;
}
