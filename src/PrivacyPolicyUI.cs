/*
 * Each time it is enabled, this loads the Data/privacyPolicy text asset with its {gamename}
 * placeholder replaced and adds a close listener. OnDisable removes every listener, so repeated
 * enabling does not stack close handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyUI : MonoBehaviour
{
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;

    void OnEnable()
    {
        closeBtns.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().ClosePrivacyPolicyUI();
        });

        infoText.text = Resources.Load<TextAsset>("Data/privacyPolicy").text.Replace("{gamename}", "小樱爱消除");
    }

    private void OnDisable()
    {
        closeBtns.onClick.RemoveAllListeners();
    }
}
