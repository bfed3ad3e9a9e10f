/*
 * Login screen: the login button reveals the main UI, loads the saved level, broadcasts the
 * start-game event and hides this screen; exit quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginUI : MonoBehaviour
{
    public Button loginBtn;
    public Button exitBtn;

    private void Start()
    {
        loginBtn.onClick.AddListener(OnClickLoginBtn);
        exitBtn.onClick.AddListener(OnClickExitBtn);
    }
    private void OnClickExitBtn()
    {
        Application.Quit();
    }

    private void OnClickLoginBtn()
    {
        GameCtrl.instance.mainUI.SetActive(true);
        // Falls back to level 1 when nothing is saved; it must be set before the emit, which sends
        // it.
        GameManager.GetInstance().lv = SharedPreUtils.GetInstance().getInt("cur_lv", 1);
        EventBus.GetInstance().Emit(EventDef.START_GAME, GameManager.GetInstance().lv);

        gameObject.SetActive(false);
    }
}
