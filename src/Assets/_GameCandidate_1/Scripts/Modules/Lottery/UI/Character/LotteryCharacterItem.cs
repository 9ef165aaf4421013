/*
 * Shows one hero in the preview grid: UpdateHeadInfo reads the hero's config, draws the head at
 * its default growth level, sets the name and shows at most one of the two captain badges, chosen
 * by rarity.
 */
using UnityEngine;

/// <summary>
/// 奖池英雄格子
/// </summary>
public class LotteryCharacterItem : MonoBehaviour 
{
    public CharacterHeadIcon headIcon;      //英雄头像
    public UILabel nameLabel;              //英雄名字
    
    public UISprite captainIcon;          //队长
    public UISprite superCaptainIcon;     //超级队长
    
    void Awake()
    {
        if (headIcon == null || nameLabel == null ||
            captainIcon == null || superCaptainIcon == null)
        {
            if (Global.DEBUG) Debug.LogWarning("LotteryCharacterItem bind error");
            return;
        }
    }

    public void UpdateHeadInfo(int charId)
    {
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        // An unknown id leaves the previous head, name and badges in place.
        if (config == null) return;

        int defaultGrowthLevel = ExceedGrowthMgr.GetDefaultGrowthLevel(charId);

        headIcon.UpdateHead(charId, 0, defaultGrowthLevel, true);
        nameLabel.text = LanUtil.GetLanStr(config.Name);

        // The config's GrowthLevel is read as a rarity; any value other than Captain or
        // SuperCaptain hides both badges.
        CharacterRarity rarityType = (CharacterRarity)config.GrowthLevel;
        if (rarityType == CharacterRarity.Common)
        {
            captainIcon.gameObject.SetActive(false);
            superCaptainIcon.gameObject.SetActive(false);
        }
        else
        {
            captainIcon.gameObject.SetActive(rarityType == CharacterRarity.Captain);
            superCaptainIcon.gameObject.SetActive(rarityType == CharacterRarity.SuperCaptain);
        }
    }
}
