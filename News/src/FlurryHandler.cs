using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class FlurryHandler : MonoBehaviour {

	[HideInInspector]
	public static FlurryHandler instance;

	public string projectId;			// Flurry project id (iOS)
	public string apiKey;				// Flurry api key (iOS)
	public string apiKeyFree;			// Flurry api key for the free app versio (iOS)

	public string apiKeyAndroid;		// Flurry api key (Android)
	public string apiKeyAndroidFree;	// Flurry api key for the free app version (Android)

	public bool activeInIOS = true;		// false in debug environment (e.g. Gameplay Editor)
	public bool activeInAndroid;		// false in debug environment (e.g. Gameplay Editor)

	bool flurryActive;

	string tmpKeys;
	string tmpObjects;

	Dictionary<string, int> sessionEvents = new Dictionary<string, int>();

	AndroidJavaClass cls_FlurryAgent;

    #region Native methods (iOS)
		
	[DllImport ("__Internal")]
	private static extern void _Flurry_startSession(string appName);

	[DllImport ("__Internal")]
	private static extern void _Flurry_trackEvent(string eventName);

	[DllImport ("__Internal")]
	private static extern void _Flurry_trackEventWithParameters(string eventName, string objects, string keys);

	[DllImport ("__Internal")]
	private static extern void _Flurry_startTimedEvent(string eventName);

	[DllImport ("__Internal")]
	private static extern void _Flurry_startTimedEventWithParameters(string eventName, string objects, string keys);

	[DllImport ("__Internal")]
	private static extern void _Flurry_endTimedEvent(string eventName);

    #endregion
    #region Mono methods

	public void Awake() {
		instance = this;
		string apiKey = string.Empty;
			
#if UNITY_IPHONE
		apiKey = apiKeyFree;
#endif

#if UNITY_ANDROID
		apiKey = apiKeyAndroidFree;
#endif
			
		instance.cls_FlurryAgent = new AndroidJavaClass ("com.flurry.android.FlurryAgent");
		instance.flurryActive = activeInAndroid;

		if (flurryActive) {
			using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
					instance.cls_FlurryAgent.CallStatic ("onStartSession", obj_Activity, apiKey);
				}
			}
		}
	}

	// Use this for initialization
	void Start () {		

	}

	// Update is called once per frame
	void Update () {

	}

	void OnDestroy() {

		if (!instance.flurryActive) {
			return;
		}

		Dictionary<string, string> dictToFlurry = new Dictionary<string, string>();
		foreach (KeyValuePair<string, int> kvp in sessionEvents) {
			dictToFlurry.Add(kvp.Key, kvp.Value.ToString());	
		}
		LogEvent ("Close", dictToFlurry);
			
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
				instance.cls_FlurryAgent.CallStatic ("onEndSession", activity);
			}
		}
	}

    #endregion
    #region Non-static Methods for dictionaries

	public static void AddSessionEvent(string _name, int _num, bool _overwriteNum) {
		int val = 0;
		if (instance.sessionEvents.TryGetValue(_name,out val)) {
			instance.sessionEvents.Remove(_name);
		}
		instance.sessionEvents.Add(_name, _overwriteNum ? _num : val+_num);
	}
		
	#endregion
    #region Non-static Methods (LogEvent)

	public static void LogEvent(string _eventName) {

		if (!instance.flurryActive) {
			return;
		}

		instance.cls_FlurryAgent.CallStatic ("logEvent", _eventName);
	}

	public static void LogEvent(string _eventName, string _key, string _value) {

		if (!instance.flurryActive) {
			return;
		}

		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict.Add (_key, _value);
		LogEventAndroid (_eventName, dict, false);
	}

	public static void LogEvent(string _eventName, Dictionary<string, string> _params) {

		if (!instance.flurryActive) {
			return;
		}

		LogEventAndroid (_eventName, _params, false);
	}

	public static void StartTimedEvent(string _eventName) { 

		if (!instance.flurryActive) {
			return;
		}

		instance.cls_FlurryAgent.CallStatic ("logEvent", _eventName, true);
	}

	public void StartTimedEvent(string _eventName, string _key, string _value) {

		if (!instance.flurryActive) {
			return;
		}

		Dictionary<string, string> dict = new Dictionary<string, string> ();
		dict.Add (_key, _value);
		LogEventAndroid (_eventName, dict, true);
	}

	public static void StartTimedEvent(string _eventName, Dictionary<string, string> _params) {

		if (!instance.flurryActive) {
			return;
		}

		LogEventAndroid (_eventName, _params, true);
	}
	public static void EndTimedEvent(string _eventName) {

		if (!instance.flurryActive) {
			return;
		}

		instance.cls_FlurryAgent.CallStatic ("endTimedEvent", _eventName);
	}
		
	#endregion
    #region Static methods

	static void ParseParameters(Dictionary<string, string> _params) {
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
		foreach (KeyValuePair<string,string> kvp in _params) {
			instance.tmpKeys += kvp.Key+"|";
			instance.tmpObjects += kvp.Value+"|";
		}
	}

	static void ParseIntParameters(Dictionary<string, int> _params) {
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
		foreach (KeyValuePair<string,int> kvp in _params) {
			instance.tmpKeys += kvp.Key+"|";
			instance.tmpObjects += kvp.Value.ToString()+"|";
		}
	}
		
	static void LogEventAndroid(string eventId, Dictionary<string, string> parameters, bool timed) {
		using(AndroidJavaObject obj_HashMap = new AndroidJavaObject("java.util.HashMap")) {
			System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(obj_HashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach (KeyValuePair<string,string> kvp in parameters) {
				using(AndroidJavaObject k = new AndroidJavaObject("java.lang.String", kvp.Key)) {
					using(AndroidJavaObject v = new AndroidJavaObject("java.lang.String", kvp.Value)) {
						args[0] = k;
						args[1] = v;
						AndroidJNI.CallObjectMethod(obj_HashMap.GetRawObject(),
							method_Put,
							AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			instance.cls_FlurryAgent.CallStatic("logEvent", timed ? new object[] { eventId, obj_HashMap, true } : new object[] { eventId, obj_HashMap });
		}
	}
		
    #endregion
}
