/*
 * Guide popup that refreshes its reward line from the configured first-news award each time it is
 * enabled and keeps the hand pointer pulsing. Both go buttons share one handler, which opens the
 * information view and then closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsGuideUI : MonoBehaviour
{
    public Text guideText;
    public Button goButton;
    public Button goButton1;
    public GameObject handObj;

    private void Start()
    {
        goButton.onClick.AddListener(OnClickGoBtn);
        goButton1.onClick.AddListener(OnClickGoBtn);
        PlayFingerAnim();
    }

    private void OnEnable()
    {
        guideText.text = string.Format("看新闻赚红包， <color=red>看1篇新闻立得 {0}红包币</color>", GameManager.GetInstance().GetGameData().config.first_news_award);
    }

    /// <summary>
    /// Scales the hand to 1.3x over one second and back to 1x over one second, then calls itself
    /// again, so the pulse repeats without end. The cancel first stops any tween still running on
    /// handObj.
    /// </summary>
    private void PlayFingerAnim()
    {
        LeanTween.cancel(handObj);
        LeanTween.scale(handObj, Vector3.one * 1.3f, 1f).setOnComplete(() =>
        {
            LeanTween.scale(handObj, Vector3.one, 1f).setOnComplete(() =>
            {
                PlayFingerAnim();
            });
        });
    }

    private void OnClickGoBtn()
    {
        InformationManager.OpenInformation();

        // The guide closes one second after the information view is opened, not at once.
        LeanTween.delayedCall(1f, () =>
        {
            GameCtrl.GetInstance().CloseNewsGuideUI();
        });
    }
}
