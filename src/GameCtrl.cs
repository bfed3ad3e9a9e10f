/*
 * Holds references to the pages under the scene's Canvas and opens or closes them by toggling
 * their active state, with some pages also receiving data through their own init methods. Init
 * must be called explicitly: it sets the static instance, looks up each page by child name and
 * records most pages in a list that HasOpenSomeUI scans. Interstitial ads are shown after a
 * randomized delay whose placement and callback sit in shared fields, and closing the receive page
 * cancels a pending one. The nested Handlers class keeps a string-keyed callback registry in
 * eventDictionary on the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCtrl : MonoBehaviour
{
    // 画布
    [HideInInspector]
    public GameObject canvas;
    // 主界面
    [HideInInspector]
    public GameObject mainUI;
    // 提现界面
    [HideInInspector]
    public GameObject withdrawUI;
    // 任务界面
    [HideInInspector]
    public GameObject taskUI;
    //how to play页面
    [HideInInspector]
    public GameObject howToPlayUI;
    // 我的钱包
    [HideInInspector]
    public GameObject withdrawalsRecordUI;
    // 恭喜获得
    [HideInInspector]
    public GameObject receiveCompleteUI;
    // 微信登录界面
    [HideInInspector]
    public GameObject wXLoadingUI;
    // 用户协议界面
    [HideInInspector]
    public GameObject userAgreementUI;
    // 隐私政策界面
    [HideInInspector]
    public GameObject privacyPolicyUI;
    //幸运转盘
    [HideInInspector]
    public GameObject luckyTurntableUI;
    //加载界面
    [HideInInspector]
    public GameObject loadingUI;
    //红包界面
    [HideInInspector]
    public GameObject redPacketUI;
    //手动加速提示
    [HideInInspector]
    public GameObject accelerateTipsUI;
    //签到界面
    [HideInInspector]
    public GameObject clockInUI;
    //引导界面
    [HideInInspector]
    public GameObject guideMask;
    //版本更新界面
    [HideInInspector]
    public GameObject versionUpdateUI;
    //实名认证界面
    [HideInInspector]
    public GameObject certificationUI;
    //闯关界面
    [HideInInspector]
    public GameObject passUI;
    //天降横财界面
    [HideInInspector]
    public GameObject windFallUI;
    //Tip界面
    [HideInInspector]
    public GameObject tipUI;
    //天界领元宝界面
    [HideInInspector]
    public GameObject heavenWInYBUI;
    //新闻引导界面
    [HideInInspector]
    public GameObject newsGuideUI;
    //超级红包界面
    [HideInInspector]
    public GameObject superHBUI;

    /// <summary>
    /// Prefab instantiated under the canvas by OpenToastUI; it must carry a ToastUI component.
    /// </summary>
    public GameObject toastUIPrf;
    public static GameCtrl instance;


    /// <summary>
    /// Filled by Init with every looked-up page except mainUI; HasOpenSomeUI reads it.
    /// </summary>
    private List<GameObject> someUIList = new List<GameObject>();//页面集合
    /// <summary>
    /// Backing store for Handlers, one Handlers object per callback key.
    /// </summary>
    public Dictionary<string, Handlers> eventDictionary = new Dictionary<string, Handlers>();
    private float moveTime = 0.3f;//菜单页移动时间
    private float screenWidth = 1080f;//屏幕宽
    /// <summary>
    /// pos and action are written by CheckShowInsterAD and read later by ShowInsterAd, so a second
    /// call before the delay elapses replaces the first call's values for both scheduled runs.
    /// </summary>
    private string pos;//插屏广告位id
    private System.Action action;//插屏广告回调
    private bool isMenuMove = false;//菜单页是否在移动
    /// <summary>
    /// The toast currently on screen, kept so the next toast can replace it.
    /// </summary>
    private GameObject laseToastUI;


    public static GameCtrl GetInstance()
    {
        // Null until Init has run; Handlers' static methods and EffectsManager's canvas-based
        // effects depend on it.
        return instance;
    }
    public void Init()
    {
        // The singleton is set here rather than in Awake, so whoever calls Init decides when
        // GetInstance becomes usable.
        instance = this;
        canvas = GameObject.Find("Canvas").gameObject;

        // Transform.Find returns null for a missing child, so a renamed or missing page makes the
        // .gameObject access throw and stops Init at that lookup.
        mainUI = canvas.transform.Find("MainUI").gameObject;
        // Each page is added to someUIList right after lookup; mainUI is left out so HasOpenSomeUI
        // ignores it.
        guideMask = canvas.transform.Find("GuideMask").gameObject; someUIList.Add(guideMask);
        withdrawUI = canvas.transform.Find("WithdrawUI").gameObject; someUIList.Add(withdrawUI);
        loadingUI = canvas.transform.Find("LoadingUI").gameObject; someUIList.Add(loadingUI);
        luckyTurntableUI = canvas.transform.Find("TurntableUI").gameObject; someUIList.Add(luckyTurntableUI);
        certificationUI = canvas.transform.Find("CertificationUI").gameObject; someUIList.Add(certificationUI);
        wXLoadingUI = canvas.transform.Find("WXLoadingUI").gameObject; someUIList.Add(wXLoadingUI);
        heavenWInYBUI = canvas.transform.Find("HeavenWInYBUI").gameObject; someUIList.Add(heavenWInYBUI);
        redPacketUI = canvas.transform.Find("RedPacketUI").gameObject; someUIList.Add(redPacketUI);
        versionUpdateUI = canvas.transform.Find("UpdateVersionUI").gameObject; someUIList.Add(versionUpdateUI);
        receiveCompleteUI = canvas.transform.Find("ReceiveCompleteUI").gameObject; someUIList.Add(receiveCompleteUI);
        passUI = canvas.transform.Find("PassUI").gameObject; someUIList.Add(passUI);
        accelerateTipsUI = canvas.transform.Find("AccelerateTipsUI").gameObject; someUIList.Add(accelerateTipsUI);
        privacyPolicyUI = canvas.transform.Find("PrivacyPolicyUI").gameObject; someUIList.Add(privacyPolicyUI);
        userAgreementUI = canvas.transform.Find("UserAgreementUI").gameObject; someUIList.Add(userAgreementUI);
        withdrawalsRecordUI = canvas.transform.Find("WithdrawalsRecordUI").gameObject; someUIList.Add(withdrawalsRecordUI);
        windFallUI = canvas.transform.Find("WindFallUI").gameObject; someUIList.Add(windFallUI);
        tipUI = canvas.transform.Find("TipUI").gameObject; someUIList.Add(tipUI);
        newsGuideUI = canvas.transform.Find("NewsGuideUI").gameObject; someUIList.Add(newsGuideUI);
        superHBUI = canvas.transform.Find("SuperHBUI").gameObject; someUIList.Add(superHBUI);
    }


    /// <summary>
    /// 判断展示插屏广告
    /// </summary>
    public void CheckShowInterAd()
    {
        // Uses LeanTween's 0.6 s delay rather than Invoke, so HideInsterAd cannot cancel it, and
        // no placement or callback is passed.
        LeanTween.delayedCall(0.6f, () =>
        {
            MySentManager.GetInstance().ShowInsterAd();
        });
    }
    /// <summary>
    /// 判断展示插屏广告
    /// </summary>
    public void CheckShowInsterAD(string pos = null, System.Action action = null)
    {
        Debug.Log("passUI CheckShowInsterAD" + pos);
        this.pos = pos; this.action = action;
        // The method is scheduled by its name string with a random delay of 0.2 to 0.5 s; renaming
        // ShowInsterAd would leave this call and HideInsterAd's checks pointing at nothing.
        Invoke("ShowInsterAd", UnityEngine.Random.Range(0.2f, 0.5f));
    }
    /// <summary>
    /// 展示插屏广告
    /// </summary>
    public void ShowInsterAd()
    {
        Debug.Log("passUI ShowInsterAd" + pos);
        // A null or empty placement takes the plain overload, so any stored action is not run on
        // this path.
        if (string.IsNullOrEmpty(pos))
        {
            MySentManager.GetInstance().ShowInsterAd();
        }
        else
        {
            MySentManager.GetInstance().ShowInsterAd(pos, () =>
            {
                // After the ad callback, the stored action runs first, then each of the receive,
                // pass and windfall pages that is still active gets a flow ad of 100; the pass
                // page also has MovePos(false) called.
                if (action != null)
                {
                    action();
                }
                if (receiveCompleteUI.activeSelf)
                {
                    Debug.Log("receiveCompleteUI  OnEnable  ShowFlowAd");
                    MySentManager.GetInstance().ShowFlowAd(100);
                }
                if (passUI.activeSelf)
                {
                    Debug.Log("passUI passUI");
                    MySentManager.GetInstance().ShowFlowAd(100);
                    passUI.GetComponent<PassUI>().MovePos(false);
                }
                if (windFallUI.activeSelf)
                {
                    MySentManager.GetInstance().ShowFlowAd(100);
                }
            });
        }
    }
    /// <summary>
    /// 隐藏插屏广告
    /// </summary>
    public void HideInsterAd()
    {
        // Only delays queued by CheckShowInsterAD are cancelled; an ad already shown or one queued
        // by CheckShowInterAd is not affected.
        if (IsInvoking("ShowInsterAd"))
        {
            CancelInvoke("ShowInsterAd");
        }
    }
    /// <summary>
    /// 检查是否添加插屏广告
    /// </summary>
    public static void CheckAddListenerInsterAD(JSONObject data, string pos)
    {
        // Three outcomes: field present and true registers a PLAY_INSTER_AD listener that shows
        // the ad for pos; present and false does nothing; absent only logs.
        if (data.HasField("show_instl"))
        {
            if (data["show_instl"].b)
            {
                EventBus.GetInstance().AddListener(EventDef.PLAY_INSTER_AD, (object res) =>
                {
                    MySentManager.GetInstance().ShowInsterAd(pos);
                });
            }
        }
        else
        {
            Debug.Log("---------------CheckAddListenerInsterAD---no show_instl ");
        }
    }

    /// <summary>
    /// 是否打开 过页面
    /// </summary>
    public bool HasOpenSomeUI()
    {
        // Returns at the first active page; before Init the list is empty and the result is false.
        foreach (var item in someUIList)
        {
            if (item.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 打开主UI
    /// </summary>
    public void OpenMainUI()
    {
        mainUI.SetActive(true);
    }
    /// <summary>
    /// 关闭主UI
    /// </summary>
    public void CloseMainUI()
    {
        mainUI.SetActive(false);
    }
    /// <summary>
    /// 开始展示菜单页的移动
    /// </summary>
    private void StartShowMenuMove()
    {
        isMenuMove = true;
    }
    /// <summary>
    /// 停止展示菜单页的移动
    /// </summary>
    private void StopShowMenuMove()
    {
        isMenuMove = false;
    }
    /// <summary>
    /// 打开实名认证界面
    /// </summary>
    public void OpenCerificationUI()
    {
        certificationUI.SetActive(true);
    }
    /// <summary>
    /// 关闭实名认证界面
    /// </summary>
    public void CloseCerificationUI()
    {
        certificationUI.SetActive(false);
    }
    /// <summary>
    /// 打开手动加速提示界面
    /// </summary>
    public void OpenAccelerateTipsUI(ReceiveRewards info)
    {
        if (info != null)
        {
            // State 4 shows an interstitial instead of the page and state 0 shows nothing; both
            // return before InitUI. Any other state, or a null info, opens the page and passes
            // info on, null included.
            if (info.acc_tips_state == 4)
            {
                // show inter
                MySentManager.GetInstance().ShowInsterAd();
                return;
            }
            else if (info.acc_tips_state == 0)
            {
                // nothing
                return;
            }
            accelerateTipsUI.gameObject.SetActive(true);
        }
        else
        {
            accelerateTipsUI.gameObject.SetActive(true);
        }
        accelerateTipsUI.GetComponent<AccelerateTipsUI>().InitUI(info);
    }
    /// <summary>
    /// 关闭手动加速提示界面
    /// </summary>
    public void CloseAccelerateTipsUI()
    {
        accelerateTipsUI.gameObject.SetActive(false);
        // Closing also hides any flow ad shown alongside the tips page.
        MySentManager.GetInstance().HideFlowAd();
    }
    /// <summary>
    /// 打开版本更新界面
    /// </summary>
    public void OpenVersionUpdateUI()
    {
        versionUpdateUI.SetActive(true);
    }
    /// <summary>
    /// 关闭版本更新界面
    /// </summary>
    public void CloseVersionUpdateUI()
    {
        versionUpdateUI.SetActive(false);
    }
    /// <summary>
    /// 打开签到界面
    /// </summary>
    public void OpenClockInUI()
    {
        clockInUI.SetActive(true);
    }
    /// <summary>
    /// 关闭签到界面
    /// </summary>
    public void CloseClockInUI()
    {
        clockInUI.SetActive(false);
    }
    /// <summary>
    /// index 0插屏广告   1激励广告  打开红包界面
    /// </summary>
    public void OpenRedPacketUI(int index, System.Action action = null)
    {
        redPacketUI.SetActive(true);
        redPacketUI.GetComponent<RedPacketUI>().InitData(index, action);
    }
    /// <summary>
    /// 关闭红包界面
    /// </summary>
    public void CloseRedPacketUI()
    {
        redPacketUI.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开天降横财界面
    /// </summary>
    public void OpenWindFullUI()
    {
        windFallUI.gameObject.SetActive(true);
        // Open clears and close sets GameManager's receiveIsShowInter, so the flag stays false for
        // as long as the windfall page is shown through these two methods.
        GameManager.GetInstance().receiveIsShowInter = false;
    }
    /// <summary>
    /// 关闭天降横财界面
    /// </summary>
    public void CloseWindFullUI()
    {
        windFallUI.gameObject.SetActive(false);
        GameManager.GetInstance().receiveIsShowInter = true;
    }
    /// <summary>
    /// 打开加载界面
    /// </summary>
    public void OpenLoadingUI()
    {
        loadingUI.SetActive(true);
    }
    /// <summary>
    /// 关闭加载界面
    /// </summary>
    public void CloseLoadingUI()
    {
        loadingUI.SetActive(false);
        // The reward-video red packet opens only when the login reward is not yet taken, the user
        // is not new, isApprove is false and a reward video is ready; failing any check just
        // leaves the loading page closed.
        if (GameManager.GetInstance().GetGameData().data.is_get_login_reward == false)
        {
            if (Constant.IsNewUser() == false)
            {
                if (GameManager.GetInstance().isApprove == false)
                {
                    if (MySentManager.GetInstance().isReadyToShow(EnumClass.AdType.REWARD_VIDEO))
                    {
                        OpenRedPacketUI(1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取加载界面进度
    /// </summary>
    public float GetLoadingProgress()
    {
        // Reads the size of the first Scrollbar under the loading page, which Unity keeps between
        // 0 and 1.
        return loadingUI.transform.GetComponentInChildren<Scrollbar>().size;
    }
    /// <summary>
    /// 设置加载界面进度
    /// </summary>
    public void SetLoadingProgress(float p)
    {
        loadingUI.transform.GetComponentInChildren<Scrollbar>().size = p;
    }
    /// <summary>
    /// 设置加载界面版本信息
    /// </summary>
    public void GetLoadingVersionText()
    {
        // Despite its name, this writes the text: version_name is parsed from the request base
        // JSON and joined with the update time, so "a" and "b" give "version a-b".
        loadingUI.transform.Find("versionText").GetComponent<UnityEngine.UI.Text>().text = string.Format("version {0}-{1}", new JSONObject(MySentManager.GetInstance().GetReqBaseBean())["version_name"].str, MySentManager.GetInstance().GetUpdateTime());
    }
    /// <summary>
    /// 打开幸运转盘
    /// </summary>
    public void OpenLuckyTurntableUI()
    {
        luckyTurntableUI.SetActive(true);
    }
    /// <summary>
    /// 关闭幸运转盘
    /// </summary>
    public void CloseLuckyTurntableUI()
    {
        luckyTurntableUI.SetActive(false);
    }
    /// <summary>
    /// 打开通关界面
    /// </summary>
    public void OpenPassUI(int index)
    {
        passUI.SetActive(true);
        passUI.GetComponent<PassUI>().Init(index);
    }
    /// <summary>
    /// 消失通关界面
    /// </summary>
    public void ClosePassUI()
    {
        passUI.SetActive(false);
        MySentManager.GetInstance().HideFlowAd();
    }
    /// <summary>
    /// 打开吐司界面
    /// </summary>
    public void OpenToastUI(string msg, string title = "")
    {
        if (laseToastUI != null)
        {
            // DestroyImmediate removes the old toast in the same frame, so at most one toast from
            // this method is alive; once a toast is destroyed elsewhere, Unity's null check makes
            // laseToastUI compare equal to null and this step is skipped.
            DestroyImmediate(laseToastUI);
        }
        laseToastUI = Instantiate(toastUIPrf, canvas.transform);
        laseToastUI.GetComponent<ToastUI>().Init(msg, title);
    }
    /// <summary>
    /// 关闭吐司界面
    /// </summary>
    public void CloseToastUI(GameObject toast)
    {
        // Destroys whatever object is passed; laseToastUI is left as is and reads as null
        // afterwards if it was that toast.
        Destroy(toast);
    }
    /// <summary>
    /// 打开领取奖励界面
    /// </summary>
    public void OpenReceiveUI(string priceText, string fake, bool isWatchVideo = false, System.Action action = null, bool isSpecial = true)
    {
        // Opened before Init, so Init can close it again when both amounts are zero.
        receiveCompleteUI.SetActive(true);
        receiveCompleteUI.GetComponent<ReceiveCompleteUI>().Init(priceText, fake, isWatchVideo, action, isSpecial);
        Debug.Log("receiveCompleteUI" + true);
    }
    /// <summary>
    /// 关闭领取奖励界面
    /// </summary>
    public void CloseReceiveUI()
    {
        receiveCompleteUI.SetActive(false);
        MySentManager.GetInstance().HideFlowAd();
        // Also cancels a still-pending interstitial from CheckShowInsterAD, so one requested just
        // before closing is not shown over the next screen.
        HideInsterAd();
    }
    /// <summary>
    /// 打开用户协议界面
    /// </summary>
    public void OpenUserAgreementUI()
    {
        userAgreementUI.SetActive(true);
    }
    /// <summary>
    /// 关闭用户协议界面
    /// </summary>
    public void CloseUserAgreementUI()
    {
        userAgreementUI.SetActive(false);
    }
    /// <summary>
    /// 打开隐私政策界面
    /// </summary>
    public void OpenPrivacyPolicyUI()
    {
        privacyPolicyUI.SetActive(true);
    }
    /// <summary>
    /// 关闭隐私政策界面
    /// </summary>
    public void ClosePrivacyPolicyUI()
    {
        privacyPolicyUI.SetActive(false);
    }
    /// <summary>
    /// 打开微信登陆界面
    /// </summary>
    public void OpenWXLoadingUI()
    {
        wXLoadingUI.SetActive(true);
    }
    /// <summary>
    /// 关闭微信登陆界面
    /// </summary>
    public void CloseWXLoadingUI()
    {
        wXLoadingUI.SetActive(false);
    }
    /// <summary>
    /// 打开how to play界面
    /// </summary>
    public void OpenHowToPlayUI()
    {
        howToPlayUI.SetActive(true);
    }
    /// <summary>
    /// 关闭how to play界面
    /// </summary>
    public void CloseHowToPlayUI()
    {
        howToPlayUI.SetActive(false);
    }
    /// <summary>
    /// 打开提现界面
    /// </summary>
    public void OpenWithdrawUI()
    {
        withdrawUI.SetActive(true);
    }
    /// <summary>
    /// 关闭提现界面
    /// </summary>
    public void CloseWithdrawUI()
    {
        withdrawUI.SetActive(false);
    }
    /// <summary>
    /// 打开提现记录界面
    /// </summary>
    public void OpenWithdrawalsRecordUI()
    {
        withdrawalsRecordUI.SetActive(true);
    }
    /// <summary>
    /// 关闭提现记录界面
    /// </summary>
    public void CloseWithdrawalsRecordUI()
    {
        withdrawalsRecordUI.SetActive(false);
    }

    public void OpenTipUI(int code, string msg)
    {
        tipUI.SetActive(true);
        tipUI.GetComponent<TipUI>().InitUI(code, msg);
    }
    public void CloseTipUI()
    {
        tipUI.SetActive(false);
    }

    public void OpenHeavenWinYBUI(string msg)
    {
        heavenWInYBUI.SetActive(true);
        heavenWInYBUI.GetComponent<HeavenWinYBUI>().InitUI(msg);
    }
    public void CloseHeavenWinYBUI()
    {
        heavenWInYBUI.SetActive(false);
    }
    public void OpenNewsGuideUI()
    {
        newsGuideUI.SetActive(true);
    }
    public void CloseNewsGuideUI()
    {
        newsGuideUI.SetActive(false);
    }

    public void OpenSuperHBUI()
    {
        superHBUI.SetActive(true);
    }
    public void CloseSuperHBUI()
    {
        superHBUI.SetActive(false);
    }

    /// <summary>
    /// One registered callback pair plus optional request data; the static members operate on
    /// GameCtrl's eventDictionary, so they need Init to have run.
    /// </summary>
    public class Handlers
    {
        private string key;
        public JSONObject data;
        public string type;
        public Action<string> successCallback;
        public Action<string> failCallback;

        /// <summary>
        /// Only the success callback runs; a null callback is skipped.
        /// </summary>
        public void Invoke(string data)
        {
            successCallback?.Invoke(data);
        }
        /// <summary>
        /// Mirror of Invoke for the failure callback.
        /// </summary>
        public void ErrorInvoke(string error)
        {
            failCallback?.Invoke(error);
        }

        public static bool InvokeKeyAndRemove(string key, string data = null)
        {
            // One-shot dispatch: the handler runs and is then removed, so a second call with the
            // same key returns false. A callback that registers the same key again is ignored,
            // because the old entry still exists at that moment, and the key ends up absent.
            if (GetInstance().eventDictionary.TryGetValue(key, out Handlers handler))
            {
                handler.Invoke(data);
                GetInstance().eventDictionary.Remove(key);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void InvokeKey(string key, string data = null)
        {
            // Unlike InvokeKeyAndRemove, the entry stays, so the callback can fire again; a
            // missing key does nothing.
            if (GetInstance().eventDictionary.TryGetValue(key, out Handlers handler))
            {
                handler.Invoke(data);
            }
        }
        public static void RemoveListener(string key)
        {
            // Removing an absent key does nothing.
            GetInstance().eventDictionary.Remove(key);
        }

        public static void AddStaticListener(string tempKey, Action<string> successCb, Action<string> failCb = null, JSONObject data = null)
        {
            // First registration wins: if the key exists, the new callbacks and data are dropped
            // without notice.
            if (GetInstance().eventDictionary.TryGetValue(tempKey, out Handlers handler))
            {
                return;
            }

            handler = new Handlers();
            if (data != null)
            {
                handler.data = data;
                // type is copied only when data carries that field; otherwise it stays null.
                if (data.HasField("type"))
                {
                    handler.type = data["type"].str;
                }
            }
            handler.key = tempKey; handler.successCallback = successCb; handler.failCallback = failCb;
            GetInstance().eventDictionary.Add(tempKey, handler);
        }
    }

}
