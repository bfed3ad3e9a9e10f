/*
 * Shows a caller-supplied tip and, on button click, opens the information view and has the game
 * controller close this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeavenWinYBUI : MonoBehaviour
{
    public Text tipText;
    public Button goBtn;

    private void Start()
    {
        goBtn.onClick.AddListener(OnClickGoBtn);
    }

    /// <summary>
    /// Only replaces the label text.
    /// </summary>
    public void InitUI(string tipCon)
    {
        tipText.text = tipCon;
    }

    private void OnClickGoBtn()
    {
        InformationManager.OpenInformation();
        
        GameCtrl.GetInstance().CloseHeavenWinYBUI();
    }
}
