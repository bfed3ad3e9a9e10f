/*
 * Runs a three-step beginner guide whose current step is stored in PlayerPrefs under helpStepNum.
 * CheckHelp saves the requested step and shows the matching info panel. Step 1 waits for a
 * background tap. Step 2 points a pulsing hand and the guide mask at the centre cell of
 * GameManager.StarList. The final step marks the guide complete locally, on the server and in
 * SharedPreUtils. Background taps move step 1 to step 2; at the final step they close everything
 * and open the red packet UI. GetInstance returns the instance assigned in Start, so it is null
 * before Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HelpUI : MonoBehaviour {
    private static HelpUI instance;
    public GameObject hand;
    /// <summary>
    /// Only a cache: the StepNum getter reloads it from PlayerPrefs on every read, with 0, step 1,
    /// as the default.
    /// </summary>
    private static HelpState stepNum = HelpState.HelpStep1;
    public enum HelpState { HelpStep1, HelpStep2, HelpOver }
    public static HelpState StepNum { get { stepNum = (HelpState)PlayerPrefs.GetInt("helpStepNum", 0); return stepNum; } set { PlayerPrefs.SetInt("helpStepNum", (int)value);stepNum = value; } }
	public GameObject helpInfoGroup;
	public HelpInfoPanel[] helpInfoPanelArray;
	private HelpInfoPanel lastOpenHelpInfoPanel;
    public Button helpInfoGroupBgBtn;

    public GameObject shieldBg;
    public static HelpUI GetInstance()
    {
        return instance;
    }
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("HelpUI");
        instance = this;
        helpInfoGroupBgBtn.onClick.AddListener(OnClickHelpInfoPanelBg);
    }

    public void SetHelpData(JSONObject jo)
    {
        for (int i = 0; i < helpInfoPanelArray.Length; i++)
        {
            // Panel i takes element i of help_info, so the JSON array needs at least as many
            // entries as helpInfoPanelArray.
            helpInfoPanelArray[i].SetData(jo["help_info"][i]);
        }
    }

    void OnClickHelpInfoPanelBg()
    {
        Debug.Log("------------------  OnClickHelpInfoPanelBg ");

        // Step 2 needs no branch, because CheckHelp hides the background button during that step.
        if(StepNum == HelpState.HelpStep1)
        {

            // The += reads PlayerPrefs and writes it back, moving step 1 to step 2 before
            // CheckHelp shows that step.
            StepNum += 1;
            CheckHelp(StepNum);
        }else if(StepNum == HelpState.HelpOver)
        {
            CloseALL();
            GameCtrl.GetInstance().OpenRedPacketUI(6);
           

        }

    }
    List<string> helpStrList=new List<string>();

    public void OpenShieldBg()
    {
        shieldBg.SetActive(true);
    }

    public void CloseShieldBg()
    {
        shieldBg.SetActive(false);
    }

    public void CloseHand()
    {
        LeanTween.cancel(hand);
        hand.SetActive(false);
        GameCtrl.GetInstance().guideMask.SetActive(false);

    }

    public void CloseHelpInfoGroup()
    {
        helpInfoGroup.SetActive(false);

    }
    public void CloseGuideMask()
    {
        GameCtrl.GetInstance().guideMask.SetActive(false);


    }

    public void CloseALL()
    {
        CloseHand();
        CloseHelpInfoGroup();
        CloseGuideMask();
    }
    private void OpenHelpInfoPanel(int id)
    {
        // Hides the panel opened last, so only one panel opened through this method is visible at
        // a time.
        if(lastOpenHelpInfoPanel!=null)
        {
            lastOpenHelpInfoPanel.gameObject.SetActive(false);

        }
        helpInfoPanelArray[id].gameObject.SetActive(true);
        lastOpenHelpInfoPanel = helpInfoPanelArray[id];    }
    public void CheckHelp(HelpState stap, GameObject m_target1=null,GameObject m_target2=null)
    {
        Debug.Log("------------------CheckHelp stap "+stap);
       
        GameObject continue_target = m_target1;
        StepNum = stap;
        if(StepNum== HelpState.HelpStep2)
        {
           // In step 2 any passed target is replaced by the centre cell. With MAX_ROW 9 and
           // MAX_COL 7, integer division picks StarList[4, 3].
           continue_target = GameManager.GetInstance().StarList[GameManager.GetInstance().MAX_ROW/2, GameManager.GetInstance().MAX_COL/2].gameObject;

        }
        switch (StepNum)
		{
			case HelpState.HelpStep1:
				helpInfoGroup.SetActive(true);
				OpenHelpInfoPanel(0);
				helpInfoGroupBgBtn.gameObject.SetActive(true);
				break;
			case HelpState.HelpStep2:
				helpInfoGroup.SetActive(true);
				OpenHelpInfoPanel(1);
				helpInfoGroupBgBtn.gameObject.SetActive(false);
				hand.SetActive(true);
                float width      = continue_target.GetComponent<RectTransform>().sizeDelta.x; //矩形UI元素的宽
                float height     = continue_target.GetComponent<RectTransform>().sizeDelta.y; //矩形UI元素的高
                // An offset of half the width right and half the height down, in the target's
                // local space, places the hand at its lower-right corner when the pivot is
                // centred.
                var   boundsPoint = continue_target.transform.TransformPoint(Vector3.right * width * .5f + Vector3.down * height * .5f);
                hand.transform.position = boundsPoint;
                // A repeat count of -1 loops the pulse until CloseHand cancels the tween.
                LeanTween.scale(hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);
                GameCtrl.GetInstance().guideMask.SetActive(true); 
                GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(2, continue_target.GetComponent<Image>());

                break;
			case HelpState.HelpOver:
				helpInfoGroup.SetActive(true);
				OpenHelpInfoPanel(2);
				helpInfoGroupBgBtn.gameObject.SetActive(true);
				hand.SetActive(false);
				
				// Completion is set locally before the request, so it stays set even if the patch
				// fails. The bool is sent as 1.
				GameManager.GetInstance().GetGameData().data.is_complete_guide = true;
				JSONObject jsonObject = new JSONObject();
                jsonObject.AddField("is_complete_guide", Convert.ToInt32(GameManager.GetInstance().GetGameData().data.is_complete_guide));
                RequestUtils.GamePatch("game/patchData",jsonObject,(JSONObject res)=> {
					Debug.Log("设置成功");
                },(int errcode, string err)=> {
					Debug.Log("设置失败");

                });
                SharedPreUtils.GetInstance().putInt("is_complete_guide", Convert.ToInt32(GameManager.GetInstance().GetGameData().data.is_complete_guide));

                break;


		}
		
		
	}
}
