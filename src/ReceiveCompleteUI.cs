/*
 * Reward-result dialog. Init parses the two amounts, keeps the callback and the video flag, and
 * sets the labels and row layout. OnEnable locks the confirm button for one second. Depending on
 * the interstitial check, it then either shows an interstitial ad or, one second later, shows a
 * flow ad and raises the dialog. Confirm credits the amounts, runs the callback and closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiveCompleteUI : MonoBehaviour
{
    public Image imgTitle;
    public GameObject objReceiveInfo;
    public Text textReceiveNum;
    public Button sureBtn;
    public GameObject goldBullionObj;
    public Text goldBullionText;
    public Image content;
    public Image fg;

    /// <summary>
    /// price feeds total_packet, the bubble effect and UPDATE_USER_REAL. fakePrice feeds
    /// fake_packet, the coin effect and UPDATE_USER_FAKE.
    /// </summary>
    private int price;
    private int fakePrice;
    public GameObject dlg;
    private bool isWatchVideo = false;
    /// <summary>
    /// Optional callback that runs on confirm just before the dialog closes; null is skipped.
    /// </summary>
    System.Action _aciton;

    private Vector2 normalPos;
    private Vector2 targetPos;

    void Start()
    {
        sureBtn.onClick.AddListener(OnClickSureBtn);
        
        targetPos = new Vector2(0, 373);
        normalPos = new Vector2(0, -100);
    }

    private void OnEnable()
    {
        sureBtn.interactable = false;
        LeanTween.delayedCall(1f, () =>
        {
            sureBtn.interactable = true;
        });

        EventBus.GetInstance().AddListener("--kwad-flow--", KwadFlow);
        // With an interstitial ready and receiveIsShowInter set, the dialog stays where it was,
        // since Init also skips MovePos(true) in that case. Otherwise it shows a flow ad, raises
        // the dialog and preloads the next interstitial.
        if (MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.INTERSTITIAL) && GameManager.GetInstance().receiveIsShowInter)
        {
            GameCtrl.GetInstance().CheckShowInsterAD("receive");
        }
        else
        {
            LeanTween.delayedCall(1f, () =>
            {
                MySentManager.GetInstance().ShowFlowAd(100);
                MovePos(false);
            });

            AdController.GetInstance().interAd.LoadInterAd();
        }
    }

    private void OnDisable()
    {
        EventBus.GetInstance().RemoveListener("--kwad-flow--", KwadFlow);
    }

    private void KwadFlow(object obj)
    {
        sureBtn.interactable = false;
        LeanTween.delayedCall(2f, () =>
        {
            sureBtn.interactable = true;
        });
    }

    /// <summary>
    /// In the non-video path, each non-zero amount is its own server request. The balance is
    /// replaced with the server's remaining value, and the effects and event fire only on success.
    /// An error shows a toast.
    /// </summary>
    void OnClickSureBtn()
    {
        if (!isWatchVideo)
        {
            if(price != 0)
            {
                RequestUtils.AdPacket("ad/packet", price, (JSONObject res) =>
                {
                    Debug.Log("添加红包成功!");

                    GameManager.GetInstance().GetGameData().data.total_packet = res["remain_packet"].ToInt();

                    //播放飞气泡的效果
                    EffectsManager.GetInstance().PlayFlyEggOrCoin(transform.position, false, () =>
                    {
                        GameManager.GetInstance().PlayCoinNumTextJumpAnimation(price, false, () => { });
                        EffectsManager.GetInstance().PlayAddCoinTextEffect(price, false);
                    });

                    EventBus.GetInstance().Emit(EventDef.UPDATE_USER_REAL, GameManager.GetInstance().GetGameData().data.total_packet);

                }, (int errcode, string err) =>
                {
                    GameCtrl.GetInstance().OpenToastUI(err);
                });
            }

            if(fakePrice != 0)
            {
                RequestUtils.AdFPacket("ad/fpacket", fakePrice, (JSONObject res) =>
                {
                    Debug.Log("添加假红包成功!");

                    GameManager.GetInstance().GetGameData().data.fake_packet = res["remain_fake_packet"].ToInt();

                    //播放飞金币的效果
                    EffectsManager.GetInstance().PlayFlyEggOrCoin(transform.position, true, () =>
                    {
                        GameManager.GetInstance().PlayCoinNumTextJumpAnimation(fakePrice, true, () => { });
                        EffectsManager.GetInstance().PlayAddCoinTextEffect(fakePrice, true);
                    });

                    EventBus.GetInstance().Emit(EventDef.UPDATE_USER_FAKE, GameManager.GetInstance().GetGameData().data.fake_packet);

                }, (int errcode, string err) =>
                {
                    GameCtrl.GetInstance().OpenToastUI(err);
                });
            }      
        }
        else
        {
            // In the video path, no request is made. Both amounts are added locally, both effects
            // play and both update events are emitted.
            GameManager.GetInstance().GetGameData().data.total_packet += price;
            GameManager.GetInstance().GetGameData().data.fake_packet += fakePrice;
            //播放飞金币的效果
            EffectsManager.GetInstance().PlayFlyEggOrCoin(transform.position, true, () =>
            {
                GameManager.GetInstance().PlayCoinNumTextJumpAnimation(fakePrice, true, () => { });
                EffectsManager.GetInstance().PlayAddCoinTextEffect(fakePrice, true);
            });

            //播放飞气泡的效果
            EffectsManager.GetInstance().PlayFlyEggOrCoin(transform.position, false, () =>
            {
                GameManager.GetInstance().PlayCoinNumTextJumpAnimation(price, false, () => { });
                EffectsManager.GetInstance().PlayAddCoinTextEffect(price, false);
            });

            EventBus.GetInstance().Emit(EventDef.UPDATE_USER_REAL, GameManager.GetInstance().GetGameData().data.total_packet);
            EventBus.GetInstance().Emit(EventDef.UPDATE_USER_FAKE, GameManager.GetInstance().GetGameData().data.fake_packet);
        }

        if (_aciton != null) _aciton();

        GameCtrl.GetInstance().CloseReceiveUI();

        // After a video reward, an interstitial may follow, gated by the main-screen count.
        if (isWatchVideo)
        {
            GameManager.GetInstance().ShowInterAdByShowMainCount();
        }
    }

    /// <summary>
    /// 初始化数量
    /// </summary>
    public void Init(string priceText,string fake,bool isVideo,System.Action action,bool isSpecial)
    {
        print("初始化Receive");

        isWatchVideo = isVideo;
        // int.Parse throws FormatException if the text is not an integer.
        price = int.Parse(priceText);
        _aciton = action;
        fakePrice = int.Parse(fake);
        // SpecialSet runs before RedAndGoldSetPos, which then overrides goldBullionObj's active
        // state.
        SpecialSet(isSpecial);

        if (!GameManager.GetInstance().receiveIsShowInter)
        {
            MovePos(true);
        }

        RedAndGoldSetPos(price, fakePrice);
    }

    /// <summary>
    /// In special mode, the gold row shows price and the receive row shows fakePrice. Otherwise the
    /// receive row shows price and the gold row is hidden.
    /// </summary>
    private void SpecialSet(bool isSpecial)
    {
        if (isSpecial)
        {
            goldBullionObj.SetActive(true);
            goldBullionText.text = "x " + price;
            textReceiveNum.text = "x " + fakePrice;
        }
        else
        {
            goldBullionObj.SetActive(false);
            textReceiveNum.text = "x " + price;
        }
    }

    /// <summary>
    /// 红金与金子的位置
    /// </summary>
    /// <param name="gold"></param>
    /// <param name="red"></param>
    private void RedAndGoldSetPos(int gold,int red)
    {
        // Called as (price, fakePrice). When both are non-zero, two rows sit at y = -195 and -343.
        // When only one is non-zero, that row is centred at -265. When both are zero, the dialog
        // closes at once.
        if (gold != 0 && red != 0)
        {
            objReceiveInfo.SetActive(true);
            goldBullionObj.SetActive(true);
            objReceiveInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(253, -195);
            goldBullionObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(253, -343);
        }else if (gold == 0 && red != 0)
        {
            objReceiveInfo.SetActive(true);
            goldBullionObj.SetActive(false);
            objReceiveInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(253, -265);
        }
        else if (gold != 0 && red == 0)
        {
            objReceiveInfo.SetActive(false);
            goldBullionObj.SetActive(true);
            goldBullionObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(253, -265);
        }
        else
        {
            GameCtrl.GetInstance().CloseReceiveUI();
        }
    }

    /// <summary>
    /// true sets y = -100 and false sets y = 373.
    /// </summary>
    public void MovePos(bool isOpen)
    {
        if (isOpen)
        {
            dlg.GetComponent<RectTransform>().anchoredPosition = normalPos;
        } else
        {
            dlg.GetComponent<RectTransform>().anchoredPosition = targetPos;
        }
    }
}
