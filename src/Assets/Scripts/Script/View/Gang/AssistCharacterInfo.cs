/*
 * Fills one row from a GangSupportCharacterInfo. It keeps the member's player id so the panel can
 * tell rows apart, looks up the member's name through the gang manager by that id, and formats the
 * fighting value with language string 4643.
 */
using UnityEngine;

/// <summary>
/// 帮派支援面板(GangAssistPanel)中一个成员支援的角色：角色头像、成员名字和角色战力
/// </summary>
public class AssistCharacterInfo : MonoBehaviour
{
    public CharacterHeadIcon headIcon = null;
    public UILabel playerName = null;
    public UILabel fightPower = null;

    private long _playerId;

    /// <summary>支援角色所属的成员</summary>
    public long PlayerId
    {
        get { return _playerId; }
    }

    public void SetInstance(GangSupportCharacterInfo info)
    {
        _playerId = info.PlayerId;
        CharacterSyncInfo syncInfo = info.BaseInfo;
        headIcon.UpdateHead(syncInfo.CharacterId, syncInfo.StageLevel, syncInfo.GrowthLevel, true);
        playerName.text = GameManager.Instance.GangMgr.GetGangMemberInfoByPlayerID(_playerId).Name;
        fightPower.text = string.Format(LanUtil.GetLanStr(4643), syncInfo.Fighting);
    }
}
