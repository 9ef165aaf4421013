/*
 * Builds share content from the ShareConfig whose platform name matches the enum's name, then
 * hands it to the ShareSDK component added in Awake. The SDK reports back through OnShareResult,
 * which was registered there. Only failures are surfaced, as a tip.
 */
using System.Collections;
using cn.sharesdk.unity3d;

/// <summary>
/// 分享：按平台的分享配置(ShareConfig，按平台名)组成分享内容交给分享 SDK，SDK 回答分享的结果。
/// 分享失败(例如设备上没有该平台的应用)时提示 SDK 给出的原因。
/// </summary>
public class ShareMgr : Singleton<ShareMgr>
{
    private const string ERROR_MSG = "error_msg";

    private ShareSDK _shareSDK;

    protected override void Awake()
    {
        base.Awake();
        _shareSDK = gameObject.AddComponent<ShareSDK>();
        _shareSDK.shareHandler = OnShareResult;
    }

    public void Share(PlatformType platform)
    {
        ShareContent content = new ShareContent();
        // Without a matching config, the empty content is still passed to the SDK.
        ShareConfig config = Singleton<ConfigManager>.Instance.ShareConfig.GetShareConfigByPlatformName(platform.ToString());
        if (config != null)
        {
            content.title = LanUtil.GetLanStr(config.Title);
            // Only the first entry of Content and of HttpsImage is used. An empty array yields an
            // empty string.
            content.text = config.Content.Length > 0 ? LanUtil.GetLanStr(config.Content[0]) : string.Empty;
            content.url = LanUtil.GetLanStr(config.Url);
            content.imageUrl = config.HttpsImage.Length > 0 ? LanUtil.GetLanStr(config.HttpsImage[0]) : string.Empty;
        }
        _shareSDK.ShareContent(platform, content);
    }

    private void OnShareResult(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Fail)
        {
            // Shows the result table's error_msg entry when a table is present, otherwise the
            // platform name.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(result != null ? (string)result[ERROR_MSG] : type.ToString());
        }
    }
}
