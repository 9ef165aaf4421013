/*
 * SetOpponentData computes the team's rarity and fight ability and shows its first character's
 * portrait; the rarity is kept so a click can report through SelectEvent which team was chosen.
 */
using UnityEngine;

/// <summary>
/// 巅峰竞技场对手的一支队伍(同一品阶的武将)：队伍的战力和第一个武将，点击选择这支队伍作为下一场的对手
/// </summary>
public class TopArenaOpponent : MonoBehaviour
{
    public UILabel labelFightAbility;
    public PortraitController portrait;
    public UIButton btnSelect;

    public event Callback<CharacterRarity> SelectEvent;

    /// <summary>
    /// Stays None until SetOpponentData runs, and a click before that reports None.
    /// </summary>
    private CharacterRarity _rarity = CharacterRarity.None;

    void Awake()
    {
        EventDelegate.Add(btnSelect.onClick, OnSelect);
    }

    public void SetOpponentData(TopArenaOpponentCharacterInfo team)
    {
        _rarity = TopArenaMgr.GetTeamRarity(team);
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(2521), ArenaMgr.GetFightAbility(team.GetOppoCharacters()));
        // Expects at least one character; the first one stands for the team.
        ArenaFightCharacterInfo character = team.GetOppoCharacters()[0];
        portrait.SetPortraitByCharacterId(character.CharacterId, character.CharacterStageLevel);
    }

    private void OnSelect()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_rarity);
        }
    }
}
