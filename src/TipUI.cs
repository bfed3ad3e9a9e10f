/*
 * Error tip dialog. InitUI picks which action button the server code shows and sets the message.
 * Know and close only close the dialog, while watch plays a rewarded video tagged "tip".
 */
using UnityEngine;
using UnityEngine.UI;

public class TipUI : MonoBehaviour
{
    public Button knowBtn;
    public Button watchBtn;
    public Button closeBtn;
    public Text tipText;

    void Start()
    {
        knowBtn.onClick.AddListener(OnClickKnowBtn);
        watchBtn.onClick.AddListener(OnClickWatchBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    private void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseTipUI();
    }

    public void InitUI(int code, string msg)
    {
        // The first group of codes shows only the know button and the second only the watch
        // button. The other listed codes and any unlisted code leave both buttons as the previous
        // call set them.
        switch (code)
        {
            case 200006:
            case 200011:
            case 200014:
            case 200015:
            case 200016:
            case 200017:
            case 200020:
            case 200021:
            case 200028:
            case 200027:
                knowBtn.gameObject.SetActive(true);
                watchBtn.gameObject.SetActive(false);
                break;
            case 200018:
            case 200019:
            case 200031:
                knowBtn.gameObject.SetActive(false);
                watchBtn.gameObject.SetActive(true);
                break;
            case 200007:
                break;
            case 200008:
                break;
            case 200009:
                break;
            case 200010:
                break;
            case 200012:
                break;
            case 200013:
                break;
            case 200022:
                break;
            case 200023:
                break;
            case 200024:
                break;
            case 200025:
                break;
            case 200026:
                break;
        }

        tipText.text = msg;
    }

    /// <summary>
    /// On success, the reward and fake_packet values open the receive dialog and this tip closes.
    /// On failure nothing happens.
    /// </summary>
    void OnClickWatchBtn()
    {
        JSONObject json = new JSONObject();
        json.AddField("pos", "tip");

        MySentManager.GetInstance().ADVideo(json, (JSONObject res) =>
        {
            GameCtrl.GetInstance().OpenReceiveUI(res["reward"].ToString(), res["fake_packet"].ToString(), true, null, true);
            GameCtrl.GetInstance().CloseTipUI();
        }, () =>
        {
            //观看视频失败
        });
    }

    void OnClickKnowBtn()
    {
        GameCtrl.GetInstance().CloseTipUI();
    }
}
