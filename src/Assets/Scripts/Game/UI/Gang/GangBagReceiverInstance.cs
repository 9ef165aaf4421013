/*
 * Fills one receiver row with a member name, gold amount, 1-based position number and bag-type
 * icon; Awake only checks the bindings and logs in debug builds.
 */
using UnityEngine;

public class GangBagReceiverInstance : MonoBehaviour 
{
	#region public members
    public UILabel playerNameLabel;
    public UILabel rewardCountLabel;
    public UILabel numberLabel;
    public UISprite bagTypeIconSprite;
    #endregion

    #region private members
    private int _index;
    public int Index
    {
        get { return _index; }
    }
    #endregion

    #region mono
	void Awake ()
    {
        if (playerNameLabel == null
            || rewardCountLabel == null
            || bagTypeIconSprite == null
            || numberLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
	}
	#endregion
    #region public
    public void SetReceiverInfo(int index, int bagType, GangBagReceiveInfo info)
    {
        _index = index;

        playerNameLabel.text = string.Format(LanUtil.GetLanStr(4836), info.MemberName);
        rewardCountLabel.text = string.Format(LanUtil.GetLanStr(5912), info.Gold);
        // The shown number is index + 1, so index 0 displays as 1.
        numberLabel.text = string.Format(LanUtil.GetLanStr(4843), (_index + 1));

        int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.GangBagType, bagType);
        ResourceConfig config = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out config);
        // If no icon resource is found, the sprite keeps whatever atlas and sprite name it already
        // had.
        if (res != null)
        {
            bagTypeIconSprite.atlas = config.IconAtlas;
            bagTypeIconSprite.spriteName = res.iconSprite;
        }
    }
    #endregion
}
