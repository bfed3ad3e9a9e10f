/*
 * Serializable preload settings for flow, interstitial and reward ads, held as strings.
 */
using System;

[Serializable]
public class Preload
{
	public string flow;

	public string inter;

	public string reward;
}
