/*
 * Switches this object's Image between three sprites by enum value: 0 gives lightWS, 1 gives
 * lightYS and 2 gives lightRS; any other number leaves the sprite as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 转盘灯 
/// </summary>
public class TurntableLight:MonoBehaviour{
	/// <summary>
	/// 转盘灯
	/// </summary>
	public enum enumLightColor{
		w, y, r
	}

	public Sprite lightWS;
	public Sprite lightYS;
	public Sprite lightRS;
	public void ShowColor(int n) {
		Image image = this.transform.GetComponent<Image>();
		switch (n) {
			case (int)enumLightColor.w:
				image.sprite = lightWS;
				break;
			case (int)enumLightColor.y:
				image.sprite = lightYS;
				break;
			case (int)enumLightColor.r:
				image.sprite = lightRS;
				break;
		}
	}
}
