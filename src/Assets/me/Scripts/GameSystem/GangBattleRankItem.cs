/*
 * Fills one gang battle ranking row, either as a numbered rank or as the lucky-gang row. Both
 * paths begin with UpdateBaseInfo, which sets the flag, score, captain, gang name and a background
 * tint that marks the viewer's own gang. The paths then differ in the rank label, the reward
 * amounts and the top-rank tag, whose sprite names are read from
 * gangBattleRankPanel.topSpecialTagSprString.
 */
using System.Text;
using UnityEngine;

public class GangBattleRankItem : MonoBehaviour
{
    public GangFlagInfo gangFag;
    public UILabel rankNumLab;
    public UILabel gangNameLab;
    public UILabel gangScoreLab;
    public UILabel captainNameLab;
    public GameObject luckyObj;
    public UILabel gangContributionLab;
    public UILabel gangPointLab;
    public UISprite backgroundSpr;
    public UISprite topSpecialTagSpr;

    /// <summary>
    /// Needed for topSpecialTagSprString; UpdateRankInfo reads it on every call.
    /// </summary>
    public GangBattleRankPanel gangBattleRankPanel;

    void Awake()
    {
        if (gangFag == null ||
            rankNumLab == null ||
            gangNameLab == null ||
            gangScoreLab == null ||
            captainNameLab == null ||
            luckyObj == null ||
            gangContributionLab == null ||
            gangPointLab == null ||
            backgroundSpr == null ||
            topSpecialTagSpr == null ||
            gangBattleRankPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangBattleRankItem bind error");
            }

            return;
        }
    }

    /// <summary>
    /// rank is 1-based. Rows are reused for different entries, so luckyObj is switched off
    /// explicitly in case the row last showed the lucky gang.
    /// </summary>
    public void UpdateRankInfo(int rank, GangBattleRankBean rankInfo)
    {
        UpdateBaseInfo(rankInfo);

        luckyObj.SetActive(false);

        StringBuilder sb = Global.defaultStringBuilder;

        sb.Clear();
        rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), rank).ToString();

        //等級獎勵取得
        GangBattleAwardConfig gangBattleAwardConfig = CharacterRankMgr.GetGangBattleRankingAward(rank);
        sb.Clear();
        // Both reward labels use format 2004, filled from the award config for this rank.
        gangContributionLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), gangBattleAwardConfig.GangContribution).ToString();

        sb.Clear();
        gangPointLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), gangBattleAwardConfig.GangPoint).ToString();

        // A rank within the tag list gets the sprite at index rank - 1. With three sprite names,
        // rank 2 uses index 1 and rank 4 hides the tag.
        if (rank <= gangBattleRankPanel.topSpecialTagSprString.Count)
        {
            topSpecialTagSpr.gameObject.SetActive(true);
            topSpecialTagSpr.spriteName = gangBattleRankPanel.topSpecialTagSprString[rank - 1];
        }
        else
        {
            topSpecialTagSpr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For the lucky row, the rank number is replaced by text 4895, the top tag is hidden, and both
    /// rewards come from the manager's lucky values instead of a per-rank award config.
    /// </summary>
    public void UpdateLuckRankInfo(GangBattleRankBean rankInfo)
    {
        UpdateBaseInfo(rankInfo);

        luckyObj.SetActive(true);

        topSpecialTagSpr.gameObject.SetActive(false);

        CharacterRankMgr characterRankMgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        gangContributionLab.text = string.Format(LanUtil.GetLanStr(2004), characterRankMgr.LuckyGangContributionPoint);
        gangPointLab.text = string.Format(LanUtil.GetLanStr(2004), characterRankMgr.LuckyGangBuildPoint);

        rankNumLab.text = LanUtil.GetLanStr(4895);
    }

    private void UpdateBaseInfo(GangBattleRankBean rankInfo)
    {
        gangFag.Init(rankInfo.GangFlag);

        StringBuilder sb = Global.defaultStringBuilder;

        sb.Clear();
        gangScoreLab.text = sb.AppendFormat(LanUtil.GetLanStr(6928), rankInfo.GangScore).ToString();

        sb.Clear();
        captainNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6926), rankInfo.LeaderName).ToString();

        gangNameLab.text = rankInfo.GangName;

        // The tint defaults to SilverWhite and switches to GreenYellow only when the viewer has a
        // gang whose GangId equals this row's.
        int colorId = (int)ColorEnum.SilverWhite;

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm.GangMgr.HasGang)
        {
            long gangId = gm.GangMgr.GangDetail.Info.GangId;
            if (gangId == rankInfo.GangId)
            {
                colorId = (int)ColorEnum.GreenYellow;
            }
        }

        backgroundSpr.color = Singleton<ColorConfig>.Instance.GetColor(colorId);
    }
}
