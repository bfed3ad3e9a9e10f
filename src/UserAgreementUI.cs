/*
 * Shows the user agreement from the Data/userAgreement resource with {gamename} replaced by the
 * game's title. The close listener is added on enable and removed on disable, so it is never
 * doubled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用户协议
/// </summary>
public class UserAgreementUI : MonoBehaviour
{
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;

    void OnEnable()
    {
        closeBtns.onClick.AddListener(delegate ()
        {
            GameCtrl.GetInstance().CloseUserAgreementUI();
        });

        TextAsset info = Resources.Load<TextAsset>("Data/userAgreement");
        infoText.text = info.text.Replace("{gamename}", "小樱爱消除");
    }

    void OnDisable()
    {
        closeBtns.onClick.RemoveAllListeners();
    }
}
