/*
 * Forced-update screen: shows the download link as a tappable text that opens it in the browser. A
 * button swaps to the progress panel, downloads through DownLoadTool and installs the APK when
 * done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateVersionUI : MonoBehaviour
{

    public Text pro;
    public Text downText;
    public Button downLoadBtn;
    public Scrollbar scrollbar;

    public GameObject checkUpObj;

    public GameObject upObj;

    void Start()
    {
        downText.text =
            $"如果长时间未下载，请点击<color=blue>{CoerceUpdate.DownLoadApkUrl}</color>";

        downLoadBtn.onClick.AddListener(OnClickDownLoadBtn);

        // downText needs its own Button component for the link to respond.
        downText.GetComponent<Button>().onClick.AddListener(OnClickJumpUrl);

    }

    void OnClickJumpUrl()
    {
        Application.OpenURL(CoerceUpdate.DownLoadApkUrl);
    }

    void OnClickDownLoadBtn()
    {
        checkUpObj.SetActive(false);
        upObj.SetActive(true);

        DownLoadTool.instance.LoadFile(CoerceUpdate.DownLoadApkUrl, CoerceUpdate.DownLoadVersion.ToString(), path =>
        {
            Debug.Log("下载完成，准备安装");
            MySentManager.GetInstance().InstallApk(CoerceUpdate.GetActivity(), path);
        },
        progress =>
        {
            Debug.Log("下载进度 :"+progress);
            // Progress 0.437 shows as 43% and sizes the scrollbar to 0.437.
            pro.text = Mathf.Floor(progress * 100) + "%";
            scrollbar.size = progress;
        });
    }


}
