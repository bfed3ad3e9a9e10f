/*
 * Withdrawal screen: on enable it hides the settings button, wires the back button and shows an
 * interstitial after 0.6 s. Back closes the screen through GameCtrl, then calls
 * GameManager.ShowInterAdByShowMainCount.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 提现界面zz
/// </summary>
public class CashUI : MonoBehaviour
{
    public Button btnSettings;
    public Button backBtn;
    void OnEnable()
    {
        btnSettings.gameObject.SetActive(false);
        backBtn.onClick.AddListener(OnClickBackBtn);
        LeanTween.delayedCall(0.6f,() => { MySentManager.GetInstance().ShowInsterAd(); }); //展示插屏
    }
    private void OnClickBackBtn()
    {
        GameCtrl.GetInstance().CloseWithdrawUI();
        GameManager.GetInstance().ShowInterAdByShowMainCount();
    }

    void OnDisable()
    {
        // The back listener is added on every enable, so it has to be cleared here or it would
        // fire once more per re-enable.
        btnSettings.onClick.RemoveAllListeners();
        backBtn.onClick.RemoveAllListeners();
    }
}
