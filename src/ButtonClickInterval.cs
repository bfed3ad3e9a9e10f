/*
 * Debounces the Button on the same GameObject. Each click plays the click sound and disables the
 * button. Update re-enables it once more than intervalV seconds have passed (1.5 by default).
 * Disabling the component removes the listener and restores the button at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickInterval : MonoBehaviour
{
    private Button btn;
    [HideInInspector]
    public float intervalV = 1.5f;

    private bool isClick;
    private float intervalTiem;

    private void OnEnable()
    {
        GetBtn().onClick.AddListener(OnClickBtn);
    }
    private void OnDisable()
    {
        GetBtn().onClick.RemoveListener(OnClickBtn);
        intervalTiem = 0;
        isClick = false;
        GetBtn().interactable = true;
    }
    private void Update()
    {
        if (isClick)
        {
            // Uses scaled time, so while Time.timeScale is 0 the button stays disabled.
            intervalTiem += Time.deltaTime;
            if (intervalTiem > intervalV)
            {
                intervalTiem = 0;
                isClick = false;
                btn.interactable = true;
            }
        }
    }
    private Button GetBtn()
    {
        if (btn == null)
        {
            btn = transform.GetComponent<Button>();
        }
        return btn;
    }
    private void OnClickBtn()
    {
        AudioCtrl.GetInstance().PlayClickAudio();
        GetBtn().interactable = false;
        isClick = true;
        intervalTiem = 0;
    }
}
