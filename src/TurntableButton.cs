/*
 * Drives the wheel-button animations with LeanTween. A child named turntableIn spins one full turn
 * every 2 s without end, and radDot pulses in a loop. Each stop method cancels its tweens and
 * resets the scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurntableButton : MonoBehaviour
{
   public GameObject radDot;

    public GameObject turntable;

    private int radDotN1 = 0;
    private int radDotN2 = 0;

    public void PlayTurntableBtnAllAnimation()
    {
        StopTurntableBtnAllAnimation();
        radDotN1 = 0;
        radDotN2 = 0;
        PlayBtnTAnimation();
    }
    public void StopTurntableBtnAllAnimation()
    {
        StopBtnTAnimation();
    }
    /// <summary>
    /// 播放转盘外环动画
    /// </summary>
    public void PlayBtnTAnimation()
    {
        LeanTween.rotateAround(turntable.transform.Find("turntableIn").gameObject, Vector3.back, 360, 2).setRepeat(-1);
    }
    /// <summary>
    /// 停止转盘外环动画
    /// </summary>
    public void StopBtnTAnimation()
    {
        LeanTween.cancel(turntable.gameObject);
        LeanTween.cancel(turntable.transform.Find("turntableIn").gameObject);
        turntable.transform.localScale = Vector3.one;
    }

	
	/// <summary>
    /// 播放转盘角点动画
    /// </summary>
    public void PlayRadDotAnimation()
    {
        // Each pulse scales to 1.2 in 0.05 s and back in 0.1 s. radDotN2 alternates the restart:
        // an even count restarts at once and an odd one waits 2 s, so pulses come in pairs, with
        // count 0 immediate and count 1 delayed.
        LeanTween.scale(radDot.gameObject, Vector3.one * 1.2f, 0.05f).setOnComplete(() =>
        {
            LeanTween.scale(radDot.gameObject, Vector3.one, 0.1f).setOnComplete(() =>
            {
                if (radDotN2 % 2 == 1)
                {
                    LeanTween.delayedCall(radDot.gameObject, 2, () => { PlayRadDotAnimation(); });
                }
                else
                {
                    PlayRadDotAnimation();
                }
                radDotN2++;
            });
        });
    }
    /// <summary>
    /// 关闭转盘角点动画
    /// </summary>
    public void StopRadDotAnimation()
    {
        LeanTween.cancel(radDot.gameObject);
        radDot.transform.localScale = Vector3.one;
        // The dot is left inactive; it must be activated again before pulsing is visible.
        radDot.gameObject.SetActive(false);
    }

}
