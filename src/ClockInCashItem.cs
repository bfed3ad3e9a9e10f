/*
 * One selectable check-in cash option in a list. Init stores the option and the click handler,
 * sets the title from clockIndays and the money label, then shows the disabled or the normal look.
 * MaybeSelect and UnSelect switch between the selected and normal looks. Clicks forward the stored
 * option to the handler. Disabling clears both, so Init must run again after re-enabling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClockInCashItem : MonoBehaviour, ICashItem
{
    public Image imgBgDisabled;
    public Image imgBgSelected;
    public Image imgBgNormal;
    public Text textMoney;
    public Text textTitle;
    public Button btnCash;
    public Color colorDisabledMoney;
    public Color colorSelectedMoney;
    public Color colorNormalMoney;
    private CashItemInfo _cashItemInfo;
    private IOnClickCashItem _clickHandler;

    public void Init(CashItemInfo info, IOnClickCashItem clickHandler)
    {
        _cashItemInfo = info;
        _clickHandler = clickHandler;
        textTitle.text = "连续打卡"+info.clockIndays+"天";
        textMoney.text = Constant.ToFixedFloor(info.money, 2) + "元";
        if (info.disabled) ToDisbale();
        else ToNormal();
    }

    public CashItemInfo GetData()
    {
        return _cashItemInfo;
    }

    public void MaybeSelect(int id)
    {
        // Before Init or after OnDisable the item holds no data and the call does nothing.
        // disabled is not checked here, so a non-matching item always ends in the normal look.
        if (_cashItemInfo == null) return;
        if (_cashItemInfo.id == id) ToSelected();
        else ToNormal();
    }
    public void UnSelect()
    {
        ToNormal();
    }

    private void OnEnable()
    {
        btnCash.onClick.AddListener(delegate () {
            if (_clickHandler != null) _clickHandler.OnClickClockInCashItem(_cashItemInfo);
        });
    }

    private void OnDisable()
    {
        btnCash.onClick.RemoveAllListeners();
        _cashItemInfo = null;
        _clickHandler = null;
    }

    /// <summary>
    /// Each state shows exactly one of the three backgrounds and sets its own money colour.
    /// </summary>
    private void ToSelected()
    {
        textMoney.color = colorSelectedMoney;
        imgBgDisabled.gameObject.SetActive(false);
        imgBgSelected.gameObject.SetActive(true);
        imgBgNormal.gameObject.SetActive(false);
    }
    private void ToNormal()
    {
        textMoney.color = colorNormalMoney;
        imgBgDisabled.gameObject.SetActive(false);
        imgBgSelected.gameObject.SetActive(false);
        imgBgNormal.gameObject.SetActive(true);
    }
    private void ToDisbale()
    {
        textMoney.color = colorDisabledMoney;
        imgBgDisabled.gameObject.SetActive(true);
        imgBgSelected.gameObject.SetActive(false);
        imgBgNormal.gameObject.SetActive(false);
    }
}
