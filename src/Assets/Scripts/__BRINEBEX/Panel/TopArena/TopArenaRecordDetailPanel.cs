/*
 * On each open, the parameter is taken as a record id and the matching record is looked up in
 * TopArenaMgr.FightRecords. Both sides and the result text are then drawn, each side represented
 * by its first character.
 */
using UnityEngine;

/// <summary>
/// 巅峰竞技场一条战斗记录的详情(打开参数为记录 id)：双方的信息和比分
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRecordDetailPanel : MonoBehaviour
{
    public TopArenaInfoController self;
    public TopArenaInfoController opponent;
    public UILabel labelResult;

    void Awake()
    {
        GetComponent<OpenClosePanel>().OnOpenStartEvent += OnPanelOpenStart;
    }

    /// <summary>段位的描述：format 中填入段位的名字</summary>
    public static string GetGrandingDescription(int granding, string format)
    {
        return string.Format(format, LanUtil.GetLanStr(TopArenaMgr.GetTopArenaConfig(granding).LevelName));
    }

    private void OnPanelOpenStart(object param)
    {
        // The parameter must be a boxed long; a boxed int would throw InvalidCastException when
        // unboxed.
        long recordId = (long)param;
        TopArenaFightRecord record = Singleton<GameManager>.Instance.TopArenaMgr.FightRecords.Find(r => r.RecordId == recordId);
        if (record == null)
        {
            // An unknown id leaves the previous contents on screen.
            return;
        }
        labelResult.text = record.Result;
        SetFighter(self, record.MyCharacter);
        SetFighter(opponent, record.OppoCharacter);
    }

    private static void SetFighter(TopArenaInfoController controller, TopArenaFightersInfo info)
    {
        // First character of the first team; both lists must be non-empty.
        ArenaFightCharacterInfo character = info.GetOpponentCharacterInfos()[0].GetOppoCharacters()[0];
        controller.UpdateTopArenaInfo(info.PlayerName, info.PlayerLevel, info.ServerName, character.CharacterId, character.CharacterStageLevel,
            character.GrowthLevel, GetGrandingDescription(info.Grade, LanUtil.GetLanStr(104508)), string.Format(LanUtil.GetLanStr(104507), info.Score));
    }
}
