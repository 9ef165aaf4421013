/*
 * Fills one row of a character power ranking, either from a ranking entry or from a character id
 * alone. UpdateRankInfo writes the head icon, the localized character name, the gang, the player
 * name with VIP level, the power and the award points into the labels. DefaultRankInfo fills the
 * same labels but puts one shared placeholder string in the player-specific fields. Both build
 * their text in the shared Global.defaultStringBuilder and clear it before each use.
 */
using UnityEngine;
using System.Text;

public class CharacterPowerRankItem : MonoBehaviour
{

    #region Members
    public CharacterHeadIcon headIcon;

    public UILabel characterNameLab;
    public UILabel playerNameAndVipLab;
    public UILabel gangNameLab;

    public UILabel powerLab;
    public UILabel rewardLab;


    public UISprite backgroundSpr;

    #endregion

    void Awake()
    {
        // The binding check only logs a warning, and only when Global.DEBUG is set; the early
        // return skips nothing else.
        if (headIcon == null || playerNameAndVipLab == null || gangNameLab == null || powerLab == null || rewardLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("CharacterPowerRankItem bind error");
            return;
        }
    }

    public void UpdateRankInfo(CharacterFightingRankBean characterInfo)
    {
        headIcon.UpdateHead(characterInfo.CharacterId, characterInfo.StageLevel, characterInfo.GrowthLevel, true);
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterInfo.CharacterId);
        characterNameLab.text = LanUtil.GetLanStr(characterConfig.Name);
        // The builder is shared global state, so it is cleared before each format; otherwise text
        // left by an earlier caller would be prefixed to the label.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // A null or empty gang name falls back to the placeholder string 6809, the same one
        // DefaultRankInfo uses, inside the gang format.
        if (string.IsNullOrEmpty(characterInfo.GangName))
        {
            gangNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6916), LanUtil.GetLanStr(6809)).ToString();
        }
        else
        {
            gangNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6916), characterInfo.GangName).ToString();
        }
        sb.Clear();
        playerNameAndVipLab.text = sb.AppendFormat(LanUtil.GetLanStr(6919), characterInfo.PlayerName, characterInfo.VipLevel).ToString();
        sb.Clear();
        powerLab.text = sb.AppendFormat(LanUtil.GetLanStr(6915), characterInfo.Fighting).ToString();
        sb.Clear();
		// Award points come from the rank manager rather than from the entry, so every row shows
		// the same value.
		rewardLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), Singleton<GameManager>.Instance.CharacterRankMgr.CharacterPowerAwardPoint).ToString();

        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        // A row whose PlayerId matches the main player's id gets color 67; every other row gets
        // 66, the color DefaultRankInfo always uses.
        int colorType = (characterInfo.PlayerId == playerId) ? 67 : 66;
        backgroundSpr.color = Singleton<ColorConfig>.Instance.GetColor(colorType);
    }

    /// <summary>
    /// Used for characters without a ranking entry: the head is shown at stage 0 with the
    /// character's default growth level, and player name, gang and power use the placeholder.
    /// </summary>
    public void DefaultRankInfo(int charId)
    {
        int growthLevel = ExceedGrowthMgr.GetDefaultGrowthLevel(charId);
        headIcon.UpdateHead(charId, 0, growthLevel, true);

        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        characterNameLab.text = LanUtil.GetLanStr(characterConfig.Name);
        string defaultStr = LanUtil.GetLanStr(6809);
        playerNameAndVipLab.text = defaultStr;
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        gangNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6916), defaultStr).ToString();
        sb.Clear();
		powerLab.text = sb.AppendFormat(LanUtil.GetLanStr(6915), defaultStr).ToString();
        sb.Clear();
        rewardLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), Singleton<GameManager>.Instance.CharacterRankMgr.CharacterPowerAwardPoint).ToString();

        backgroundSpr.color = Singleton<ColorConfig>.Instance.GetColor(66);
    }
}
