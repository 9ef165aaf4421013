using UnityEngine;

/// <summary>
/// appStore处理类
/// </summary>
public class AppleStoreManager : Singleton<AppleStoreManager>
{
    //充值回调地址
    public string rechargeCallbackUrl;

	public AppleStoreManager()
	{ 
	 
	}
}
