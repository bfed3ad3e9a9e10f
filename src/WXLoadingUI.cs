/*
 * Drives the WeChat login screen. When a saved player record exists, it hides the login button and
 * continues the game right away. The login button checks conditions in order before starting a
 * WeChat login. The two document buttons open their own screens.
 */
using System;
using System.Timers;

using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using UnityEngine.Networking;
using UnityEngine.Events;

public class WXLoadingUI : MonoBehaviour
{
    public Button wxBtn;
    public Button userAgreementBtn;
    public Button privacyPolicyBtn;
    public Toggle toggle;
    public Sprite[] sprite;
    void Start()
    {
        Debug.Log("wxLoadingui start");
        // Any stored value other than "0" counts as an existing player, so login is skipped.
        if (SharedPreUtils.GetInstance().getstring("cur_player_info") != "0")
        {
            Debug.Log("wxLoadingui start  UNITY_ANDROID");
            wxBtn.gameObject.SetActive(false);
            GameCtrl.GetInstance().CloseWXLoadingUI();
            GameManager.GetInstance().WxBindSuccess(null);
        }
        wxBtn.onClick.AddListener(() =>
        {
            // A toast asks the user to accept the privacy policy and user agreement first.
            if (!toggle.isOn)
            {
                GameCtrl.GetInstance().OpenToastUI("请先同意隐私政策和用户协议");
                return;
            }

            if (GameManager.GetInstance().isApprove)
            {
                GameManager.GetInstance().CloseLoading();

                return;
            }

            // The saved record is checked again at click time, so a player stored after Start
            // still skips the login.
            if (SharedPreUtils.GetInstance().getstring("cur_player_info") != "0")
            {
                GameManager.GetInstance().CloseLoading();

                return;
            }

            MySentManager.GetInstance().LoginWX();
        });
        userAgreementBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });
        privacyPolicyBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });
    }
}
