/*
 * Fills one player's arena card in a single call; grade and score arrive as ready-made strings,
 * while the level is wrapped in a localized format and the portrait is set from the character id
 * and stage.
 */
using UnityEngine;

/// <summary>
/// 巅峰竞技场中一方的信息：玩家名字、等级、服务器，展示的武将，段位和积分
/// </summary>
public class TopArenaInfoController : MonoBehaviour
{
    public UILabel labelPlayerName;
    public UILabel labelPlayerLevel;
    public UILabel labelServerName;
    public UILabel labelGranding;
    public UILabel labelScore;
    public PortraitController portrait;

    public void UpdateTopArenaInfo(string playerName, int playerLevel, string serverName, int characterId, int stage, int growthLevel,
                                   string gradeStr, string score)
    {
        labelPlayerName.text = playerName;
        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(3814), playerLevel);
        labelServerName.text = serverName;
        labelGranding.text = gradeStr;
        labelScore.text = score;
        // The portrait uses the stage as well as the id.
        portrait.SetPortraitByCharacterId(characterId, stage);
    }
}
