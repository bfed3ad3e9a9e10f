/*
 * Drives the speed-up tips popup. InitUI stores the ReceiveRewards it is given, switches between
 * the red-packet panel and the plain tip panel, and then asks for a flow ad. The claim button
 * closes the popup, plays the fly-in and coin count effects with the stored rewards value, and
 * posts that value to ad/packet, whose reply sets total_packet. The plain confirm button closes
 * the popup and hands off to ShowInterAdByShowMainCount. While enabled, the popup listens for the
 * --kwad-flow-- event and locks both buttons for two seconds each time it fires.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 加速提示UI
/// </summary>
public class AccelerateTipsUI : MonoBehaviour
{

    public Image titleImg;
    public Image tipsTypeImg;

    public Text tipsTypeValueText;

    public Button sureGetBtn;
    public Button sureBtn;

    public Sprite titleGetRedPacketSp;
    public Sprite titleLayingProgressSp;

    public Sprite contentGetRedPacketSp;
    public Sprite contentLayingProgressSp;

    [HideInInspector]
    public EnumClass.ManualAccelerateTipsType manualAcceletateTipsType;

    public GameObject redOrProObj;
    public GameObject tipObj;

    public Sprite[] contentSp;
    /// <summary>
    /// Counts InitUI calls. When no reward is given, its parity alternates between the first two
    /// contentSp sprites.
    /// </summary>
    int count;

    public Image contentImg;

    ReceiveRewards popupReward;
    int value;


    void Start()
    {
        
        sureGetBtn.onClick.AddListener(OnClickSureGetBtn);
        sureBtn.onClick.AddListener(OnClickSureBtn);

    }

    private void OnClickSureGetBtn()
    {
        GameCtrl.GetInstance().CloseAccelerateTipsUI();

        // The coin text effects run only after the fly animation finishes, while the request below
        // starts at once, so the two complete independently.
        EffectsManager.GetInstance().PlayFlyEggOrCoin(transform.position, false, () => {
            //红包数量 ++
            GameManager.GetInstance().PlayCoinNumTextJumpAnimation(popupReward.rewards,false, () => { });
            EffectsManager.GetInstance().PlayAddCoinTextEffect(popupReward.rewards);
        });

        RequestUtils.AdPacket("ad/packet", popupReward.rewards, (JSONObject res) =>
            {
                Debug.Log("添加成功!");
                // The server's remain_packet replaces the local total instead of being added to
                // it.
                GameManager.GetInstance().GetGameData().data.total_packet = res["remain_packet"].ToInt();
            }, (int errcode, string err) => {
                GameCtrl.GetInstance().OpenToastUI(err);
            });


    }





    void AddEnergySuccess()
    {
        GameCtrl.GetInstance().CloseAccelerateTipsUI();

    }
    public void ResetManualAccelerateTipsType()
    {
        manualAcceletateTipsType = EnumClass.ManualAccelerateTipsType.NoInterface;
    }


    private void OnClickSureBtn()
    {
        GameCtrl.GetInstance().CloseAccelerateTipsUI();
        GameManager.GetInstance().ShowInterAdByShowMainCount();
    }



    private void OnEnable()
    {
        // Registered here and removed in OnDisable, so the popup reacts to the event only while it
        // is enabled.
        EventBus.GetInstance().AddListener("--kwad-flow--", KwadFlow);
    }
    void KwadFlow(object obj) {

        sureBtn.interactable = false;
        sureGetBtn.interactable = false;
        // Each event schedules its own re-enable. Two events one second apart therefore unlock the
        // buttons when the first timer ends, one second after the second event.
        LeanTween.delayedCall(2f, () => {
            sureBtn.interactable = true;
            sureGetBtn.interactable = true;
        });

    }
    private void OnDisable()
    {
        EventBus.GetInstance().RemoveListener("--kwad-flow--", KwadFlow);
    }

    public void InitUI(ReceiveRewards popupReward)
    {
        this.popupReward = popupReward;
        count++;
        if (popupReward != null)
        {
            // Only states 1 and 0 change the panels. Any other state leaves both panels as they
            // were set before.
            if (popupReward.acc_tips_state == 1)  //1:红包
            {
                redOrProObj.SetActive(true);
                tipObj.SetActive(false);
                tipsTypeValueText.text = popupReward.rewards.ToString();


            }
            else if (popupReward.acc_tips_state == 0)
            {
                tipObj.SetActive(true);
                redOrProObj.SetActive(false);


                // In state 0 the second content sprite is used only while entries remain at
                // cur_receive_count. Otherwise the sprite is left unchanged.
                if (GameManager.GetInstance().GetGameData().data.cur_receive_count < GameManager.GetInstance().GetGameData().finger_tap.Count)
                {
                    contentImg.sprite = contentSp [1];
                }
            }
        }
        else
        {
            tipObj.SetActive(true);
            redOrProObj.SetActive(false);
            // count has already been incremented, so the first null call shows contentSp[1], the
            // second contentSp[0], and so on.
            contentImg.sprite = contentSp[count%2];
        }
        // The flow ad request runs on every call, including calls with a null reward.
        MySentManager.GetInstance().ShowFlowAd(0);


    }




}
