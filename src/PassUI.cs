/*
 * Level-end popup with three panels that Init chooses between: index 1 shows the pass panel, 2 the
 * energy panel and 3 the out-of-energy panel. Init also fills in the withdrawal-progress text and
 * parks the panels low at normalPos. OnEnable locks the buttons, and one second later it shows a
 * flow ad and MovePos(false) raises the panels and unlocks them. Each energy change is written to
 * GameManager, saved under "cur_energy", announced with "--refresh-energy--" and sent to
 * "game/patchData". A "--kwad-flow--" event locks the buttons again for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassUI : MonoBehaviour
{
    public GameObject passPanel; 
    public GameObject energyPanel; 
    public GameObject notEnergyPanel;

    public Text contentText;
    public Text contentText1;
    public Text energyAddText;
    public Text energyAddText1;
    public Button nextLvBtn;
    public Button receiveBtn;
    public Button getNowBtn;
    public Button closeBtn;

    private int price;
    private Vector2 normalPos;
    private Vector2 targetPos;

    void Start()
    {
        nextLvBtn.onClick.AddListener(OnClickNextLvBtn);
        receiveBtn.onClick.AddListener(OnClickRecieveBtn);
        getNowBtn.onClick.AddListener(OnClickGetNowBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);

        // Panels rest at y = -100 after Init and move up to y = 373 when MovePos(false) runs.
        targetPos = new Vector2(0, 373);
        normalPos = new Vector2(0, -100);
    }

    private void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().ClosePassUI();
        GameManager.GetInstance().ShowInterAdByShowMainCount();
    }

    /// <summary>
    /// While isApprove is set, this only shows a toast. Otherwise it plays a rewarded video tagged
    /// "addenergy". On success it reopens this popup with index 2, and the failure callback is
    /// null.
    /// </summary>
    private void OnClickGetNowBtn()
    {
        if (GameManager.GetInstance().isApprove)
        {
            GameCtrl.GetInstance().OpenToastUI("系统未开启");
            return;
        }

        JSONObject json = new JSONObject();
        json.AddField("pos", "addenergy");

        MySentManager.GetInstance().ADVideo(json, (JSONObject res) =>
        {
            GameCtrl.GetInstance().ClosePassUI();
            GameCtrl.GetInstance().OpenPassUI(2);
        }, null);
    }

    /// <summary>
    /// Adds config.energy_add and clamps the result at energy_limit. For example, energy 4 plus 3
    /// with a limit of 5 gives 5. It then saves the value, broadcasts it and patches it to the
    /// server.
    /// </summary>
    private void OnClickRecieveBtn()
    {
        GameManager.GetInstance().energy += GameManager.GetInstance().GetGameData().config.energy_add;

        if (GameManager.GetInstance().energy > GameManager.GetInstance().GetGameData().config.energy_limit)
        {
            GameManager.GetInstance().energy = GameManager.GetInstance().GetGameData().config.energy_limit;
        }

        SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
        EventBus.GetInstance().Emit("--refresh-energy--");

        JSONObject json = new JSONObject();
        json.AddField("energy", GameManager.GetInstance().energy);

        RequestUtils.GamePatch("game/patchData", json);

        GameCtrl.GetInstance().ClosePassUI();
    }

    /// <summary>
    /// Resets the score first. With zero energy it swaps to the index 3 panel instead of starting a
    /// level. Otherwise it spends one energy, saves and broadcasts it, closes the popup and emits
    /// START_GAME with the current lv.
    /// </summary>
    private void OnClickNextLvBtn()
    {
        GameManager.GetInstance().score = 0;
        if (GameManager.GetInstance().energy == 0)
        {
            EventBus.GetInstance().Emit("--show-contentobj--");
            GameCtrl.GetInstance().ClosePassUI();
            GameCtrl.GetInstance().OpenPassUI(3);
            return;
        }

        GameManager.GetInstance().energy--;

        SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
        EventBus.GetInstance().Emit("--refresh-energy--");

        GameCtrl.GetInstance().ClosePassUI();

        EventBus.GetInstance().Emit(EventDef.START_GAME, GameManager.GetInstance().lv);

        JSONObject json = new JSONObject();
        json.AddField("energy",GameManager.GetInstance().energy);

        RequestUtils.GamePatch("game/patchData", json);


        // On every even lv a red packet dialog with index 5 follows the level start. RedPacketUI
        // maps index 5 to the "pass" video position.
        if (GameManager.GetInstance().lv % 2 == 0)
        {
            GameCtrl.GetInstance().OpenRedPacketUI(5);
        }
    }

    private void OnEnable()
    {
        Debug.Log("PassUI OnEnable");
        // The listener exists only while the popup is enabled, because OnDisable removes it.
        EventBus.GetInstance().AddListener("--kwad-flow--", KwadFlow);
        nextLvBtn.interactable = false;
        receiveBtn.interactable = false;
        getNowBtn.interactable = false;
        LeanTween.delayedCall(1f, () =>
        {
            Debug.Log("PassUI MovePos");
            MySentManager.GetInstance().ShowFlowAd(100);
            MovePos(false);
        });
    }

    private void OnDisable()
    {
        EventBus.GetInstance().RemoveListener("--kwad-flow--", KwadFlow);
    }

    /// <summary>
    /// Locks all three buttons for two seconds and then re-enables them.
    /// </summary>
    private void KwadFlow(object obj)
    {
        nextLvBtn.interactable = false;
        receiveBtn.interactable = false;
        getNowBtn.interactable = false;
        LeanTween.delayedCall(2f, () =>
        {
            nextLvBtn.interactable = true;
            receiveBtn.interactable = true;
            getNowBtn.interactable = true;
        });
    }

    public void Init(int index)
    {
        // In approve mode only the out-of-energy panel is shown and both progress texts are
        // hidden. The early return also skips MovePos(true).
        if (GameManager.GetInstance().isApprove)
        {
            passPanel.SetActive(false);
            energyPanel.SetActive(false);
            notEnergyPanel.SetActive(true);

            contentText.gameObject.SetActive(false);
            contentText1.gameObject.SetActive(false);
            return;
        }

        // A target level of 0 selects the amount-only message.
        int passLv = CashDataManager.GetInstance().GetTargetLv();

        if (passLv != 0)
        {
            // If the pass level for the next withdrawal id (withDraw + 1) is below lv, the text
            // shows the amount for the current withDraw id. Otherwise it shows the levels left as
            // passLv - lv + 1; for example, passLv 10 and lv 8 gives 3.
            if(CashDataManager.GetInstance().GetPassLVByCashId(GameManager.GetInstance().GetGameData().data.withDraw + 1) < GameManager.GetInstance().lv)
            {
                contentText.text = string.Format("已达提现条件,可提现{0}元", CashDataManager.GetInstance().GetItemAmountById(GameManager.GetInstance().GetGameData().data.withDraw));
                contentText1.text = string.Format("已达提现条件,可提现{0}元", CashDataManager.GetInstance().GetItemAmountById(GameManager.GetInstance().GetGameData().data.withDraw));
            }
            else
            {
                contentText.text = string.Format("再过<color=red>{0}关</color>即可提现<color=red>{1}元</color>", passLv - GameManager.GetInstance().lv + 1, CashDataManager.GetInstance().GetMoneyAmount());
                contentText1.text = string.Format("再过<color=red>{0}关</color>即可提现<color=red>{1}元</color>", passLv - GameManager.GetInstance().lv + 1, CashDataManager.GetInstance().GetMoneyAmount());
            }
        }
        else
        {
            contentText.text = string.Format("只要达到金额即可提现<color=red>{0}元</color>", CashDataManager.GetInstance().GetMoneyAmount());
            contentText1.text = string.Format("只要达到金额即可提现<color=red>{0}元</color>", CashDataManager.GetInstance().GetMoneyAmount());
        }

        energyAddText.text = string.Format("+{0}", GameManager.GetInstance().GetGameData().config.energy_add);
        energyAddText1.text = string.Format("+{0}", GameManager.GetInstance().GetGameData().config.energy_add);
        // An index outside 1 to 3 leaves the panels' visibility as it was.
        if (index == 1)
        {
            passPanel.SetActive(true);
            energyPanel.SetActive(false);
            notEnergyPanel.SetActive(false);
        } else if (index == 2)
        {
            passPanel.SetActive(false);
            energyPanel.SetActive(true);
            notEnergyPanel.SetActive(false);
        }
        else if (index == 3)
        {
            passPanel.SetActive(false);
            energyPanel.SetActive(false);
            notEnergyPanel.SetActive(true);
        }

        MovePos(true);
    }

    /// <summary>
    /// true puts all three panels at normalPos and leaves the buttons alone. false unlocks the
    /// buttons and lifts the panels to targetPos.
    /// </summary>
    public void MovePos(bool isOpen)
    {
        if (isOpen)
        {
            passPanel.GetComponent<RectTransform>().anchoredPosition = normalPos;
            energyPanel.GetComponent<RectTransform>().anchoredPosition = normalPos;
            notEnergyPanel.GetComponent<RectTransform>().anchoredPosition = normalPos;
        }
        else
        {
            nextLvBtn.interactable = true;
            receiveBtn.interactable = true;
            getNowBtn.interactable = true;
            passPanel.GetComponent<RectTransform>().anchoredPosition = targetPos;
            energyPanel.GetComponent<RectTransform>().anchoredPosition = targetPos;
            notEnergyPanel.GetComponent<RectTransform>().anchoredPosition = targetPos;
        }
    }
}
