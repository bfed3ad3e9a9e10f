using System.Collections; using System.Collections.Generic; using UnityEngine;using UnityEngine.UI;/// <summary>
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
		Image tt = this.transform.GetComponent<Image>();
		switch (n) {
			case (int)enumLightColor.w:
				tt.sprite = lightWS;
				break;
			case (int)enumLightColor.y:
				tt.sprite = lightYS;
				break;
			case (int)enumLightColor.r:
				tt.sprite = lightRS;
				break;
		}
	}
}
