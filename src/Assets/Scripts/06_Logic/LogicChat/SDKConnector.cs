/*
 * Bridges the game to an Android native SDK manager: most methods fetch the Java singleton through
 * getInstance, invoke one named method on it, then dispose both JNI wrappers. Awake hooks game
 * initialization and starts the native SDK. Init subscribes to game start, level changes, recharge
 * success and login results, and OnDestroy detaches those handlers. These events become numeric
 * statistics events or role-info JSON built in the shared _customDict. String-argument handlers
 * parse login and Tencent payment JSON. Coroutines post signed forms to the login server to verify
 * and deliver Google Play purchases.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SDKConnector : MonoBehaviour, SDKConnectorInterface
{
	private const string CRYPTO_KEY = "#)";

	private int _totalCache;

	private int _productIdCache;

	private int _cntCache;

	private Dictionary<string, string> _customDict = new Dictionary<string, string>();

	/// <summary>
	/// Static, so the value chosen by OnPayType is shared across instances and outlives this
	/// component.
	/// </summary>
	private static SDKConnector.PayType _payType;

	private string _channelLabel = string.Empty;

	private string _appKey = "";

	private MD5CryptoServiceProvider _md5Provider = new MD5CryptoServiceProvider();

	private GameVersion1 _gameVersionOld = new GameVersion1(2, 9, 230);

	private float loginStartTime;

	private string _uintNameCache = string.Empty;

	private string _callbackInfoCache = string.Empty;

	private string _extInfoCache = string.Empty;

	/// <summary>
	/// Static; written only through SetFacebookUrl.
	/// </summary>
	private static string _facebookUrl;

	private static bool isHaveNewHFMsg;

	private static Callback<bool, string> mv;

	/// <summary>
	/// Subscribes to GameInitEvent before starting the native SDK, so OnGameInit can report the
	/// loaded statistic; GameInitializer's instance must already exist when this component wakes.
	/// </summary>
	private void Awake()
	{
		GameInitializer singleton = Singleton<GameInitializer>.Instance;
		singleton.GameInitEvent += OnGameInit;
		InitSDK();
	}

	private void InitSDK()
	{
		// Every native call here follows this pattern: the using blocks dispose the class and
		// instance wrappers right after the call, so no Java handle is kept between calls.
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("Init");
			}
		}
	}

	/// <summary>
	/// Must run after GameManager has its MainPlayer and RechargeMgr, because both are dereferenced
	/// to attach handlers; calling it twice attaches each handler twice, since += does not check
	/// for duplicates.
	/// </summary>
	public void Init()
	{
		_channelLabel = GetChannelLabel();
		GameManager singleton = Singleton<GameManager>.Instance;
		singleton.GameStartEvent += OnGameStart;
		singleton.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;
		singleton.RechargeMgr.OnRechargeSuccessEvent += OnRechargeSuccessEvent;
		LoginManager singleton2 = Singleton<LoginManager>.Instance;
		singleton2.OnLoginResultEvent += OnLoginResultEvent;
	}

	/// <summary>
	/// Only GameManager itself is null-checked, so its MainPlayer and RechargeMgr must still exist
	/// at teardown; the other two singletons are tested through their bool conversion.
	/// </summary>
	private void OnDestroy()
	{
		GameManager singleton = Singleton<GameManager>.Instance;
		if (singleton != null)
		{
			singleton.GameStartEvent -= OnGameStart;
			singleton.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;
			singleton.RechargeMgr.OnRechargeSuccessEvent -= OnRechargeSuccessEvent;
		}
		GameInitializer singleton2 = Singleton<GameInitializer>.Instance;
		if ((bool)singleton2)
		{
			GameInitializer gameInitializer = singleton2;
			gameInitializer.GameInitEvent -= OnGameInit;
		}
		LoginManager singleton3 = Singleton<LoginManager>.Instance;
		if ((bool)singleton3)
		{
			singleton3.OnLoginResultEvent -= OnLoginResultEvent;
		}
	}

	/// <summary>
	/// Only level changes produce a LevelUp role report; other attribute changes are ignored.
	/// </summary>
	private void OnPlayerAttributeChange(PlayerAttributeType type, int value)
	{
		if (type == PlayerAttributeType.Level)
		{
			SendRoleInfo(RoleInfoType.LevelUp);
		}
	}

	private void OnGameInit()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				// The literal 2 matches StatisticsEventType.GameLoaded.
				androidJavaObject.Call("SendStatisticsEvent", 2);
			}
		}
	}

	/// <summary>
	/// Only successful recharges report PaySuccess (1); a failed result sends nothing to the SDK.
	/// </summary>
	private void OnRechargeSuccessEvent(RechargeResult result)
	{
		if (result.isSuccess)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("orderId", result.orderId);
			dictionary.Add("amount", ((int)result.currencyAmount).ToString());
			dictionary.Add("commodityId", result.commodityId.ToString());
			JsonMapper.ToJson(dictionary);
			using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
			{
				using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
				{
					androidJavaObject.Call("SendStatisticsEvent", 1);
				}
			}
		}
	}

	private void OnLoginResultEvent(LoginResult result)
	{
		// LoginSuccess (3) is reported and logged only for a platform login that is not a
		// reconnect login.
		if (result == LoginResult.PlatformLoginSuccess && !Singleton<LoginManager>.Instance.IsReconnectLogin)
		{
			using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
			{
				using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
				{
					androidJavaObject.Call("SendStatisticsEvent", 3);
				}
			}
			HttpLogMgr.SendLog(HttpLogType.BeforeGameInfo, "sdk更新登录成功状态");
		}
	}

	/// <summary>
	/// Requests the Google Play public key. The sign and time come from a single GetMD5Sign call
	/// and must travel together, because the sign is computed over that timestamp. The body goes
	/// into the shared Global.defaultStringBuilder, which is cleared first so earlier content does
	/// not end up in it, giving
	/// sign=&lt;hash&gt;&amp;gameKey=&lt;alias&gt;&amp;time=&lt;seconds&gt;.
	/// </summary>
	public static void InitGoogleInitMHelper()
	{
		string time = string.Empty;
		string value = SDKTools.GetMD5Sign(out time);
		string url = string.Format("{0}/public_googleplay_sshg10", Singleton<LoginManager>.Instance.loginServerURL);
		StringBuilder stringBuilder = Global.defaultStringBuilder;
		stringBuilder.Clear();
		stringBuilder.AppendFormat("sign={0}", value);
		stringBuilder.AppendFormat("&gameKey={0}", AppConst.GAME_ALIAS);
		stringBuilder.AppendFormat("&time={0}", time);
		// The body string is taken before the request starts, so later reuse of the shared builder
		// cannot change it.
		Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(url, OnHttpGooglePayPublicKeyReslut, stringBuilder.ToString());
	}

	/// <summary>
	/// A transport failure only logs a warning. On success, the response must be JSON with a code
	/// field. Code "0" appends the data field to a fixed prefix and hands it, with RechargeMgr's
	/// Google product info string, to InitMHelper; any other code is only logged.
	/// </summary>
	private static void OnHttpGooglePayPublicKeyReslut(bool isSuccess, string responseContent)
	{
		if (!isSuccess)
		{
			UnityEngine.Debug.LogWarning("OnHttpGooglePayPublicKeyReslut result :" + isSuccess);
			return;
		}
		string allCommidityGoogleProductInfo = Singleton<GameManager>.Instance.RechargeMgr.GetAllCommidityGoogleProductInfo();
		JsonData jsonData = JsonMapper.ToObject(responseContent);
		string text = jsonData["code"].ToString();
		if (text == "0")
		{
			using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
			{
				using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
				{
					androidJavaObject.Call("InitMHelper", "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PREFIX" + jsonData["data"].ToString(), allCommidityGoogleProductInfo);
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log("SDKConnector::OnHttpGooglePayPublicKeyReslut failed! reslutCode is:" + text);
		}
	}

	/// <summary>
	/// Role info is sent only for the initializing start: CreatePlayer (2) when LoginManager
	/// reports a successful character creation, otherwise Login (1).
	/// </summary>
	private void OnGameStart(bool isInit)
	{
		if (!isInit)
		{
			return;
		}
		if (Singleton<LoginManager>.Instance.IsCreatePlayerSuccess)
		{
			SendRoleInfo(RoleInfoType.CreatePlayer);
		}
		else
		{
			SendRoleInfo(RoleInfoType.Login);
		}
	}

	/// <summary>
	/// During an automatic reconnect, customparams is ignored and the quick login path replaces the
	/// full SDK login.
	/// </summary>
	public void Login(string customparams)
	{
		if (Singleton<LoginManager>.Instance.IsReconnectAutoLogin)
		{
			LoginRapidly();
			return;
		}
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("Login", customparams);
			}
		}
	}

	private void LoginRapidly()
	{
		loginStartTime = Time.realtimeSinceStartup;
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("LoginRapidly");
			}
		}
	}

	public void Logout(string reason = "")
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("Logout");
			}
		}
	}

	public void Exit()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("QuitGame");
			}
		}
	}

	public void ReleaseResource()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("ReleaseResource");
			}
		}
	}

	/// <summary>
	/// Rebuilds the shared _customDict on each call. The Clear is required because Dictionary.Add
	/// throws on a key already present, so a second report would fail without it. Gang id, name and
	/// level stay 0, empty and 0 unless LoginManager has a gang leader name, in which case they
	/// come from GangMgr's detail. The type is sent as its enum number, so LevelUp becomes "4".
	/// </summary>
	private void SendRoleInfo(RoleInfoType roleInfoType)
	{
		_customDict.Clear();
		PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int serverId = playerInfo.ServerId;
		long accountId = playerInfo.AccountId;
		string playerName = playerInfo.PlayerName;
		long playerId = playerInfo.PlayerId;
		int playerLevel = playerInfo.PlayerLevel;
		int charge = playerInfo.Charge;
		int soul = playerInfo.Soul;
		int gold = playerInfo.Gold;
		int vipLevel = playerInfo.VipLevel;
		int exp = playerInfo.Exp;
		// The (int) cast drops any fractional part of the fight ability before it is reported.
		int num = (int)Singleton<GameManager>.Instance.MainPlayer.FightAbility;
		string gangLeaderAccountName = Singleton<LoginManager>.Instance.GangLeaderAccountName;
		int num2 = 0;
		long num3 = 0L;
		string text = string.Empty;
		if (!string.IsNullOrEmpty(gangLeaderAccountName))
		{
			GangDetailInfo gangDetail = Singleton<GameManager>.Instance.GangMgr.GangDetail;
			num2 = gangDetail.Level;
			GangInfo info = gangDetail.Info;
			num3 = info.GangId;
			text = info.Name;
		}
		_customDict.Add("type", ((int)roleInfoType).ToString());
		_customDict.Add("serverid", serverId.ToString());
		_customDict.Add("accountid", accountId.ToString());
		_customDict.Add("playername", playerName.ToString());
		_customDict.Add("playerid", playerId.ToString());
		_customDict.Add("playerlevel", playerLevel.ToString());
		_customDict.Add("platformid", Singleton<LoginManager>.Instance.PlatformId);
		_customDict.Add("rolecreatetime", Singleton<LoginManager>.Instance.RoleCreateTime.ToString());
		_customDict.Add("chargenum", charge.ToString());
		_customDict.Add("soulnum", soul.ToString());
		_customDict.Add("goldnum", gold.ToString());
		_customDict.Add("viplevel", vipLevel.ToString());
		_customDict.Add("experience", exp.ToString());
		_customDict.Add("gangid", num3.ToString());
		_customDict.Add("gangname", text.ToString());
		_customDict.Add("ganglevel", num2.ToString());
		_customDict.Add("gangleaderid", gangLeaderAccountName.ToString());
		_customDict.Add("power", num.ToString());
		// servername falls back to "default" when LoginManager has no entry for the player's
		// server id, so the key is always present in the JSON.
		ServerInfo serverInfo = Singleton<LoginManager>.Instance.GetServerInfo(serverId);
		if (serverInfo != null)
		{
			_customDict.Add("servername", serverInfo.name);
		}
		else
		{
			_customDict.Add("servername", "default");
		}
		// Serialized as a flat JSON object whose values are all strings.
		string json = JsonMapper.ToJson(_customDict);
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("SendRoleInfo", json);
			}
		}
	}

	/// <summary>
	/// Static, so it needs no instance; the five arguments go to the native Pay method unchanged
	/// and in this order.
	/// </summary>
	public static void Pay(int total, int productId, int cnt, string callbackInfo, string callbackUrl)
	{
		UnityEngine.Debug.Log("-------------------go to sdk ------------------------");
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("Pay", total, productId, cnt, callbackInfo, callbackUrl);
			}
		}
	}

	public void OpenAppSorceUrl()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("SDKOpenUrl", "app");
			}
		}
	}

	public static void SetFacebookUrl(string url)
	{
		_facebookUrl = url;
	}

	/// <summary>
	/// The link is downloaded each time by the getUrl coroutine rather than taken from a stored
	/// value.
	/// </summary>
	public void OpenFaceBookUrl()
	{
		StartCoroutine(getUrl());
	}

	/// <summary>
	/// Appends the file name directly to GameServerURL, so that URL must end with a path separator.
	/// Only when the download has no error and a non-empty body is the body passed to SDKOpenUrl
	/// under the "fb" tag; otherwise the error is logged.
	/// </summary>
	private IEnumerator getUrl()
	{
		string url = Singleton<LoginManager>.Instance.GameServerURL + "agent_open_url.txt";
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
		{
			UnityEngine.Debug.Log("SDKConnector OpenFaceBookUrl " + _facebookUrl);
			using (AndroidJavaClass _jc = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
			{
				using (AndroidJavaObject _jo = _jc.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
				{
					_jo.Call("SDKOpenUrl", "fb", www.text);
				}
			}
		}
		else
		{
			UnityEngine.Debug.Log(string.Format("OpenFaceBookUrl  error:{0}", www.error));
		}
	}

	private void OnLogout(string msg)
	{
		PlatformUtil.OnLogout(msg);
	}

	public void UpdatePayType()
	{
	}

	/// <summary>
	/// Forwards every pause and resume to the native side with the paused flag.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("OnApplicationPause", paused);
			}
		}
	}

	/// <summary>
	/// Sends a QuitGame (8) role report at quit, which still requires MainPlayer's PlayerInfo to be
	/// available.
	/// </summary>
	private void OnApplicationQuit()
	{
		SendRoleInfo(RoleInfoType.QuitGame);
	}

	/// <summary>
	/// Parses the SDK's login JSON. Every key read here must exist and hold a string, because the
	/// LitJson indexer and the explicit string casts throw otherwise. The uid is logged, then the
	/// values go to PlatformUtil.OnLogin in that method's own argument order.
	/// </summary>
	private void OnLoginSuccess(string msg)
	{
		JsonData jsonData = JsonMapper.ToObject(msg);
		string text = (string)jsonData["username"];
		string userId = (string)jsonData["uid"];
		string channelId = (string)jsonData["channelid"];
		string goodsId = (string)jsonData["productcode"];
		string token = (string)jsonData["token"];
		string text2 = (string)jsonData["channeluid"];
		string customParams = (string)jsonData["customparams"];
		string channelLabel = (string)jsonData["channellabel"];
		HttpLogMgr.SendLog(HttpLogType.LoginResult, "sdk登录成功!", 0, string.Empty, userId);
		PlatformUtil.OnLogin(userId, channelId, token, goodsId, channelLabel, text, customParams);
	}

	private void OnLoginFailed(string msg)
	{
		HttpLogMgr.SendLog(HttpLogType.LoginFailed, "sdk登录失败!");
	}

	/// <summary>
	/// Quits directly through QuitGameUtil with the true flag; the message is not read.
	/// </summary>
	private void OnNo3rdExiterProvide(string msg)
	{
		QuitGameUtil.QuitGame(true);
	}

	private void OnQuitGame(string msg)
	{
		PlatformUtil.OnQuitGame();
	}

	/// <summary>
	/// Acts only on the Tencent platform; on any other platform the message is ignored. productid
	/// must be a JSON integer and the other fields strings. type goes through Enum.Parse, which
	/// accepts a member name or a number, so "WeChat" and "1" both yield 1, while an unknown name
	/// throws.
	/// </summary>
	private void OnPaySuccess(string msg)
	{
		if (PlatformUtil.IsTencentPlatform())
		{
			JsonData jsonData = JsonMapper.ToObject(msg);
			int productId = (int)jsonData["productid"];
			string openId = (string)jsonData["openid"];
			string openKey = (string)jsonData["openkey"];
			string payToken = (string)jsonData["paytoken"];
			string amt = (string)jsonData["amount"];
			string zoneId = (string)jsonData["zoneid"];
			string pfKey = (string)jsonData["pfkey"];
			string pf = (string)jsonData["pf"];
			int payType = (int)Enum.Parse(typeof(TencentPayType), (string)jsonData["type"]);
			RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
			rechargeMgr.ReqRechargeTencentSuccess(openId, openKey, payToken, productId, amt, zoneId, pf, pfKey, payType);
		}
	}

	private void OnPayFailed()
	{
	}

	/// <summary>
	/// Maps "0", "1" and "2" to ApplePay, GooglePay and SDKInPay; any other string leaves the
	/// previous _payType in place. The raw value is logged only when Global.DEBUG is set.
	/// </summary>
	private void OnPayType(string type)
	{
		if (Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("SDKPayType: " + type);
		}
		if (type == "0")
		{
			_payType = PayType.ApplePay;
		}
		else if (type == "1")
		{
			_payType = PayType.GooglePay;
		}
		else if (type == "2")
		{
			_payType = PayType.SDKInPay;
		}
	}

	public void ShowUserCenter()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("ShowCenter");
			}
		}
	}

	/// <summary>
	/// Fixed label; Init caches it in _channelLabel.
	/// </summary>
	public string GetChannelLabel()
	{
		return "pf_android_hg";
	}

	public bool CanPurchase()
	{
		return true;
	}

	/// <summary>
	/// A null or empty reason is replaced by localized string 46 before the one-button alert opens.
	/// </summary>
	public void RechargeClosedNotice(string reason)
	{
		if (string.IsNullOrEmpty(reason))
		{
			reason = LanUtil.GetLanStr(46);
		}
		Singleton<AlertMgr>.Instance.OpenYesPanel(reason, null);
	}

	/// <summary>
	/// Same fallback as RechargeClosedNotice, using localized string 47.
	/// </summary>
	public void LoginClosedNotice(string reason)
	{
		if (string.IsNullOrEmpty(reason))
		{
			reason = LanUtil.GetLanStr(47);
		}
		Singleton<AlertMgr>.Instance.OpenYesPanel(reason, null);
	}

	public void ShimingResult(string result)
	{
	}

	/// <summary>
	/// Sends server id, player name, player id, level and VIP level, each as a string and in that
	/// order, to SDKOpenService; MainPlayer's PlayerInfo must exist.
	/// </summary>
	public static void OpenService()
	{
		UnityEngine.Debug.Log("SDKConnector::OpenService");
		PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		string text = playerInfo.ServerId.ToString();
		string text2 = playerInfo.PlayerName;
		string text3 = playerInfo.PlayerId.ToString();
		string text4 = playerInfo.PlayerLevel.ToString();
		string text5 = playerInfo.VipLevel.ToString();
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("SDKOpenService", text, text2, text3, text4, text5);
			}
		}
	}

	/// <summary>
	/// Static flag. Each assignment, even one that does not change the value, calls
	/// OnAiHelpStateChange on the main scene panel when one exists.
	/// </summary>
	public static bool IsHaveNewHFMsg
	{
		get
		{
			return isHaveNewHFMsg;
		}
		set
		{
			isHaveNewHFMsg = value;
			if (MainScenePanel.Instance != null)
			{
				MainScenePanel.Instance.OnAiHelpStateChange();
			}
		}
	}

	/// <summary>
	/// Any notification sets the flag to true; the message text is not inspected.
	/// </summary>
	public void OnAiHelpDidReceiveNotification(string msg)
	{
		UnityEngine.Debug.Log("SDKConnector::OnAiHelpDidReceiveNotification");
		IsHaveNewHFMsg = true;
	}

	public static void LogoutFaceBook()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				androidJavaObject.Call("FaceBookLogout");
			}
		}
	}

	/// <summary>
	/// A synchronous native query; returning from inside the using blocks still disposes both
	/// wrappers.
	/// </summary>
	public int GetPlatform()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				return androidJavaObject.Call<int>("GetPlatform");
			}
		}
	}

	public string GetNickName()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				return androidJavaObject.Call<string>("GetNickName");
			}
		}
	}

	/// <summary>
	/// Runs verification as a coroutine, so the web request does not block the caller.
	/// </summary>
	public void OnGoogleIabPurchaseFinishdSuccess(string msg)
	{
		StartCoroutine(YieldOnGoogleIabPurchaseFinishdSuccess(msg));
	}

	/// <summary>
	/// Posts the purchase to the verify endpoint with a fresh sign and time pair; msg must contain
	/// purchaseData, dataSignature and payload. purchaseData is re-serialized with ToJson so nested
	/// JSON is sent as JSON text, while the other two are sent through ToString.
	/// </summary>
	private IEnumerator YieldOnGoogleIabPurchaseFinishdSuccess(string msg)
	{
		string time = string.Empty;
		string md5signkey = SDKTools.GetMD5Sign(out time);
		string url = string.Format("{0}/buyverify_googleplay_sshg10", Singleton<LoginManager>.Instance.loginServerURL);
		JsonData data = JsonMapper.ToObject(msg);
		WWWForm form = new WWWForm();
		form.AddField("sign", md5signkey);
		form.AddField("gameKey", AppConst.GAME_ALIAS);
		form.AddField("time", time);
		form.AddField("purchaseData", data["purchaseData"].ToJson());
		form.AddField("dataSignature", data["dataSignature"].ToString());
		form.AddField("payload", data["payload"].ToString());
		WWW www = new WWW(url, form);
		yield return www;
		// The consume call runs as soon as the request completes, before the error or the result
		// code is examined.
		using (AndroidJavaClass _jc = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
		{
			using (AndroidJavaObject _jo = _jc.CallStatic<AndroidJavaObject>("getInstance", new object[0]))
			{
				_jo.Call("ConsumeGoogleGoogls");
			}
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log("SDKConnector::YieldOnGoogleIabPurchaseFinishdSuccess error");
		}
		else
		{
			JsonData result = JsonMapper.ToObject(www.text);
			string resultMsg = result["code"].ToString();
			UnityEngine.Debug.Log("SDKConnector::YieldOnGoogleIabPurchaseFinishdSuccess");
		}
	}

	public void OnGoogleConsumeFinished(string msg)
	{
		StartCoroutine(YieldOnGoogleConsumeFinished(msg));
	}

	/// <summary>
	/// Reports delivery of a consumed purchase. The order fields come from msg, where the SDK's
	/// lowercase productid becomes the form's productId; the account, server and player ids and the
	/// name come from the current main player. Only the result code is logged.
	/// </summary>
	private IEnumerator YieldOnGoogleConsumeFinished(string msg)
	{
		string time = string.Empty;
		string md5signkey = SDKTools.GetMD5Sign(out time);
		string url = string.Format("{0}/delivery_googleplay_sshg10", Singleton<LoginManager>.Instance.loginServerURL);
		Dictionary<string, string> customDict = new Dictionary<string, string>();
		PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
		int serverId = playerInfo.ServerId;
		long accId = playerInfo.AccountId;
		string playerName = playerInfo.PlayerName;
		long playerId = playerInfo.PlayerId;
		JsonData data = JsonMapper.ToObject(msg);
		WWWForm form = new WWWForm();
		form.AddField("sign", md5signkey);
		form.AddField("gameKey", AppConst.GAME_ALIAS);
		form.AddField("time", time);
		form.AddField("orderId", data["orderId"].ToString());
		form.AddField("productId", data["productid"].ToString());
		form.AddField("price", data["price"].ToString());
		form.AddField("payload", data["payload"].ToString());
		form.AddField("accountId", accId.ToString());
		form.AddField("serverId", serverId.ToString());
		form.AddField("playerId", playerId.ToString());
		form.AddField("playerName", playerName);
		WWW www = new WWW(url, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log("SDKConnector::YieldOnGoogleConsumeFinished error:" + www.error);
		}
		else
		{
			JsonData result = JsonMapper.ToObject(www.text);
			string resultMsg = result["code"].ToString();
			UnityEngine.Debug.Log("SDKConnector::YieldOnGoogleConsumeFinished  reslutCode is:" + resultMsg);
		}
	}

	/// <summary>
	/// Chosen by OnPayType from the string codes "0" to "2".
	/// </summary>
	public enum PayType
	{
		ApplePay = 0,
		GooglePay = 1,
		SDKInPay = 2
	}

	/// <summary>
	/// The values are powers of two and are sent as numbers in the type field of role reports.
	/// </summary>
	public enum RoleInfoType
	{
		None = 0,
		Login = 1,
		CreatePlayer = 2,
		LevelUp = 4,
		QuitGame = 8
	}

	/// <summary>
	/// The literal numbers passed to SendStatisticsEvent match these values.
	/// </summary>
	public enum StatisticsEventType
	{
		None = 0,
		PaySuccess = 1,
		GameLoaded = 2,
		LoginSuccess = 3
	}

	/// <summary>
	/// Parsed from the type field of Tencent payment results in OnPaySuccess.
	/// </summary>
	public enum TencentPayType
	{
		QQ = 0,
		WeChat = 1,
		Default = 2
	}
}
