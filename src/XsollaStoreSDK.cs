using UnityEngine;
public class XsollaStoreSDK
{
    static Callback<bool, string> _getTokenCallBack;
    public static void OpenPaystation(int productId)
    {
        RechargeBaseInfo baseInfo = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(productId);
        string skuId = baseInfo.ExtProductId1;
        if (string.IsNullOrEmpty(skuId))
        {
            Debug.LogError("XsollaStoreManager::OpenPaystation sku id is null");
            return;
        }

        //获取Token
        string getTokenUrl = string.Format("{0}/getToken_xsolla_sshg", Singleton<LoginManager>.Instance.loginServerURL);
        PlayerBaseInfo m_player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat("&accountId={0}", m_player.AccountId);
        sb.AppendFormat("&account={0}", Singleton<LoginManager>.Instance.PlatformId);
        sb.AppendFormat("&gameAlias={0}", AppConst.GAME_ALIAS);
        sb.AppendFormat("&serverId={0}", m_player.ServerId);
        sb.AppendFormat("&playerId={0}", m_player.PlayerId);
        sb.AppendFormat("&productId={0}", productId);
        sb.AppendFormat("&sku={0}", skuId);

        Debug.Log("getToken to sshg:--------" + sb.ToString());
        Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(getTokenUrl, OnGetTokenCallback, sb.ToString());
    }
    //获取到token后的回调
    private static void OnGetTokenCallback(bool isSuccess, string content)
    {
        Debug.Log("XsollaStoreManager::OnGetTokenCallback");
        if (isSuccess == false)
        {
            Debug.Log("XsollaStoreManager::OnGetTokenCallback is failed!");
            return;
        }
        Debug.Log("OnGetTokenCallback:token received");
        LitJson.JsonData jsonValue = LitJson.JsonMapper.ToObject(content);
        string token = jsonValue["data"].ToString();
#if UNITY_ANDROID
        using (AndroidJavaClass cls = new AndroidJavaClass("com.taldedex.sfkr.sdk.SDKManager"))
        using (AndroidJavaObject obj = cls.CallStatic<AndroidJavaObject>("getInstance"))
        {
            obj.Call("XsollaPay",token);
        }
#endif
    }
}
