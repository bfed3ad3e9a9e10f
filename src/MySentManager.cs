/*
 * Connects the game to its native platform layer and its HTTP backend, and routes ad display and
 * reward reporting. Async work, both native calls and HTTP posts, ends in OnMessageReceive with a
 * JSON string carrying a "handler" key. That key picks the callback pair AddMessageHandler stored
 * in a static dictionary, so the key must be registered before its reply is dispatched.
 * PostRequest starts the SendPost coroutine, which optionally encrypts the body, posts it, then
 * wraps the reply or error in that same handler-keyed JSON. Init must run before GetInstance
 * returns anything but null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using static EnumClass;

public class MySentManager:MonoBehaviour {


	/// <summary>
	/// These entry points resolve against native code linked into the player itself, under the
	/// names given in EntryPoint.
	/// </summary>
	[DllImport ("__Internal", EntryPoint = "getIdfa")]
	public static extern string getIdfa();

	[DllImport ("__Internal", EntryPoint = "getMac")]
	public static extern string getMac();

	[DllImport ("__Internal", EntryPoint = "getOsv")]
	public static extern string getOsv();

	[DllImport ("__Internal", EntryPoint = "getDiviceName")]
	public static extern string getDiviceName();

	[DllImport ("__Internal", EntryPoint = "getAppVersion")]
	public static extern string getAppVersion();

	

	/// <summary>
	/// Holds one success/fail callback pair, either of which may be null, making the matching
	/// Invoke a no-op; autoRemove decides whether OnMessageReceive drops the entry after its first
	/// reply.
	/// </summary>
	private class Handler
	{
		public readonly bool 							autoRemove;
		private readonly Action<JSONObject> 			_cbSuccess;
		private readonly Action<string> 				_cbFail;
		public Handler(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null, bool autoRemove = true)
		{
			this._cbSuccess 	= cbSuccess;
			this._cbFail 		= cbFail;
			this.autoRemove 	= autoRemove;
		}

		public void Invoke(JSONObject data=null)
		{
			this._cbSuccess?.Invoke(data);
		}

		public void ErrorInvoke(string error)
		{
			this._cbFail?.Invoke(error);
		}
	}

	/// <summary>
	/// Set only by Init; stays null until then.
	/// </summary>
	static MySentManager _instance= null;
	private string _strNativeTaskSuccessHandlerKey;
	/// <summary>
	/// Static, so it is shared by every instance and outlives scene changes; entries registered
	/// with autoRemove false are never removed.
	/// </summary>
	private static readonly Dictionary<string, Handler> _eventDictionary = new Dictionary<string, Handler>();

	public static MySentManager GetInstance()
	{
		return _instance;
	}

	public void Init()
	{
		_instance = this;
		// Unity's native-to-managed messaging addresses a GameObject by name, so the object gets a
		// fixed name.
		gameObject.name = @"MySentManager";
	}

	/// <summary>
	/// 原生回调触发分发
	/// </summary>
	public void OnMessageReceive(params object[] ags)
	{
		// ags[0] must be a JSON string with "handler" plus either "data" or "error"; e.g.
		// {"handler":"k1","error":"[500]"} calls k1's fail callback with "[500]", while the same
		// object with "data" instead calls the success callback with that data.
		var data = new JSONObject((string)ags[0]);
		var handlerKey = data["handler"].str;
        Debug.Log("SendPost 11success, response: " + data["data"]);
		if (MySentManager._eventDictionary.TryGetValue(handlerKey, out Handler handler))
		{
			// Removal happens before the callback runs, so the entry is gone even if the callback
			// throws.
			if (handler.autoRemove)
				MySentManager._eventDictionary.Remove(handlerKey);

			if (!data.HasField("error"))
			{
				handler.Invoke(data["data"]);
			}
			else
			{
				handler.ErrorInvoke(data["error"].str);
			}
		}
		else
		{
			// An unknown key throws, including a second reply for a key whose handler was already
			// auto-removed.
			throw new Exception("SentManager-------msg has no corresponding handler.");
		}
	}

	/// <summary>
	/// 添加一个原生消息回调
	/// </summary>
	/// <param name="cbSuccess">Cb success.</param>
	/// <param name="cbFail">Cb fail.</param>
	/// <param name="autoRemove">Auto remove.</param>
	public string AddMessageHandler(Action<JSONObject> cbSuccess = null, Action<string> cbFail = null, bool autoRemove = true)
	{
		// Dictionary.Add throws if GetEventKay ever returns a key that is still registered.
		var eventKey = Constant.GetEventKay();
		var handler = new Handler(cbSuccess, cbFail, autoRemove);
		MySentManager._eventDictionary.Add(eventKey, handler);
		return eventKey;
	}

	public string GetReqBaseBean() 
    {

		 AndroidJavaObject bridge = new AndroidJavaObject("com.talnetor.game.Unity.UnityBridge");
         string reqBaseStr = bridge.CallStatic<string>("getRequestBody");
		return reqBaseStr;
	}


	public string GetAndroidId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getAndroidId");
		return result;
	}

	/// <summary>
	/// The SNCC methods forward events to same-named static methods on the Java UnityBridge class;
	/// argument count and types (string, int, double, float) must match the Java signatures or the
	/// JNI lookup fails.
	/// </summary>
	public void SNCCShow (string mAdid, int adtypeid, double ecpm)
	{	
        Debug.Log("X1 SNCCShow");
		AndroidJavaObject bridge = new AndroidJavaObject("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic("SNCCShow", mAdid, adtypeid, ecpm);
	}

	public void SNCCClick (string mAdid, int adtypeid)
	{
        Debug.Log("X1 SNCCClick");
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCClick", mAdid, adtypeid);
	}

	public void SNCCTopOnShow (int adtypeid, string type, string placementId, string mAdId, double ecpm) {
        Debug.Log("X1 SNCCTopOnShow");
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCTopOnShow", adtypeid, type, placementId, mAdId, ecpm);
	}

	public void SNCCWithdraw (string id, float amount, string orderId) {
        Debug.Log("X1 SNCCWithdraw");
        AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCWithdraw", id, amount, orderId);
	}


	public void SNCCSetUserId (string userId) {
        Debug.Log("X1 SNCCSetUserId");
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCSetUserId", userId);
	}

	public void SNCCRegister () {
        Debug.Log("X1 SNCCRegister");
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCRegister");
	}


	public void SNCCLogin () {
        Debug.Log("X1 SNCCLogin");
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("SNCCLogin");
	}

	/// <summary>
	/// 获取配置的插屏广告位
	/// </summary>
	public string GetInterId()
	{
		// This getter and the ones after it each call a same-named static Java method and return
		// its string unchanged.
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getInterId");
		return result;
	}
	/// <summary>
	///  获取配置的Banner广告位
	/// </summary>
	public string GetBannerId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getBannerId");
		return result;
	}

	/// <summary>
	///  获取配置的信息流广告位
	/// </summary>
	public string GetFlowId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getFlowId");
		return result;
	}

	/// <summary>
	///  获取配置的视频广告位
	/// </summary>
	public string GetRewardId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getRewardId");
		return result;
	}

	/// <summary>
	///  获取配置的全屏视频广告位
	/// </summary>
	public string GetFullVideoId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getFullVideoId");
		return result;
	}

	public string GetUpdateTime()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getUpdateTime");
		return result;
	}

	/// <summary>
	/// 异步调用原生函数，actionName方法名字参照Android类UnityBridge public String actionName(Map hashMap)
	/// data是请求体里的数据 要传入的数据参见 Android类 UnityBridge public String actionName(Map hashMap)
	/// Util类 WXShareUtil
	/// </summary>
	public void CallAndroidNativeAsyncFunc(string actionName, Action<JSONObject> cbSuccess = null, Action<string> cbFail = null, JSONObject data=null)
	{
		// Uses the default autoRemove of true, so the native side is expected to reply exactly
		// once through OnMessageReceive.
		var handlerKey = AddMessageHandler(cbSuccess, cbFail);

		var jsonData = new JSONObject();
		jsonData.AddField("action_name", actionName);
		jsonData.AddField("handler", handlerKey);
		// params_data is left out entirely when data is null, so the envelope then holds only
		// action_name and handler.
		if (data!=null) {jsonData.AddField("params_data", data);}
		AndroidJavaClass bridge = new AndroidJavaClass("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic("postMessage", jsonData.ToString());
	}

	public double GetNextVideoEcpm()
	{
		// When a reward ad is ready its adsource_price is returned; otherwise a load is started
		// and the fixed value 10 is returned right away.
		bool available = AdController.GetInstance ().rewardAd.AdvPlaIsRead ();
		if (available) {
			Debug.Log ("RewardAd111 GetNextVideoEcpm "+AdController.GetInstance ().rewardAd.checkAdStatus ().adsource_price);
			return AdController.GetInstance ().rewardAd.checkAdStatus ().adsource_price;
		} else {
			AdController.GetInstance ().rewardAd.loadRewardAd ();
			return 10;
		}
	}

	public void ADVideo(JSONObject data, Action<JSONObject> cbComplete = null, Action cbFail = null)
    {
		// Once a server reply has set is_pass_video_limit, this only shows a toast and returns
		// without showing an ad.
		if (GameManager.GetInstance ().is_pass_video_limit) {
			GameCtrl.GetInstance().OpenToastUI ("视频观看已达上限，请明天再播！");
			return;
        }

        // The caller's cbFail goes straight to ShowRewardAd for show failures; a view that is not
        // completed only logs and calls neither callback.
        AdController.GetInstance().ShowRewardAd((JSONObject adResult) => {
            if (adResult["is_complete"].b)
            {
				// These local counters are bumped as soon as the ad completes, before the server
				// confirms the reward.
				GameManager.GetInstance().isClickVideo = false;
				GameManager.GetInstance().GetGameData().data.cur_ad_count++;
				GameManager.GetInstance().GetGameData().data.ad_count++;
				GameManager.GetInstance().SetWindFallTimeInterval();

				JSONObject body = new JSONObject();
                body.AddField("pos_type", data.HasField("pos") ? data["pos"].str : "pos_unknown");
                // trace_id is slot_id with reward_trace_uuid appended.
                body.AddField("trace_id", ADManager.GetInstance().slot_id + ADManager.GetInstance().reward_trace_uuid);
                body.AddField("platform", adResult.HasField("sub_ad_platform") ? adResult["sub_ad_platform"].str : "topon");
                body.AddField("slotid", ADManager.GetInstance().slot_id);
                // ecpm is truncated toward zero, e.g. 12.9 becomes 12.
                body.AddField("ecpm", (int)adResult["ecpm"].ToFloat());
                body.AddField ("black_box", GameManager.GetInstance ().GetGameData ().data.black_box);
                // Route choice: a pos that ADVideoIsSpecial rejects goes to ad/reward; the special
                // pos "addenergy" goes to ad/rewardItem; any other special pos goes to
                // ad/rewardSuper with an extra count field.
                if (!Constant.ADVideoIsSpecial (data ["pos"].str)) {
                    PostRequest("ad/reward", 
					    body, 
					    (json) => {
						    // Code 200000 calls SendAdSuper and then cbComplete with json["data"];
						    // 200007 also sets is_pass_video_limit so later ADVideo calls stop
						    // early; any other code shows the server msg and calls cbFail.
						    if (json["code"].i == 200000)
						    {
								SuperHBManager.GetInstance().SendAdSuper();
							    cbComplete?.Invoke(json["data"]);
						    }
						    else if (json["code"].i == 200007)
						    {
							    GameManager.GetInstance ().is_pass_video_limit = true;
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
						    else
						    {
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
					    }, 
					    (error) => 
						{
						    // Transport and non-200 failures call cbFail without any toast.
						    cbFail?.Invoke();
					    });
                } else if (data["pos"].str == "addenergy") {
                    PostRequest("ad/rewardItem", 
					    body, 
					    (json) => {
						    if (json["code"].i == 200000)
						    {
								SuperHBManager.GetInstance().SendAdSuper();
						    	cbComplete?.Invoke(json["data"]);
						    }
						    else if (json["code"].i == 200007)
						    {
							    GameManager.GetInstance ().is_pass_video_limit = true;
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
						    else
						    {
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
					    }, 
					    (error) => 
						{
						    cbFail?.Invoke();
					    });
                } else {
                    // Only the ad/rewardSuper body carries count.
                    body.AddField ("count", SuperHBManager.GetInstance().count);
                    PostRequest("ad/rewardSuper", 
					    body, 
					    (json) => {
						    if (json["code"].i == 200000)
						    {
								SuperHBManager.GetInstance().SendAdSuper();
							    cbComplete?.Invoke(json["data"]);
						    }
						    else if (json["code"].i == 200007)
						    {
							    GameManager.GetInstance ().is_pass_video_limit = true;
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
						    else
						    {
							    GameCtrl.GetInstance().OpenToastUI(json["msg"].str);
							    cbFail?.Invoke();
						    }
					    }, 
					    (error) => 
						{
						    cbFail?.Invoke();
					    });

                }
			   
                // The next reward ad starts loading right after the report is sent, without
                // waiting for its response.
                AdController.GetInstance().rewardAd.loadRewardAd();
            }
            else
            {
                Debug.Log("视频广告未看完");
            }

        }, cbFail);
    }

	/// <summary>
	/// 视频广告
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cbComplete">Cb complete.</param>
	/// <param name="cbFail">Cb fail.</param>
	public void ShowFullVideoAd(JSONObject data, Action cbComplete = null, Action<string> cbFail = null)
	{
		// Success is judged only by is_complete; nothing is reported to the server, and cbFail
		// gets a fixed message.
		AdController.GetInstance().ShowFullScreenAd((JSONObject adResult) => {
			Debug.Log(adResult.ToString());
			if (adResult["is_complete"].b)
            {
				Debug.Log("全屏视频广告已看完(不是激励视频)");
                cbComplete?.Invoke();
            }
			else
			{
				Debug.Log("全屏视频广告未看完");
				cbFail?.Invoke("全屏视频广告未看完");
			}
		});
	}

	public string GetWxAppId()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getWxAppId");
		return result;
	}


	public bool isReadyToShow(AdType adType)
	{
        // While isApprove is set, no ad type counts as ready.
        if (GameManager.GetInstance().isApprove) {
            return false;
        }
		if (adType.Equals(AdType.INTERSTITIAL)) {
			return AdController.GetInstance ().interAd.AdvPlaIsRead ();
		} else if (adType.Equals(AdType.NATIVE)) {
			return AdController.GetInstance ().flowAd.AdvPlaIsRead ();
		} else if (adType.Equals(AdType.REWARD_VIDEO)) {
			return AdController.GetInstance ().rewardAd.AdvPlaIsRead ();
		}

		// Only interstitial, native and reward video are checked; any other AdType returns false.
		return false;
	}

	public string GetEncrypteMsgBody(string str) 
    {

		 AndroidJavaClass bridge = new AndroidJavaClass("com.talnetor.game.Unity.UnityBridge");
         string retStr = bridge.CallStatic<string>("getencrypteMsgBody", str);
		return retStr;
	}

	public string GetDecrypteMsgBody(string str) 
    {

		 AndroidJavaClass bridge = new AndroidJavaClass("com.talnetor.game.Unity.UnityBridge");
         string retStr = bridge.CallStatic<string>("getdecrypteMsgBody", str);
		return retStr;
	}



	public void NoticeCloseSplash()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("noticeCloseSplash");
	}

	/// <summary>
	/// 用户是否已经登录
	/// </summary>
	public bool IsLogin()
	{
		return true;
	}

	/// <summary>
	/// 显示插屏广告
	/// </summary>
	public void ShowInsterAd(string pos, Action cbClose)
	{
		// pos is only logged; the ad is skipped entirely while isApprove is set.
		Debug.Log("----------------ShowInsterAd--pos "+pos);
        if (!GameManager.GetInstance().isApprove)
        {
            AdController.GetInstance().ShowInterAd(cbClose);
        }
    }
    /// <summary>
    /// A call with just a pos, or with no arguments, resolves to this overload, which shows the ad
    /// without a close callback.
    /// </summary>
    public void ShowInsterAd(string pos="")
    {
        Debug.Log("----------------ShowInsterAd--pos ");
        if (!GameManager.GetInstance().isApprove)
        {
            AdController.GetInstance().ShowInterAd();
        }
    }

    /// <summary>
    /// 显示信息流广告
    /// </summary>
    public void ShowFlowAd(int posVirtical=0)
	{
        // Skipped while isApprove is set; posVirtical is passed through unchanged.
        if (!GameManager.GetInstance().isApprove)
        {
            AdController.GetInstance().ShowFlowAd(posVirtical);
        }
    }
	/// <summary>
	/// 关闭信息流广告
	/// </summary>
	/// <param name="data"></param>
	public void HideFlowAd(string data="")
	{
        // Skipped while isApprove is set.
        if (!GameManager.GetInstance().isApprove)
        {
            AdController.GetInstance().CloseFlowAd();
        }
    }
	/// <summary>
	/// 显示Banner广告
	/// </summary>
	/// <param name="data"></param>
	public void ShowBannerAd(string data="")
	{

	}
	/// <summary>
	/// 隐藏Banner广告
	/// </summary>
	/// <param name="data"></param>
	public void HideBannerAd(string data="")
	{

	}
	/// <summary>
	/// 显示闪屏广告
	/// </summary>
	/// <param name="data"></param>
	public void ShowSplashAd(string data="")
	{

	}
	/// <summary>
	/// 隐藏闪屏广告
	/// </summary>
	public void HideSplash()
	{

	}
	/// <summary>
	///  记录应用日志
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="data">数据 json字符串</param>
	public void ReportAppLog(string eventName, string data=null)
	{

	}

	public string IsRedConfig(string data)
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("isRedConfig",data);
		return result;
	}
    

    public string GetUrl()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		string result = bridge.CallStatic<string> ("getUrl");
		return result;
	}
	public bool IsDebug()
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bool result = bridge.CallStatic<bool> ("isDeBug");
		return result;
	}

	/// <summary>
	/// Queried from Java on every call; SendPost asks up to three times per request, so the value
	/// must not change while a request is in flight.
	/// </summary>
	public bool IsEncypte()
    {
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bool result = bridge.CallStatic<bool> ("isEncypte");
		return result;
	}


	/// <summary>
	/// 微信登录
	/// </summary>
	public void LoginWX()
	{
		// The native reply becomes an EventBus event: success emits the reply's data, failure
		// emits an event with no payload.
		CallAndroidNativeAsyncFunc ("loginWx", (JSONObject res) => {
			EventBus.GetInstance ().Emit (EventDef.WX_LOGIN_SUCCESS, res);
		}, (err) => {
			EventBus.GetInstance ().Emit (EventDef.WX_LOGIN_FAIL);
		}, null);
	}

	public void PostRequest(string url, 
		JSONObject data, 
		Action<JSONObject> cbSuccess = null, 
		Action<string> cbFail = null)
	{
		// The log runs before the isApprove check; while isApprove is set the request is dropped
		// and neither callback ever runs.
		Debug.Log("PostRequest, url: " + url + ", data: " + (data != null ? data.ToString() : "null") + "   ts ");
        if (GameManager.GetInstance().isApprove) {
            return;
        }
        // The route is appended to GetUrl() with no separator added, so the base must end where
        // the route can follow directly.
        StartCoroutine(SendPost(GetUrl() + url, data, cbSuccess, cbFail));
	}


	IEnumerator SendPost(string url, JSONObject data, Action<JSONObject> cbSuccess, Action<string> cbFail)
    {
       

        UploadHandlerRaw uploadHandler;

        if (IsEncypte())
        {
            // data must not be null since ToString is called on it; the encrypted text has '+'
            // replaced by '-' and '/' by '_', and the reply is mapped back the opposite way before
            // decrypting.
            uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(NetAes.encrypte(data.ToString()).Replace("+", "-").Replace("/", "_")));
        }
        else
        { 
            uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data.ToString()));
        }
		Debug.Log("SendPost, url: " + url + ", data: " + data.ToString());

		UnityWebRequest unityWeb = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST) {
			uploadHandler = uploadHandler,
			downloadHandler = new DownloadHandlerBuffer ()
		};

		// Encrypted bodies are sent as text/plain, plain bodies as JSON.
		if (IsEncypte())
        {
			unityWeb.SetRequestHeader ("Content-Type", "text/plain;charset=utf-8");
        }
        else
        {
			unityWeb.SetRequestHeader ("X-Debug-Secret", "YOUR_DEBUG_SECRET");
			unityWeb.SetRequestHeader ("Content-Type", "application/json;charset=utf-8");
		}
		// The auth header is added only when GameManager holds a non-empty token.
		if (!Constant.IsNullStr (GameManager.GetInstance ().token)) {
			unityWeb.SetRequestHeader ("X-Auth-Token", GameManager.GetInstance ().token);
		}
		yield return unityWeb.SendWebRequest();

		// The handler is registered only after the response arrives and is dispatched
		// synchronously below, so it is added and auto-removed within the same step and callbacks
		// run on the main thread.
		var handlerKey = AddMessageHandler(cbSuccess, cbFail);
		if (unityWeb.isDone)
        {
			if (unityWeb.error == null)
            {
				if (unityWeb.responseCode == 200)
                {
                    Debug.Log (unityWeb.downloadHandler.text);
                    string resStr;  
					if (IsEncypte())
					{
						resStr = NetAes.decrypte(unityWeb.downloadHandler.text.Replace("-", "+").Replace("_", "/"));
					}
					else
					{
						resStr = unityWeb.downloadHandler.text;
					}

					Debug.Log("SendPost success, URL: " + url + ", response: " + resStr);
					//解析报头的版本控制信息 triger升级


					GameManager.GetInstance().CheckVersionUpdate(unityWeb.GetResponseHeader("Appver"));
					var jsonData = new JSONObject();
					jsonData.AddField("handler", handlerKey);
					// The whole decoded response becomes "data", so the success callback sees
					// fields such as code, msg and data, as ADVideo reads them.
					jsonData.AddField("data", new JSONObject(resStr));
					OnMessageReceive(jsonData.ToString());
				}
                else
                {
					// A non-200 status reaches cbFail as the code in brackets, e.g. "[404]".
					Debug.Log("SendPost fail, URL: " + url + ", responseCode: [" + unityWeb.responseCode + "]");
					var jsonData = new JSONObject();
					jsonData.AddField("handler", handlerKey);
					jsonData.AddField("error", "[" + unityWeb.responseCode + "]");
					OnMessageReceive(jsonData.ToString());
				}
			}
            else
            {
				// A network-level error reaches cbFail as Unity's error text.
				Debug.Log("SendPost fail, URL: " + url + ", error: " + unityWeb.error);
				var jsonData = new JSONObject();
				jsonData.AddField("handler", handlerKey);
				jsonData.AddField("error", unityWeb.error);
				OnMessageReceive(jsonData.ToString());
			}
		}
		unityWeb.Dispose();
	}

	/// <summary>
	/// 原生层httpclient请求
	/// </summary>
	/// <param name="url">route</param>
	/// <param name="data">数据体</param>
	/// <param name="cbSuccess">Cb success.</param>
	/// <param name="cbFail">Cb fail.</param>
	void AndroidPostRequest(string url, JSONObject data, Action<JSONObject> cbSuccess, Action<string> cbFail)
    {
		// Sends a "requestNet" action with route_path to the Java bridge; the reply comes back
		// through OnMessageReceive under the returned key.
		var handlerKey = AddMessageHandler(cbSuccess, cbFail);
		var jsonData = new JSONObject();
		jsonData.AddField("action_name", "requestNet");
		jsonData.AddField("route_path", url);
		jsonData.AddField("handler", handlerKey);
		if (data!=null) {jsonData.AddField("params_data", data);}
		AndroidJavaClass bridge = new AndroidJavaClass("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic("postMessage", jsonData.ToString());
	}
		
	public void LoadImageByURL(string url, Action<Sprite> onComplete)
	{
		StartCoroutine (LoadImage(url, onComplete));
	}

	IEnumerator LoadImage(string url, Action<Sprite> onComplete)
	{
		// Start time for the load log, reported in whole milliseconds rounded up, e.g. 0.0123 s
		// logs as 13ms.
		float startTime = Time.time;
		UnityWebRequest unityWeb = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET) {
			downloadHandler = new DownloadHandlerTexture()
		};
		yield return unityWeb.SendWebRequest();
		if (unityWeb.isDone)
        {
			if (unityWeb.error == null)
            {
				if (unityWeb.responseCode == 200)
                {
					Debug.Log("LoadImage success, URL: " + url + ", used time: " + (Math.Ceiling((Time.time-startTime)*1000))+"ms");
					Texture2D texture = ((DownloadHandlerTexture)unityWeb.downloadHandler).texture;
					// The sprite covers the whole texture with its pivot at the centre.
					Sprite sp = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
					onComplete?.Invoke(sp);
				}
                else
                {
					// Failures are only logged; onComplete is never called, so callers get no
					// signal.
					Debug.Log("LoadImage fail，URL: " + url + ", responseCode: [" + unityWeb.responseCode + "]");
				}
			}
            else
            {
				Debug.Log("LoadImage fail，URL: " + url + ", error: " + unityWeb.error);
			}
		}
		unityWeb.Dispose();
	}

    public void InstallApk(AndroidJavaObject obj, string path)
	{
		AndroidJavaClass bridge = new AndroidJavaClass ("com.talnetor.game.Unity.UnityBridge");
		bridge.CallStatic ("installAPK", obj, path);
	}

	public void RequestBlackBox()
	{
        // The SDK environment follows the encryption flag: production when IsEncypte is true,
        // sandbox otherwise.
        if (IsEncypte())
        {
			TongdunManager.Init(CoerceUpdate.GetActivity (), TongdunManager.ENV_PRODUCTION, 1, new tempcallback ());
		}
        else
        {
			TongdunManager.Init(CoerceUpdate.GetActivity (), TongdunManager.ENV_SANDBOX, 1, new tempcallback ());
		}
	}
}
