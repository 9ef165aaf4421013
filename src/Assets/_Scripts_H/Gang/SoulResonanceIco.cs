/*
 * Shows a soul resonance's icon and level on a sprite and a label, or hides the icon when there is
 * no resonance.
 */
using UnityEngine;

/// <summary>
/// 魂共鸣图标：共鸣的图标(图标表 IconSystemId.SoulResonance)和等级，没有共鸣时为空
/// </summary>
public class SoulResonanceIco : MonoBehaviour
{
    public UISprite icon;
    public UILabel levelLabel;

    public void UpdateSoulResonance(int resonanceId, int level)
    {
        int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.SoulResonance, resonanceId);
        ResourceConfig config = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out config);
        // When no icon resource is found, the sprite keeps its previous atlas and sprite name but
        // is still shown.
        if (res != null)
        {
            icon.atlas = config.IconAtlas;
            icon.spriteName = res.iconSprite;
        }
        icon.gameObject.SetActive(true);
        // A level of 0 or below leaves the label blank.
        levelLabel.text = level > 0 ? level.ToString() : string.Empty;
    }

    /// <summary>队伍带的共鸣</summary>
    public void UpdateSoulResonance(SoulResonance soulResonance)
    {
        UpdateSoulResonance(soulResonance.SkillId, soulResonance.Level);
    }

    /// <summary>没有共鸣：空图标</summary>
    public void ResetEmptySkill()
    {
        icon.gameObject.SetActive(false);
        levelLabel.text = string.Empty;
    }
}
