/*
 * Serializable eCPM grouping config; inner lists sit in wrapper classes such as Level and UpLayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EcpmGroupBean
{
	public List<Level> levels;

	public List<int> start_ecpm;

	public List<UpLayer> up_layers;

	public List<int> down_layer;

	public List<StepTime> step_times;
}
