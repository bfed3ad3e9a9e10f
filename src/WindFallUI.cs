/*
 * Windfall reward screen: shows a random coin count and keeps the claim button disabled for a
 * short time after enabling and after each event it listens for. It also shows an interstitial or
 * a flow ad. Claiming opens the reward screen, closes this one and hides the flow ad.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 天降横财==锁屏
/// </summary>
public class WindFallUI : MonoBehaviour
{
    public Text goldText;
    public Button getBtn;
    private int num;

    void Start()
    {
        getBtn.onClick.AddListener(OnClickGetBtn);
        // Random.Range with ints excludes the max, so the value is 5 to 9; it is picked once in
        // Start and kept across re-enables.
        num = Random.Range(5, 10);
        goldText.text = num.ToString();
    }

    void OnEnable()
    {
        getBtn.interactable = false;
        LeanTween.delayedCall(1f, () =>
        {
            getBtn.interactable = true;
        });


        EventBus.GetInstance().AddListener("--kwad-flow--", KwadFlow);
        if (MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.INTERSTITIAL))
        {
            GameCtrl.GetInstance().CheckShowInsterAD("receive");
        }
        else
        {
            Debug.Log("ReceiveCompleteUI  OnEnable  ShowFlowAd");
            LeanTween.delayedCall(1f, () =>
            {
                MySentManager.GetInstance().ShowFlowAd(100);
            });
            AdController.GetInstance().interAd.LoadInterAd();
        }
    }

    void OnDisable()
    {
        EventBus.GetInstance().RemoveListener("--kwad-flow--", KwadFlow);
    }

    private void KwadFlow(object obj)
    {
        // Blocks claiming for 2 s after the event fires.
        getBtn.interactable = false;
        LeanTween.delayedCall(2f, () =>
        {
            getBtn.interactable = true;
        });
    }

    private void OnClickGetBtn()
    {
        GameCtrl.GetInstance().OpenReceiveUI(num.ToString(), "0", false, null, true);
        GameCtrl.GetInstance().CloseWindFullUI();
        MySentManager.GetInstance().HideFlowAd();
    }
}
