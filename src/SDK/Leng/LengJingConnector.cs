using UnityEngine;
using System.Text;
using LitJson;

/// <summary>
/// 冷静sdk对接
/// </summary>
public class LengJingConnector : MonoBehaviour ,SDKConnectorInterface
{
    private static bool _isLoginSuccess = false;
    private static string _userId;
    private static string _userName;
    private static string _channelId;
    private static string _token;
    private static string _productCode;
    private static string _channelLabel;
    private static string _customParams;

    private void Awake()
    {
        InitSDK();
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GameStartEvent -= OnGameStart;
        }
    }

    private void OnGameStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        PlayerBaseInfo playerInfo = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        int serverId = playerInfo.ServerId;
        string roleName = playerInfo.PlayerName;
        int roleLevel = playerInfo.PlayerLevel;
        string serverName = Singleton<LoginManager>.Instance.CurServer.name;
        //渠道需求
        //userid 玩家账号唯一ID
        //rolename 玩家所创建角色的名称
        //rolelevel 角色等级
        //zoneId 角色所在的服务器ID
        //zoneName 角色所在的服务器名称
        //balance 现有的元宝数（可数值类型参数需传入数字类型，可允许数值为 0，不可为空）
        //vip VIP ID（默认传入 1）
        //partyName 公会（帮派）名（默认为空，如无该项游戏无需传入）
        SetExtData("enterServer", _userId, roleName, roleLevel, serverId, serverName, 0, 1, "无帮派");
        SetExtData("createRole", _userId, roleName, roleLevel, serverId, serverName, 0, 1, "无帮派");
        SetExtData("levelUp", _userId, roleName, roleLevel, serverId, serverName, 0, 1, "无帮派");
    }

    // 登录成功
    private void onLoginSuccess(string msg)
    {
        //将json字符串转化成json格式数据
        JsonData jsonObj = JsonMapper.ToObject(msg);
        string username = (string)jsonObj["username"];
        string uid = (string)jsonObj["uid"];
        string channelId = (string)jsonObj["channelid"];
        string productCode = (string)jsonObj["productcode"];
        string token = (string)jsonObj["token"];
        string channelUId = (string)jsonObj["channeluid"];
        string customParams = (string)jsonObj["customparams"];
        string channelLabel = (string)jsonObj["channellabel"];

        _userId = uid;
        _userName = username;
        _channelId = channelId;
        _token = token;
        _productCode = productCode;
        _channelLabel = channelLabel;
        _customParams = customParams;

        if (Global.LOG)
        {
            Debug.Log(new StringBuilder().Append(" username:").Append(username).Append(" uid:").Append(uid).Append(" channelid:").Append(channelId).Append(" productcode:").Append(productCode).Append(" channeluid:").Append(channelUId).Append(" customparams:").Append(customParams).Append(" channellabel:").Append(channelLabel).ToString());
        }

        _isLoginSuccess = true;
        PlatformUtil.OnLogin(uid, channelId, token, productCode, channelLabel, _userName, _customParams);
    }

    //登录失败
    private void onLoginFailed(string msg)
    {
        JsonData jsonObj = JsonMapper.ToObject(msg);
        string failTips = (string)jsonObj["failtips"];
        string customParams = (string)jsonObj["customparams"];
        if (Global.LOG)
        {
            Debug.Log(new StringBuilder().Append(msg).Append(" failtips:").Append(failTips).Append(" customparmas:").Append(customParams).ToString());
        }
    }

    private void ClearLoginCache()
    {
        _userId = null;
        _userName = null;
        _channelId = null;
        _token = null;
        _productCode = null;
        _channelLabel = null;
    }

    //登出成功
    private void onLogout(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onLogout" + msg);
        }
        _isLoginSuccess = false;
        ClearLoginCache();
        PlatformUtil.OnLogout(msg);
    }

    //充值成功
    private void onChargeSuccess(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onChargeSuccess=" + msg);
        }
    }

    //充值失败
    private void onChargeFail(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onChargeFail=" + msg);
        }
    }

    //支付成功
    private void onPaySuccess(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onPaySuccess=" + msg);
        }
    }

    //支付失败
    private void onPayFail(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onPayFail=" + msg);
        }
    }

    public void InitSDK()
    {
        if (Global.LOG)
        {
            Debug.Log("LengJing initialized");
        }
    }

    public void Init()
    {
        Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
    }

    public void ShowUserCenter()
    {
    }

    public bool CanPurchase()
    {
        return true;
    }

    public int GetPlatform()
    {
        return 0;
    }

    public string GetNickName()
    {
        return string.Empty;
    }

    //登录
    public void Login(string customparams)
    {
        if (Singleton<LoginManager>.Instance.IsReconnectAutoLogin && !string.IsNullOrEmpty(_userId))
        {
            LoginRapidly();
            return;
        }

#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Login", customparams);
            }
        }
#endif
    }

    private void LoginRapidly()
    {
        _isLoginSuccess = true;
        PlatformUtil.OnLogin(_userId, _channelId, _token, _productCode, _channelLabel, _userName, _customParams);
    }

    //充值
    public void charge(string itemName, int unitPrice, int defaultCount, string callBackInfo, string callBackUrl)
    {
        if (_isLoginSuccess)
        {
#if UNITY_ANDROID 
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("charge", itemName, unitPrice, defaultCount, callBackInfo, callBackUrl);
                }
            }
#endif
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LengJing charge,please login first");
            }
        }
    }

    //购买
    public void Pay(int total, int productId, string unitName, int count, string callbackInfo, string callbackUrl)
    {
        if (_isLoginSuccess)
        {
#if UNITY_ANDROID 
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("pay", total, unitName, count, callbackInfo, callbackUrl);
                }
            }
#endif
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LengJing pay, please login first");
            }
        }
    }

    //退出游戏设备账号
    public void Logout(string customparams)
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Logout", customparams);
            }
        }
#endif
    }

    //游戏中角色数据更新，进入游戏，角色等级升级时调用
    private void SetExtData(string id, string roleId, string roleName, int roleLevel, int zoneId, string zoneName, int balance, int vip, string partyName)
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("setExtData", id, roleId, roleName, roleLevel, zoneId, zoneName, balance, vip, partyName);
            }
        }
#endif
    }

    public string GetChannelLabel()
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string label = jo.Call<string>("getChannelLabel");
                return label;
            }
        }
#else
        return string.Empty;
#endif
    }

    public void Exit()
    {
        exit();
    }

    public void ReleaseResource()
    {
        releaseResource();
    }

    private void exit()
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("exit");
            }
        }
#endif
    }

    private void showAndroidToast(string info)
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("showToast", info);
            }
        }
#endif
    }

    private string getManifestData(string name)
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string token = jo.Call<string>("getMainifestMetaData", name);
                return token;
            }
        }
#else
        return string.Empty;
#endif
    }

    private void releaseResource()
    {
#if UNITY_ANDROID 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("releaseResource");
            }
        }
#endif
    }

    private void onGameExit(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onGameExit" + msg);
        }
        QuitGameUtil.QuitGame(true);
    }

    private void onChannelExit(string msg)
    {
        if (Global.LOG)
        {
            Debug.Log("onChannelExit" + msg);
        }
        PlatformUtil.OnQuitGame();
    }

    public void OpenAppSorceUrl()
    {
    }

    public void OpenFaceBookUrl()
    {
    }
}
