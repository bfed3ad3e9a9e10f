/*
 * Collects a real name and an ID card number, checks them in order with Constant helpers, and
 * sends them to user/realName. The first failed check shows a toast and stops. An unticked
 * agreement toggle shows the tips object instead of a toast. Success closes the certification UI,
 * and failure shows the server message as a toast.
 */
using UnityEngine;
using UnityEngine.UI;
public class CertificationUI : MonoBehaviour
{
    public GameObject tips;
    public Button agreeBtn;
    public InputField nameInput;
    public InputField numInput;
    public Toggle toggle;
 
    // Start is called before the first frame update
    void Start()
    {
        agreeBtn.onClick.AddListener(OnClickAgreeBtn);

    }

    void OnClickAgreeBtn() {
        if (Constant.IsNullStr(nameInput.text))
        {
            GameCtrl.GetInstance().OpenToastUI("姓名不可为空！！！");
            return;
        }
        if (!Constant.IsChineseCharacter(nameInput.text)) {
            GameCtrl.GetInstance().OpenToastUI("姓名格式不正确！！！");
            return;
        }
        if (Constant.IsNullStr(numInput.text))
        {
            GameCtrl.GetInstance().OpenToastUI("身份证号码不可为空");
            return;
        }
        if (!Constant.IsIDCard(numInput.text))
        {
            GameCtrl.GetInstance().OpenToastUI("身份证号码格式不正确！！！");
            return;
        }
        // The agreement check comes last, so input errors are reported before the tips object is
        // ever shown.
        if (!toggle.isOn) {
            tips.gameObject.SetActive(true);
            return;
        }
        JSONObject json = new JSONObject();
        json.AddField("name", nameInput.text);
        json.AddField("id_card", numInput.text);
        // The error code is dropped; only the message reaches the toast.
        RequestUtils.Request("user/realName", json, VerifySuccess, (code, msg) => VerifyFail(msg));
    }
    void VerifyFail(string msg) { 
        GameCtrl.GetInstance().OpenToastUI(msg);
    }
    void VerifySuccess(JSONObject data) {
        GameCtrl.GetInstance().CloseCerificationUI();
        

    }
}
