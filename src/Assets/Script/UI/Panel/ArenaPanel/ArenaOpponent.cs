/*
 * Previews one arena opponent. RefreshOpponentInfo fills the name, rank, fighting ability, gang
 * and level labels, then stores the info. SelectOpponent raises OnSelectOpponent with the stored
 * player id, so it needs a prior refresh with non-null info.
 */
using UnityEngine;

/// <summary>
/// 选择对手预览
/// </summary>
public class ArenaOpponent : MonoBehaviour
{
    public UILabel opponentName;
    public UILabel opponentRank;
    public UILabel opponentAbility;
    public UILabel opponentGangName;
    public UILabel labelPlayerLevel;

    public delegate void OnSelect(long id);
    public event OnSelect OnSelectOpponent;


    private ArenaOpponentInfo _opponentInfo;
    // Use this for initialization
    void Start()
    {
        if (opponentName == null || opponentRank == null || opponentAbility == null || opponentGangName == null || labelPlayerLevel == null)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("GameObject " + gameObject.name + " ArenaOpponent not bind properly!");
            return;
        }
    }

    /// <summary>
    /// 刷新对手信息
    /// </summary>
    public void RefreshOpponentInfo(ArenaOpponentInfo opponentInfo)
    {
        // A null input leaves both the labels and the stored info unchanged.
        if (opponentInfo == null)
            return;

        opponentName.text = opponentInfo.PlayerName;

        System.Text.StringBuilder stringBuilder = Global.defaultStringBuilder;
        stringBuilder.Clear();
        stringBuilder.AppendFormat(LanUtil.GetLanStr(2520), opponentInfo.Rank);
        opponentRank.text = stringBuilder.ToString();

        int ability = ArenaMgr.GetFightAbility(opponentInfo.GetOppoCharacterInfos());
        stringBuilder.Clear();
        stringBuilder.AppendFormat(LanUtil.GetLanStr(2521), ability);
        opponentAbility.text = stringBuilder.ToString();

        // A null or empty gang name falls back to a fixed no-gang text.
        if (!string.IsNullOrEmpty(opponentInfo.GangName))
        {
            opponentGangName.text = string.Format(LanUtil.GetLanStr(2548), opponentInfo.GangName);
        }
        else
        {
            opponentGangName.text = LanUtil.GetLanStr(2549);
        }
        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(3814), opponentInfo.PlayerLevel);
        // The info is stored only after every label has been filled.
        _opponentInfo = opponentInfo;
    }

    public void SelectOpponent()
    {
        if (OnSelectOpponent != null)
        {
            OnSelectOpponent(_opponentInfo.PlayerId);
        }
    }
}
