/*
 * Fills one row of the character win-rate ranking from a CharacterRankingBean. The head icon and
 * localized character name are always set; UpdateRankInfo then branches on FightTime to write
 * either the ranking figures or a shared placeholder through DefaultCharacterData. Both branches
 * format through the shared Global.defaultStringBuilder, clearing it before each label.
 */
using System.Text;
using UnityEngine;

public class CharacterWinRankItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel rankNumLab;
    public UILabel fightNumLab;
    public UILabel characterNameLab;
    public UILabel fightRatioLab;
    public UILabel winRatioLab;
    /// <summary>
    /// Shows the size of the rank change; upObj and downObj carry its direction.
    /// </summary>
    public UILabel upOrDownLab;
    public GameObject upObj;
    public GameObject downObj;

    void Awake()
    {
        // A missing binding only logs a warning in debug builds; the component is not disabled,
        // and later calls still use the same fields.
        if (headIcon == null ||
            rankNumLab == null ||
            fightNumLab == null ||
            characterNameLab == null ||
            fightRatioLab == null ||
            winRatioLab == null ||
            upOrDownLab == null ||
            upObj == null ||
            downObj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterWinRankItem bind error");
            }

            return;
        }
    }

    /// <summary>
    /// rankId is the 1-based position supplied by the panel, not a field of the bean, so it is the
    /// rank shown in rankNumLab.
    /// </summary>
    public void UpdateRankInfo(int rankId, CharacterRankingBean rank)
    {
        int growthLevel = ExceedGrowthMgr.GetDefaultGrowthLevel(rank.CharacterId);
        // The second argument is fixed at 0, and the growth level is the character's default from
        // ExceedGrowthMgr.
        headIcon.UpdateHead(rank.CharacterId, 0, growthLevel, true);
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(rank.CharacterId);
        characterNameLab.text = LanUtil.GetLanStr(characterConfig.Name);
        // With FightTime zero or less, every stat label gets the placeholder text instead of the
        // ratios.
        if (rank.FightTime > 0)
        {
            // The builder is shared, so it is cleared before each format, and ToString copies the
            // text out before the next Clear reuses it.
            StringBuilder sb = Global.defaultStringBuilder;
            sb.Clear();
            rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), rankId).ToString();

            sb.Clear();
            fightNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6903), rank.FightTime).ToString();

            sb.Clear();
            // Ratios arrive scaled by 10000; for example, a FightTimeRatio of 2534 becomes 0.2534f
            // before formatting.
            float fightRatio = rank.FightTimeRatio * 0.0001f;
            fightRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6904), fightRatio).ToString();

            sb.Clear();
            float winRatio = rank.WinRatio * 0.0001f;
            winRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6902), winRatio).ToString();

            // A DeltaRank of 0 hides the change label. A DeltaRank of 3 shows "3" with upObj, and
            // -3 shows "3" with downObj.
            if (rank.DeltaRank == 0)
            {
                upOrDownLab.gameObject.SetActive(false);
            }
            else
            {
                upOrDownLab.gameObject.SetActive(true);
                upOrDownLab.text = Mathf.Abs(rank.DeltaRank).ToString();
                upObj.SetActive(rank.DeltaRank > 0);
                downObj.SetActive(rank.DeltaRank < 0);
            }
        }
        else
        {
            DefaultCharacterData();
        }
    }

    /// <summary>
    /// Writes string 6809 into each of the four stat labels through their usual format strings,
    /// then hides the rank-change label.
    /// </summary>
    private void DefaultCharacterData()
    {
        StringBuilder sb = Global.defaultStringBuilder;

        string defaultStr = LanUtil.GetLanStr(6809);
        sb.Clear();
        rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), defaultStr).ToString();

        sb.Clear();
        fightNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6903), defaultStr).ToString();

        sb.Clear();
        fightRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6904), defaultStr).ToString();

        sb.Clear();
        winRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6902), defaultStr).ToString();

        upOrDownLab.gameObject.SetActive(false);
    }
}
