/*
 * A static front end that routes game calls to whichever channel SDK connector the build is set up
 * for. InitSDK must run first: it reads the platform config text, creates a GameObject that
 * persists across scenes, and adds an SDKConnector or LengJingConnector to it. Login, Logout,
 * QuitGame, ReleaseResource and HandleOpenUrl then call that connector without a null check. The
 * On* methods relay results to LoginManager or GameManager. For payments, ChosePayType asks a
 * server whether to open Xsolla or Google Play, and GooglePay sends a signed request to the login
 * server and passes the returned data to SDKConnector.Pay.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.Linq;

/// <summary>
/// 是否调用渠道sdk的相关接口
/// </summary>
public class PlatformUtil
{
    /// <summary>
    /// Also serves as the channel label whenever no connector exists.
    /// </summary>
    public const string DEFAULT = "pf_android_default";
    public const string LOGOUT_SWITCH_ACCOUNT = "SwitchAccount";
    public const string TENCENT_PLATFORM = "pf_android_tencent";
    public const string BAIDU_PLATFORM = "pf_android_baidu";
    public const string UC_PLATFORM = "pf_android_uc";
    public const string Q360_PLATFORM = "pf_android_360";
    public const string HUAWEI_PLATFORM = "pf_android_huawei";
    public const string JINLI_PLATFORM = "pf_android_jingli";
    public const string KUPAD_PLATFORM = "pf_kupad";
    public const string TT_PLATFORM = "pf_tt";
    public const string VIVO_PLATFORM = "pf_android_vivo";
    public const string ZHISHANG_PLATFORM = "pf_zhishang";
    public const string YUMI_PLATFORM = "pf_yumi";
    public const string CHUJIAN_PLATFORM = "pf_android_chujian";
    public const string ANFENG_PLATFORM = "pf_anfeng";
    public const string LINYOU_PLATFORM = "pf_linyou";
    public const string XIONGMAOWAN_PLATFORM = "pf_xiongmaowan";
    public const string YOUMI_PLATFORM = "pf_youmi";
    public const string PENGYOUWAN_PLATFORM = "pf_pyw";
    public const string PAPA_PLATFORM = "pf_papa";
    public const string YIJIE_PLATFORM = "pf_yijie";
    public const string KR_IOS_PLATFORM = "pf_en_msyl_ios_kr_obb";
    public const string KR_ANDROID_PLATFORM = "pf_android_hg";
    /// <summary>
    /// The text loaded from this path must be a Platform member name, such as "SDK" or "LengJing".
    /// </summary>
    public const string PLATFORM_CONFIG = "Config/PlatformConfig";
    /// <summary>
    /// The text asset read by LoadChannelConfig, holding the channel labels for which recharge is
    /// closed.
    /// </summary>
    public const string CHANNEL_CONFIG = "ChannelConfig";
    public const string CHUJIAN_IOS_PLATFORM = "pf_ios_chujian";
    public const string FACEBOOK_PLATFORM = "pf_facebook";

    public const string LOGINTYPE_GOOGLE = "google";  
    public const string LOGINTYPE_FACEBOOK = "facebook";  
    public const string LOGINTYPE_QQ = "QQ";  
    public const string LOGINTYPE_WECHAT = "Wechat";

    /// <summary>
    /// Null until SetPayTypeURL is called. While it is null or empty, ChosePayType goes straight to
    /// GooglePay.
    /// </summary>
    static string payTypeURL = null;

    public static void SetPayTypeURL(string _payTypeURL) {
        payTypeURL = _payTypeURL;
    }

    public static string GetPayTypeURL() {
        return payTypeURL;
    }

    public static Platform platform = Platform.Default;

    private static bool _isSwitchAccount = false;

    public static string rechargeCallBackUrl = string.Empty;

    /// <summary>
    /// 使用的平台
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// 无平台，开发调试用
        /// </summary>
        Default = 0,

        /// <summary>
        /// 冷静平台
        /// </summary>
        LengJing = 1,

        /// <summary>
        /// 渠道SDK
        /// </summary>
        SDK = 2,

        /// <summary>
        /// 无平台（同 Default）：账号密码登录
        /// </summary>
        None = Default,
    }

    /// <summary>
    /// Created once and kept across scene loads. It hosts the connector component.
    /// </summary>
    private static GameObject _sdkObject = null;
    private static GameObject _catchExceptionObject = null;
    private static SDKConnectorInterface _sdkConnector = null;
    /// <summary>
    /// Starts empty, so IsRechargeOpen returns true for every label until LoadChannelConfig
    /// replaces this list.
    /// </summary>
    private static List<string> _closeRechargeChannelList = new List<string>();

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public static void InitSDK()
    {
        // Repeated InitSDK calls reuse the same host object.
        if (_sdkObject == null)
        {
            _sdkObject = new GameObject("SDK_Object");
            GameObject.DontDestroyOnLoad(_sdkObject);
        }
        // Reset first, so a missing or empty config leaves Default and attaches no connector.
        platform = Platform.Default;
        string content = ResourceManager.LoadTextFile(PLATFORM_CONFIG, ".txt", true);
        if (string.IsNullOrEmpty(content)==false) {
            // Enum.Parse is case-sensitive and also accepts numbers. "SDK" and "2" both give
            // Platform.SDK, and "None" gives Default.
            platform = (Platform)Enum.Parse(typeof(Platform), content);
        }
        Debug.LogFormat("---InitSDK platform:{0}----", platform);
        // Only SDK and LengJing get a connector. Default leaves _sdkConnector unchanged, which is
        // null on the first call.
        if (platform == Platform.SDK)
        {
            _sdkConnector = _sdkObject.AddComponent<SDKConnector>();
        }
        else if (platform == Platform.LengJing)
        {
            _sdkConnector = _sdkObject.AddComponent<LengJingConnector>();
        }

        // Created once and kept across scenes, with an AdaptiveListener component attached.
        if (Adapter_Go == null) 
        {
            Adapter_Go = new GameObject("Adapter_Go");
            AdaptiveListener listener = Adapter_Go.AddComponent<AdaptiveListener>();
            GameObject.DontDestroyOnLoad(Adapter_Go);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        // Does nothing until InitSDK has attached a connector.
        if (_sdkObject == null || _sdkConnector == null)
        {
            return;
        }

        _sdkConnector.Init();
    }

    private static void LoadChannelConfig()
    {
        // Expects a JSON array of strings. For example, ["pf_android_uc"] makes IsRechargeOpen
        // return false for that exact label.
        var content = Singleton<ResourceManager>.Instance.LoadTextAsset(CHANNEL_CONFIG);
        _closeRechargeChannelList = JsonMapper.ToObject<List<string>>(content);
    }

    public static void Login(string param = "")
    {
        // Requires a connector from InitSDK. Log id 4 marks the SDK login step, and OnLogin later
        // sends id 6.
        _sdkConnector.Login(param);

        HttpLogMgr.SendLog(4, "sdk登录", 0, string.Empty);
    }

    /// <summary>
    /// Logs the server-verification step, then passes every field unchanged to LoginManager.
    /// </summary>
    public static void OnLogin(string userId, string channel, string token, string productCode, 
        string channelLabel, string userName, string customParams)
    {
        HttpLogMgr.SendLog(6, "登录自己服务器验证", 0, string.Empty);
        Singleton<LoginManager>.Instance.OnLogin(userId, channel, token, productCode, channelLabel, userName, customParams);
    }

    public static void Logout(string reason = "")
    {
        _sdkConnector.Logout(reason);
    }

    /// <summary>
    /// The reason argument is ignored.
    /// </summary>
    public static void OnLogout(string reason = "") {
        Singleton<LoginManager>.Instance.OnLogout();
    }

    /// <summary>
    /// 显示sdk的用户中心
    /// </summary>
    public static void ShowUserCenter()
    {
        if (_sdkConnector != null)
            _sdkConnector.ShowUserCenter();
        // This warning depends only on Global.DEBUG, not on whether a connector handled the call.
        if (Global.DEBUG)
        {
            Debug.LogWarning("no platform support show user center");
        }
    }

    /// <summary>
    /// 检查充值能否开启
    /// </summary>
    public static bool IsRechargeOpen()
    {
        // Uses an exact match. IsTencentPlatform and IsChujianIosPlatform use a substring match
        // instead.
        string lableName = GetChannelLabel();
        if (_closeRechargeChannelList.Contains(lableName))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 充值
    /// </summary>
    public static void Recharge(int total,int productId,int cnt,string unitname)
    {
		
    }

    public static void QuitGame()
    {
        // Asks the connector to exit. OnQuitGame is the separate path to GameManager.
        _sdkConnector.Exit();
    }

    public static void OnQuitGame()
    {
        Singleton<GameManager>.Instance.OnQuitGame();
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public static void ReleaseResource()
    {
        _sdkConnector.ReleaseResource();
    }

    /// <summary>
    /// 获取渠道标识，初始化完成后调用
    /// </summary>
    public static string GetChannelLabel()
    {
        // Before InitSDK, or on the Default platform, the label is always DEFAULT.
        if (_sdkConnector == null)
        {
            Debug.LogFormat("PlatformUtil _sdkConnector is null  GetChannelLabel:{0} ",DEFAULT);
            return DEFAULT;
        }
        return _sdkConnector.GetChannelLabel();
    }


    /// <summary>
    /// 1 游戏app评价地址,2 Facebook主页
    /// </summary>
    /// <param name="t"></param>
    public static void HandleOpenUrl(int t)
    {
        // Any value other than 1 or 2 does nothing.
        if (t == 1)
        {
            _sdkConnector.OpenAppSorceUrl();
        }
        else if (t == 2)
        {
            _sdkConnector.OpenFaceBookUrl();
        }
    }

    /// <summary>
    /// _sdkConnector是否存在
    /// </summary>
    /// <returns></returns>
    public static bool IsEnabled()
    {
        // True only after InitSDK has chosen SDK or LengJing.
        if (_sdkConnector == null)
        {
            return false;
        }

        return true;
    }

    public static bool CanPurchase()
    {
        return true;
    }

    public static bool IsTencentPlatform()
    {
        string channel = GetChannelLabel();
        // Matches by substring, so "pf_android_tencent_x" also counts. Without a connector the
        // label is DEFAULT, so the result is false.
        return channel.Contains(TENCENT_PLATFORM);
    }

    /// <summary>
    /// 是不是 储剑ios渠道
    /// </summary>
    /// <returns></returns>
    public static bool IsChujianIosPlatform() {
        string channel = GetChannelLabel();
        return channel.Contains(CHUJIAN_IOS_PLATFORM);
    }

    public static bool IsQQPlatform() {
        // This local of type ePlatform hides the static field platform, which is of type Platform.
        ePlatform platform = GetPlatform();
        return platform == ePlatform.QQ;
    }

    public static bool IsWXPlatform() {
        ePlatform platform = GetPlatform();
        return platform == ePlatform.Weixin;
    }

    /// <summary>
    /// Mirrors the integer the connector's GetPlatform returns: 0 none, 1 QQ, 2 Weixin.
    /// </summary>
    public enum ePlatform {
        None = 0,
        QQ,
        Weixin
    }

    public static void UpdatePayType() {

    }

    static ePlatform GetPlatform() {
        if (_sdkConnector == null)
            return ePlatform.None;

        // An integer outside 0..2 becomes an unnamed value, so IsQQPlatform and IsWXPlatform both
        // return false.
        return (ePlatform)_sdkConnector.GetPlatform();
    }

    public static string GetNickName()
    {
        // Non-Tencent channels return empty before the connector is checked.
        if (!IsTencentPlatform())
        {
            return string.Empty;
        }

        if (_sdkConnector == null)
        {
            return string.Empty;
        }

        return _sdkConnector.GetNickName();
    }

    public static GameObject Adapter_Go;

    /// <summary>
    /// 选择支付类型
    /// </summary>
    /// <param name="productId"></param>
    public static void ChosePayType(int productId) {
        // Without a pay-type URL, the choice is Google Play with no server round trip.
        string url = GetPayTypeURL();
        if (!string.IsNullOrEmpty(url)) {
            Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(url, (bool isSuccess, string content) =>
            {
                Debug.Log(string.Format("SDKConnector::ChosePayType content is {0}   true for false is:{1}", content, content.ToLower().IndexOf("true") != -1));
                // isSuccess is not read, and the choice rests only on the body. Any
                // case-insensitive "true" anywhere, such as {"xsolla":TRUE}, opens Xsolla.
                if (content.ToLower().IndexOf("true") != -1)
                {
                    XsollaStoreSDK.OpenPaystation(productId);
                }
                else
                {
                    GooglePay(productId);
                }
            }, string.Empty);
        }
        else {
            GooglePay(productId);
            
        }
       
    }

    public static void GooglePay(int productId) {

        // The login server base URL plus a fixed Google Play payload path.
        string loginUrl = string.Format("{0}/payload_googleplay_sshg10", Singleton<LoginManager>.Instance.loginServerURL);

        //获取md5签名需要的参数
        string time = string.Empty;
        // Returns the signature and, through the out parameter, the time value it used. Both are
        // sent so the server can check them.
        string Md5Sign = SDKTools.GetMD5Sign(out time);



        //组装post参数
        StringBuilder arguments = Global.defaultStringBuilder;
        // This StringBuilder is shared, so it is cleared first. Its ToString is evaluated when
        // StartHttpRequest is called, so later reuse does not change the sent body.
        arguments.Clear();
        // Builds a form body like sign=<md5>&gameKey=<alias>&time=<time>.
        arguments.AppendFormat("sign={0}", Md5Sign);
        arguments.AppendFormat("&gameKey={0}", AppConst.GAME_ALIAS);
        arguments.AppendFormat("&time={0}", time);


        Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(loginUrl, (bool isSuccess, string content) =>
        {
            Debug.Log(string.Format("SDKConnector::OnHttpGooglePayPublicKey Reslut content is {0}", content));
            JsonData json = JsonMapper.ToObject(content);

            // The code is compared as a string: a JSON 0 gives "0". Any other code ends the flow
            // without calling Pay.
            string code = json["code"].ToString();

            if (code == "0")
            {
                Debug.Log("sdkConnector.pay is working");
                //调用渠道sdk下单
                SDKConnector.Pay(0, productId, 0, json["data"].ToString(), string.Empty);
            }
        }, arguments.ToString());  
    }
}
