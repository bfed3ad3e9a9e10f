/*
 * Bridges Unity to a Java-side information feature through JNI wrappers, sending it settings and
 * reading a counter back. Two Java objects are fetched lazily and cached in static fields: a
 * singleton from the class's static Get for loading and showing, and the DataManager class for
 * static data calls. Settings go across as one JSON string built from the serializable data model.
 * Callbacks come back through a proxy subclass whose abstract methods the Java side invokes.
 */
using AnyThinkAds.ThirdParty.LitJson;
using UnityEngine;

namespace BaiduInformation
{
	[System.Serializable]
	public class BaiduInformationDataModel
	{
		public string token;

		public int registerDays;

		public int[] basicReward;

		public double[] interstitialRewardCoefficient;
		public double[] basicRewardCoefficient;

		public string mInterstitialId = "";

		public string matNativesId = "";
		public string mBannerlId = "";

		public int rwardMax = 20;

		public int[] getSuperRewardIndex;

		public int[] getSuperRewardIndexCorrespondenceReward;

	}
	public abstract class IBaiduCallUnityListener : AndroidJavaProxy
	{
		/// <summary>
		/// The string names the Java interface this proxy implements, so Java calls to openWithdraw
		/// or goHome reach the subclass.
		/// </summary>
		public IBaiduCallUnityListener() : base("com.talnetor.game.baiduzx.BaiduCallUnityListener")
		{
		}

		public abstract void openWithdraw();
		public abstract void goHome();
	}

	public class BaiduInformationManager
{
	static AndroidJavaObject tempmanager = null;
	/// <summary>
	/// Created on first access and then reused for the life of the process.
	/// </summary>
	static AndroidJavaObject Manager
	{
		get
		{
			if (tempmanager == null)
				tempmanager = new AndroidJavaClass("com.talnetor.game.baiduzx.BaiduNei").CallStatic<AndroidJavaObject>("Get");
			return tempmanager;
		}
	}
	static AndroidJavaObject tempdataManager = null;
	static AndroidJavaObject DataManager
	{
		get
		{
			if (tempdataManager == null)
				tempdataManager = new AndroidJavaClass("com.talnetor.game.baiduzx.DataManager");
			return tempdataManager;
		}
	}

	public static void Load(AndroidJavaObject Activity, string id)
	{
		Manager.Call("Load", Activity, id);
	}

	public static void Open(AndroidJavaObject Activity, string id, IBaiduCallUnityListener listener)
	{
		Manager.Call("Show", Activity, id, listener);
	}

	/// <summary>
	/// Uses the same Java Show method as the shorter overload but passes a message and a number
	/// before the listener, so the Java side must accept this argument order.
	/// </summary>
	public static void Open(AndroidJavaObject Activity, string id, string message, int num,IBaiduCallUnityListener listener)
	{
		Manager.Call("Show", Activity, id,message,num, listener);
	}

	public static void InitDataModelConfig(BaiduInformationDataModel data)
	{
		// The whole model, with field names as they stand, is turned into a JSON string for the
		// Java side to parse.
		DataManager.CallStatic("InitDataModelConfig", JsonMapper.ToJson(data));

	}

	public static int GetGetNum(AndroidJavaObject Activity)
	{
		// The Java count is read once for this log and again for the return value.
		Debug.Log("GetGetNum"+DataManager.CallStatic<int>("GetZXGetNum", Activity));
		return DataManager.CallStatic<int>("GetZXGetNum", Activity);

	}

	public static void ResetGetNum(AndroidJavaObject Activity)
	{
		DataManager.CallStatic("ResetGetNum", Activity);

	}
}
}
