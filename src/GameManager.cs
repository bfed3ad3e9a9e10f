using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GameManager : MonoBehaviour
{
    public int MAX_ROW;
    public int MAX_COL;

    public Transform starGrid;
    public Transform bg;

    public Star[,] StarList;
    public GameObject redStarPrefab;
    public GameObject blueStarPrefab;
    public GameObject yellowStarPrefab;
    public GameObject purpleStarPrefab;
    public GameObject greenStarPrefab;
    public GameObject starBg;
    public GameObject userExp;

    private static GameManager instance;

    private MySentManager SentManager;

    [HideInInspector]
    public bool isApprove;                  // 是否是审核版本

    [HideInInspector]
    public int score;                       // 分数

    [HideInInspector]
    public int lv;                          // 关卡

    [HideInInspector]
    public int energy;

    [HideInInspector]
    public int main_show_count;

    [HideInInspector]
    public bool receiveIsShowInter;

    [HideInInspector]
    public bool is_pass_video_limit;

    [HideInInspector]
    public string token;

    [HideInInspector]
    public bool is_hava_yuanbao;

    public Button flowCloseBtn;             // 关闭插屏广告按钮
    private GameData gameData;

    public GameObject hand;     //手

    public Text redMoneyText;
    public Text goldMoneyText;

    [HideInInspector]
    public bool isClickVideo;

    [HideInInspector]
    public int downTime;

    private int windFallTimeInterval;       // 看广告提现或者视频提现的时间间隔

    private void Awake()
    {

        instance = this;
        StarList = new Star[MAX_ROW, MAX_COL];
        isApprove = false;
        receiveIsShowInter = true;
        is_hava_yuanbao = true;
        gameData = new GameData();
        CashDataManager.GetInstance();

        AdController.GetInstance();
        SentManager = GameObject.Find("MySentManager").GetComponent<MySentManager>();
        SentManager.Init();

       
        InformationManager.LoadInformation();
        transform.GetComponent<GameCtrl>().Init();          // 初始化 UI 管理脚本
        if (isApprove) {
            energy = SharedPreUtils.GetInstance().getInt("cur_energy", 10);
        }
        
        if (SentManager.IsDebug())
        {
            Debug.unityLogger.logEnabled = true;
        }
        else
        {
            Debug.unityLogger.logEnabled = false;
        }

        MySentManager.GetInstance().RequestBlackBox();

        if (SharedPreUtils.GetInstance().getstring("cur_player_info") == "0")
        {
            RequestUtils.UserRegister(
                 "user/register",
                 RegisterSuccess,
                 (code, error) =>
                 {
                     GameCtrl.GetInstance().OpenToastUI(error);
                 });
        }
        else
        {
            GameCtrl.GetInstance().OpenWXLoadingUI();
        }

        LeanTween.value(GameCtrl.GetInstance().loadingUI, 0f, 1f, 5.0f).setOnStart(() => {
            GameCtrl.GetInstance().GetLoadingVersionText();

            #if UNITY_ANDROID
            AndroidJavaClass bridge = new AndroidJavaClass("com.talnetor.game.Unity.UnityBridge");
            riskCallback riskCb = new riskCallback(userExp, () => { });
            bridge.CallStatic("IsRiskUser", riskCb);

            #endif

        }).setOnUpdate((float val) =>
        {
            GameCtrl.GetInstance().SetLoadingProgress(val);
        });

        AddBtnListener();
        AddEventListener();

        CreateStarBG();
    }

    private void AddEventListener()
    {
        EventBus.GetInstance().AddListener(EventDef.WX_LOGIN_SUCCESS, (p) => {
            Debug.Log("WX_LOGIN_SUCCESS");
            if (GameCtrl.GetInstance().wXLoadingUI.gameObject.activeSelf)
            {
                GameCtrl.GetInstance().CloseWXLoadingUI();
            }
            RequestUtils.UserWxBind("user/wxbind", (p as JSONObject)["code"].str, WxBindSuccess, (code, error) =>
            {
                GameCtrl.GetInstance().OpenToastUI(error);
            });
        });

        EventBus.GetInstance().AddListener("--kwad-flow--", KwadFlow);
        EventBus.GetInstance().AddListener("--user-exp--", UserExp);
    }

    private void UserExp(System.Object obj) {
        userExp.SetActive(true);
        Time.timeScale = 0;
    }

    private  void KwadFlow(System.Object obj)
    {
        flowCloseBtn.gameObject.SetActive(false);
        LeanTween.delayedCall(2, () =>
        {
            flowCloseBtn.gameObject.SetActive(true);
        });
    }

    private void RegisterSuccess(JSONObject obj)
    {
        token = obj["token"].ToString().Replace("\"", "");
        GameCtrl.GetInstance().OpenWXLoadingUI();
    }

    public void WxBindSuccess(JSONObject obj)
    {
        Debug.Log("WxBindSuccess");
        if (SharedPreUtils.GetInstance().getstring("cur_player_info") != "0")
        {
            gameData.playerInfo = JsonUtility.FromJson<GameData.PlayerInfo>(new JSONObject(SharedPreUtils.GetInstance().getstring("cur_player_info")).ToString());
            
            Debug.Log("WxBindSuccess  getstring" + SharedPreUtils.GetInstance().getstring("cur_player_info"));
        }
        else if (obj != null)
        {
            Debug.Log("WxBindSuccess  putstring" + obj);
            SharedPreUtils.GetInstance().putstring("cur_player_info", obj.ToString());
            gameData.playerInfo = JsonUtility.FromJson<GameData.PlayerInfo>(obj.ToString());
        }
        EventBus.GetInstance().Emit("--refresh-head-icon--");
        token = gameData.playerInfo.token;
        RequestUtils.UserLogin(
            "user/login",
            LoginSuccess,
            (code, error) =>
            {
                GameCtrl.GetInstance().OpenToastUI(error);
            });
        MySentManager.GetInstance().SNCCSetUserId(token);
       
    }

    private void LoginSuccess(JSONObject obj)
    {
        if (obj.HasField("group") && !Constant.IsNullStr(obj["group"].str))
        {
            gameData.playerInfo.group = obj["group"].str;
        } else
        {
            gameData.playerInfo.group = "common";
        }
        TDAAManager.InitTD(gameData.playerInfo.group);

        if (obj.HasField("aid") && !Constant.IsNullStr(obj["aid"].str))
        {
            gameData.playerInfo.aid = obj["aid"].str;
        } else
        {
            gameData.playerInfo.aid = "common_xxxxx";
        }
        if (obj.HasField("create_time") && !Constant.IsNullStr(obj["create_time"].str))
        {
            gameData.playerInfo.create_time = obj["create_time"].str;
        } else
        {
            gameData.playerInfo.create_time = Constant.GetTimeStamp(true).ToString();
        }

        if (obj.HasField("promotion"))
        {
            gameData.playerInfo.promotion = obj["promotion"].b;
        }

        if (obj.HasField("wechat_binded"))
        {
            gameData.playerInfo.wechat_binded = obj["wechat_binded"].b;
        }

        if (obj["game_data"].HasField("draw"))
        {
            gameData.data.withDraw = obj["game_data"]["draw"].ToInt();
        }

        if (obj.HasField("first_ecpm") && obj["first_ecpm"].i != 0)
        {
            gameData.data.firstEcpm = obj["first_ecpm"].ToInt();
        } else
        {
            gameData.data.firstEcpm = 10;
        }

        if (obj.HasField("create_days") && obj["create_days"].i != 0)
        {
            gameData.data.create_days = obj["create_days"].ToInt();
        }

        gameData.data.t_p_count = obj["t_p_count"].ToInt();
        

        if (obj["game_data"].HasField("energy"))
        {
            energy = obj["game_data"]["energy"].ToInt();
        }
        
        if (obj["game_data"].HasField("is_complete_guide"))
        {
            gameData.data.is_complete_guide = System.Convert.ToBoolean(obj["game_data"]["is_complete_guide"].ToInt());
        }
        if(obj["game_data"].HasField("lv"))
        {
            lv = obj["game_data"]["lv"].ToInt();
             EventBus.GetInstance().Emit("--refresh-lv--", lv);
        }
        else
        {
            lv=1;
        }
        if (obj["game_data"].HasField("FristNewGetAward"))
        {
            AndroidBX_AwardData.FristNewGetAward = (int)obj["game_data"]["FristNewGetAward"].i;
        }
        if (obj["game_data"].HasField("DayGetNumber_news"))
        {
            AndroidBX_AwardData.webNewsNumber= (int)obj["game_data"]["DayGetNumber_news"].i;
        }
        //前一天和当天之后，将数据清除
         if(Constant.IsSameDay())
        {
            if(obj["game_data"].HasField("TodayIsGetSuperHB"))
            {
                SuperHBManager.GetInstance().TodayIsGetSuperHB=(int)obj["game_data"]["TodayIsGetSuperHB"].i;
            }
        }
         else
         {
            SuperHBManager.GetInstance().SetTodayIsGetSuperHB(0);
        }
        // 请求数据
        ADManager.GetInstance().SetAdSetting();
        
        if (!gameData.data.is_complete_guide)
        {
            HelpUI.GetInstance().CheckHelp(HelpUI.HelpState.HelpStep1);
        }
        gameData.data.ad_count = obj["reward_total_count"].ToInt();
        gameData.data.cur_ad_count = obj["reward_today_count"].ToInt();
        gameData.data.total_packet = obj["remain_packet"].ToInt();
        gameData.data.fake_packet = obj["remain_fake_packet"].ToInt();
        isApprove = Constant.IsApprove();
        EventBus.GetInstance().Emit("--refresh-money-count--");
        EventBus.GetInstance().Emit("--change-approve-state--");

        HideRedPacket();

        if (!Constant.IsSameDay())
        {
            RequestUtils.UserOpen(
            "user/open",
            (JSONObject res) =>
            {
                Debug.Log("上报成功");
                SharedPreUtils.GetInstance().putstring("last_login_time", System.DateTime.Now.ToString("yyyy:MM:dd"));
            },
            (code, err) =>
            {
                Debug.Log("上报失败" + code);
            });
        }
        InitData(obj["game_data"].HasField("energy"));

        MySentManager.GetInstance().SNCCRegister();

    }

    private void InitData(bool isHaveEnergyField)
    {
        // 审核版本: 请求被丢弃, 配置读本地, 体力读本地存储
        if (isApprove)
        {
            EditorInitData();
            energy = SharedPreUtils.GetInstance().getInt("cur_energy", gameData.config.energy_limit);
            CloseLoading();
            return;
        }
        RequestUtils.GameGetConf("game/getConf", (confData) =>
        {
            gameData.config = JsonUtility.FromJson<GameData.Config>(confData["conf"].ToString().Replace("\"[", "[").Replace("]\"", "]"));

            gameData.config.wheel_limit= 20;
            gameData.config.red_max_limit = 969345;

            if (!isHaveEnergyField)
            {
                energy = gameData.config.energy_limit;
            }
            var finger_tap = confData["finger_tap"].ToString().Replace("\"", "").Split('.');

            for (int i = 0; i < finger_tap.Length; i++)
            {
                var reward = new ReceiveRewards();
                if (finger_tap[i].Split(',')[0].Replace("\"", "").Contains("-"))
                {
                    reward.rewards = UnityEngine.Random.Range(int.Parse(finger_tap[i].Split(',')[0].Replace("\"", "").Split('-')[0]), int.Parse(finger_tap[i].Split(',')[0].Replace("\"", "").Split('-')[1]) + 1);
                }
                else
                {
                    reward.rewards = int.Parse(finger_tap[i].Split(',')[0]);
                }

                if (finger_tap[i].Split(',').Length > 2)
                {
                    var list = new List<int>();
                    list.Add(int.Parse(finger_tap[i].Split(',')[1].Replace("\"", "").Split('-')[1]));
                    list.Add(int.Parse(finger_tap[i].Split(',')[2].Replace("\"", "").Split('-')[1]));
                    var index = Constant.GetIndex(list);
                    reward.acc_tips_state = int.Parse(finger_tap[i].Split(',')[index + 1].Replace("\"", "").Split('-')[0]);
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 100) < int.Parse(finger_tap[i].Split(',')[1].Replace("\"", "").Split('-')[1]))
                    {
                        reward.acc_tips_state = int.Parse(finger_tap[i].Split(',')[1].Replace("\"", "").Split('-')[0]);
                    }
                }

                gameData.finger_tap.Add(reward);
            }
            AccelerateManager.GetInstance().InitPopupReward(false);

            var wheel_term = confData["wheel_term"].ToString().Replace("\"", "").Split(',');
            for (int i = 0; i < wheel_term.Length; i++)
            {
                var wheel = new GameData.Wheel();
                wheel.downValue = int.Parse(wheel_term[i].Split('-')[0]);
                wheel.upValue = int.Parse(wheel_term[i].Split('-')[1]);
                gameData.wheel_term.Add(wheel);
            }

            var ratio = confData["ratio"].ToString().Replace("\"", "").Split(',');
            for (int i = 0; i < ratio.Length; i++)
            {
                CashDataManager.GetInstance().ratio.Add(float.Parse(ratio[i]));
            }

            GetGameData().bdConfig = JsonUtility.FromJson<GameData.OtherConfig>(confData["bdConfig"].str.Replace("\\", ""));

            InformationManager.tooltipNumModel = new InformationManager.InformationTooltipNumModel();

            CoerceUpdate.DownLoadApkUrl = confData["ver_url"].ToString().Replace("\"", "");
            CloseLoading();
            EventBus.GetInstance().Emit("--reset-redpacket-time--");
            EventBus.GetInstance().Emit("--refresh-energy--");
            EventBus.GetInstance().Emit("--refresh-small-video-surplus--");
        }, (int errcode, string err) =>
        {
            GameCtrl.GetInstance().OpenToastUI(err);
        });

        SuperHBManager.GetInstance().SendAdSuper();
    }

    private void EditorInitData()
    {
        JSONObject configJson = new JSONObject(Resources.Load<TextAsset>("Data/config").ToString().Replace("\"[", "[").Replace("]\"", "]"));
        gameData.config = JsonUtility.FromJson<GameData.Config>(configJson.ToString());


        JSONObject fingerTapJson = new JSONObject(Resources.Load<TextAsset>("Data/finger_tap").ToString().Replace("\"[", "[").Replace("]\"", "]"));

        for (int i = 0; i < fingerTapJson["finger_tap"].Count; i++)
        {
            var reward = new ReceiveRewards();
            if (fingerTapJson["finger_tap"][i][0].ToString().Replace("\"", "").Contains("-"))
            {
                reward.rewards = UnityEngine.Random.Range(int.Parse(fingerTapJson["finger_tap"][i][0].ToString().Replace("\"", "").Split('-')[0]), int.Parse(fingerTapJson["finger_tap"][i][0].ToString().Replace("\"", "").Split('-')[1]) + 1);
            }
            else
            {
                reward.rewards = fingerTapJson["finger_tap"][i][0].ToInt();
            }

            if (fingerTapJson["finger_tap"][i].list.Count > 2)
            {
                var list = new List<int>();
                list.Add(int.Parse(fingerTapJson["finger_tap"][i][1].ToString().Replace("\"", "").Split('-')[1]));
                list.Add(int.Parse(fingerTapJson["finger_tap"][i][2].ToString().Replace("\"", "").Split('-')[1]));
                var index = Constant.GetIndex(list);
                reward.acc_tips_state = int.Parse(fingerTapJson["finger_tap"][i][index + 1].ToString().Replace("\"", "").Split('-')[0]);
            }
            else
            {
                if (UnityEngine.Random.Range(0, 100) <= int.Parse(fingerTapJson["finger_tap"][i][1].ToString().Replace("\"", "").Split('-')[1]))
                {
                    reward.acc_tips_state = int.Parse(fingerTapJson["finger_tap"][i][1].ToString().Replace("\"", "").Split('-')[0]);
                }
            }

            gameData.finger_tap.Add(reward);
        }

        SharedPreUtils.GetInstance().putstring("last_login_time", System.DateTime.Now.ToString("yyyy:MM:dd"));
    }

    // 加载结束
    public void CloseLoading()
    {
        Debug.Log("CloseLoading");
        LeanTween.value(GameCtrl.GetInstance().loadingUI, GameCtrl.GetInstance().GetLoadingProgress(), 1, 1.0f).setOnUpdate((float val) =>
        {
            GameCtrl.GetInstance().SetLoadingProgress(val);
        }).setOnComplete(() =>
        {
            GameCtrl.GetInstance().CloseLoadingUI();
            StartGame();
        });
    }

    // 开始游戏
    private void StartGame()
    {
        if (energy == 0)
        {
            GameCtrl.GetInstance().OpenPassUI(3);
            EventBus.GetInstance().Emit("--show-contentobj--");
            return;
        }
        energy--;
        SharedPreUtils.GetInstance().putInt("cur_energy", GameManager.GetInstance().energy);
        EventBus.GetInstance().Emit("--refresh-energy--");
        JSONObject data = new JSONObject();
        data.AddField("energy", energy);
        RequestUtils.GamePatch("game/patchData", data);
        score = 0;
        GameCtrl.instance.mainUI.SetActive(true);
        if (isApprove)
        {
            lv = SharedPreUtils.GetInstance().getInt("cur_lv", 1);
            gameData.data.is_complete_guide = true;
        }
        EventBus.GetInstance().Emit(EventDef.START_GAME, lv);
        
        if (!gameData.data.is_complete_guide)
        {

            HelpUI.GetInstance().CheckHelp(HelpUI.HelpState.HelpStep1);
            GameCtrl.GetInstance().CloseRedPacketUI();
        }
    }


    private void AddBtnListener()
    {
        flowCloseBtn.onClick.AddListener(OnClickFlowCloseBtn);
    }

    //显示插屏广告关闭按钮
    public void ShowFlowCloseBtn(int value)
    {
        flowCloseBtn.gameObject.SetActive(true);
        flowCloseBtn.transform.localPosition = new Vector3(515, -235+value); 
    }

    //隐藏插屏广告关闭按钮
    public void HideFlowCloseBtn()
    {
        flowCloseBtn.gameObject.SetActive(false);
        LeanTween.cancel(flowCloseBtn.gameObject);

    }

    //插屏广告关闭按钮回调
    private void OnClickFlowCloseBtn()
    {
        flowCloseBtn.gameObject.SetActive(false);
        AdController.GetInstance().flowAd.DestroyFlowAd();
    }

    private void CreateStarBG()
    {
        for (int row = 0; row < MAX_ROW; row++)
        {
            for (int col = 0; col < MAX_COL; col++)
            {
                GameObject star = Instantiate(starBg, Vector3.zero, Quaternion.identity);

                star.transform.SetParent(bg);
                star.transform.localScale = Vector3.one;

                Star starScript = star.GetComponent<Star>();
                starScript.row = row;
                starScript.col = col;

                starScript.SetPos();

                StarList[row, col] = starScript;
            }
        }
    }

    // 初始化创建方块
    public void CreateStarList()
    {
        for (int row = 0; row < MAX_ROW; row++)
        {
            for (int col = 0; col < MAX_COL; col++)
            {
                GameObject star = Instantiate(GetRandomPrefab(), Vector3.zero, Quaternion.identity);

                star.transform.SetParent(starGrid);
                star.transform.localScale = Vector3.one;

                Star starScript = star.GetComponent<Star>();
                starScript.row = row;
                starScript.col = col;

                starScript.SetPos();

                StarList[row, col] = starScript;
            }
        }
    }

    // 随机颜色
    private GameObject GetRandomPrefab()
    {
        int colorIndex = UnityEngine.Random.Range(0, 2);

        GameObject prefab = redStarPrefab;

        if (colorIndex == 0)
        {
            prefab = redStarPrefab;
        }
        else if (colorIndex == 1)
        {
            prefab = blueStarPrefab;

        }
        else if (colorIndex == 2)
        {
            prefab = yellowStarPrefab;

        }
        else if (colorIndex == 3)
        {
            prefab = purpleStarPrefab;
        }
        else if (colorIndex == 4)
        {
            prefab = greenStarPrefab;

        }
        return prefab;
    }

    // 检查棋盘上是否存在可以点击的方块
    public bool IsHaveSameColor()
    {
        for (int i = 0; i < StarList.GetLength(0); i++)
        {
            for (int j = 0; j < StarList.GetLength(1); j++)
            {
                if (StarList[i, j] != null && StarDataManager.GetInstance().getBlocksInSameColor(StarList[i, j]).Count > 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 评估当前剩余星星数量
    public int HaveStar()
    {
        int starCount = 0;

        for (int i = 0; i < StarList.GetLength(0); i++)
        {
            for (int j = 0; j < StarList.GetLength(1); j++)
            {
                if (StarList[i, j] != null)
                {
                    starCount++;
                }
            }
        }

        return starCount;
    }


    // 游戏结束 擦除全部方块
    public void DestoryStars()
    {
        StartCoroutine("DestoryStar");
    }

    IEnumerator DestoryStar()
    {
        //只清除本局的星星：清除途中可能已开始新的一局
        Star[,] stars = (Star[,])StarList.Clone();
        List<Transform> olds = new List<Transform>();
        foreach (Transform child in starGrid) olds.Add(child);
        for (int i = 0; i < stars.GetLength(0); i++)
        {
            for (int j = 0; j < stars.GetLength(1); j++)
            {
                if (stars[i, j] != null)
                {
                    yield return new WaitForSeconds(0.01f);
                    stars[i, j].Clear();
                }

            }
        }

        yield return new WaitForSeconds(1.0f);

        if (starGrid.childCount > 0)
        {
            yield return new WaitForSeconds(0.01f);
            for (int i = 0; i < starGrid.childCount; i++)
            {
                if (olds.Contains(starGrid.GetChild(i))) Destroy(starGrid.GetChild(i).gameObject);
            }
        }

    }

    private void Start()
    {
        Screen.sleepTimeout = -1;
        GameCtrl.GetInstance().Init();
    }

    //自动点击屏幕
    public void FingerShowOrHide(bool isShow)
    {
        if (isShow)
        {
            LeanTween.scale(hand, Vector3.one, 0.2f);
        }
        else
        {
            LeanTween.scale(hand, Vector3.zero, 0.2f);

            LeanTween.delayedCall(0.2f, () =>
            {
                if (hand != null)
                {
                    LeanTween.cancel(hand);
                    hand.transform.localScale = Vector3.zero;
                }
            });
        }
    }

    private void PlayFingerAnimation()
    {
        LeanTween.cancel(hand);
        LeanTween.scale(hand, Vector3.one * 1.2f, 1.0f).setOnComplete(() =>
        {
            LeanTween.scale(hand, Vector3.one, 1.0f).setOnComplete(() =>
            {
                PlayFingerAnimation();
            });
        });
    }
    #region 强制更新

    public void CheckVersionUpdate(string list)
    {
        Debug.Log("服务器版本号：" + list + "   本地版本号：" + gameData.data.version);
        var needUpdate = false;
        if (!Constant.IsNullStr(CoerceUpdate.DownLoadApkUrl) &&!Constant.IsNullStr( list))
        {
            var versions = list.Split(',');
            for (int i = 0; i < versions.Length; i++)
            {
                if (gameData.data.version == versions[i])
                {
                    needUpdate = true;
                    break;
                }
            }
        }

        if (needUpdate)
        {
            GameCtrl.GetInstance().OpenVersionUpdateUI();
        }
    }
    #endregion

    // 倒计时
    public void SetDownTime(int interval)
    {
        downTime = interval;
    }
    public void StartDownTime()
    {
        InvokeRepeating("DownTime", 0, 1);
    }
    private void DownTime()
    {
        downTime -= 1;
        if (downTime <= 0)
        {
            CancelInvoke("DownTime");
        }
    }

    //设置看广告提现的时间间隔
    public void SetWindFallTimeInterval(object obj = null)
    {
        if (!isApprove)
        {
            windFallTimeInterval = GetGameData().config.windfall_interval;

            if (IsInvoking("ShowRedPacket"))
            {
                CancelInvoke("ShowRedPacket");
            }
            Invoke("ShowRedPacket", windFallTimeInterval);
        }
    }
    private void ShowRedPacket()
    {
        if (isCanShow())
        {
            GameCtrl.GetInstance().OpenRedPacketUI(2);
        }
        else
        {
            SetWindFallTimeInterval();
        }
    }

    //判断各个界面不显示的情况下才显示看广告的红包
    private bool isCanShow()
    {
        var isShowWindFall = true;
        if (GameCtrl.GetInstance().luckyTurntableUI.activeSelf || GameCtrl.GetInstance().receiveCompleteUI.activeSelf || GameCtrl.GetInstance().redPacketUI.activeSelf ||
            GameCtrl.GetInstance().withdrawUI.activeSelf || GameCtrl.GetInstance().accelerateTipsUI.activeSelf || GameCtrl.GetInstance().passUI.activeSelf || GameCtrl.GetInstance().superHBUI.activeSelf ||GameCtrl.GetInstance().windFallUI.activeSelf)
        {
            isShowWindFall = false;
        }
        return isShowWindFall;
    }

    public void HideRedPacket()
    {
        if (GameCtrl.GetInstance().redPacketUI.activeSelf)
        {
            GameCtrl.GetInstance().CloseRedPacketUI();
            SetWindFallTimeInterval();
        }
        else
        {
            if (IsInvoking("ShowRedPacket"))
            {
                CancelInvoke("ShowRedPacket");
            }
        }
    }

    //addNum:加的钱，单位是分，isRed：红包还是金币
    public void PlayCoinNumTextJumpAnimation(int addNum, bool isRed = true, Action onComplete = null)
    {
        if (isRed)
        {
            NumTextJumpAnimation(redMoneyText, gameData.data.fake_packet - addNum, addNum,onComplete);
        }
        else
        {
            NumTextJumpAnimation(goldMoneyText, gameData.data.total_packet - addNum, addNum,onComplete);
        }
    }

    //lastNum：之前的数值，addNum:加的值
    public void NumTextJumpAnimation(Text tempText, decimal lastNum, decimal addNum, Action onComplete = null)
    {
        var totalNum = addNum + lastNum;
        var count = (int)addNum;
        if (count > 10)
        {
            count = 10;
        }
        float time = 1.0f;
        string unitStr = "";
       
        LeanTween.cancel(tempText.gameObject);
       
        LeanTween.value(tempText.gameObject, (float f) =>
        {
            tempText.text =  ((int)f).ToString() + unitStr;
        }, (float)lastNum, (float)totalNum, time).setOnComplete(() =>
        {
            EventBus.GetInstance().Emit("--refresh-money-count--");
            if (onComplete != null)
            {
                onComplete();
            }
        });

        Vector3 tempV = tempText.transform.localPosition;
        tempV.y = 0;

        tempText.gameObject.LeanMoveLocalY(tempV.y + 8, time / count).setRepeat(count).setOnComplete(() =>
        {
            tempText.transform.localPosition = tempV;
        });
    }

    public static GameManager GetInstance()
    {
        return instance;
    }

    public GameData GetGameData()
    {
        return gameData;
    }

    public void ShowInterAdByShowMainCount()
    {
        main_show_count++;
        if (main_show_count % 2 == 0)
        {
            GameCtrl.GetInstance().CheckShowInterAd();
        }
    }
}
