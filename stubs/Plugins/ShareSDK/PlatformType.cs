// Stand-in for ShareSDK's platform list (cn.sharesdk.unity3d.PlatformType): the platforms the
// game offers to share to.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QZone,
        QQ,
        WechatSession,
        WechatMoments,
    }
}
