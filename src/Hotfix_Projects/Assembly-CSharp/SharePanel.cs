/*
 * Turns four button clicks into share requests through ShareMgr, one for each ShareSDK platform:
 * QQ zone, QQ, WeChat chat and WeChat moments.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SharePanel : MonoBehaviour {
	
	public UIButton btnQQzone;
	public UIButton btnQQfriend;
	public UIButton btnWeChatfriend;
	public UIButton btnWeCharFriendCircle;
	
	
	void Awake()
	{
		EventDelegate.Add(btnQQzone.onClick, OnQQzoneClick);
		EventDelegate.Add(btnQQfriend.onClick, OnQQfriendClick);
		EventDelegate.Add(btnWeChatfriend.onClick, OnWeChatfriendClick);
		EventDelegate.Add(btnWeCharFriendCircle.onClick, OnWeCharFriendCircleClick);
	}
	
	void OnDestroy()
	{
	
	}

	void OnQQzoneClick()
	{
		Singleton<ShareMgr>.Instance.Share(cn.sharesdk.unity3d.PlatformType.QZone);
	}
	
	void OnQQfriendClick()
	{
		Singleton<ShareMgr>.Instance.Share(cn.sharesdk.unity3d.PlatformType.QQ);
	}
	
	void OnWeChatfriendClick()
	{
		Singleton<ShareMgr>.Instance.Share(cn.sharesdk.unity3d.PlatformType.WechatSession);
	}
	
	void OnWeCharFriendCircleClick()
	{
		Singleton<ShareMgr>.Instance.Share(cn.sharesdk.unity3d.PlatformType.WechatMoments);
	}

	public void ClosePanel()
	{
		// Closing goes through MainSceneUIManager and does nothing when no such scene manager
		// exists.
		var mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
		if(mainSceneUIMgr != null)
		{
			mainSceneUIMgr.ClosePanel(PanelType.SharePanel);
		}
	}
}
