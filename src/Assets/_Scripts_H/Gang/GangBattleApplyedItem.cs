/*
 * Fills one row of the gang battle applicant list. The panel calls SetApplyInfo, which writes
 * localized server, gang, player, power and score texts. It then fills a fixed set of character
 * head slots and soul resonance slots from the fighter info, and shows or hides the crown sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class GangBattleApplyedItem : MonoBehaviour
{
    public CharacterHeadIcon[] characterList = null;
    public List<SoulResonanceIco> selfSoulResonanceIcoList = null;
    public UILabel labelServerName = null;
    public UILabel labelPlayerName = null;
    public UILabel labelGangName = null;
    public UILabel labelFightPower = null;
    public UILabel labelScore = null;
    public UISprite crown = null;

    /// <summary>
    /// Missing bindings are only logged, and only in debug builds; Awake does not stop the object
    /// from being used.
    /// </summary>
    private void Awake()
    {
        if (null == labelPlayerName || null == labelGangName || null == labelFightPower
            || null== labelScore || null == crown)
        {
            if (Global.DEBUG) Debug.LogError("GangBattleApplyedItem component not bind!");
        }
    }

    public void SetApplyInfo(GangBattleFighterInfo info, string serverName, string gangName, int gangLevel, string crownSpriteName = null)
    {
        labelServerName.text = string.Format(LanUtil.GetLanStr(4890), serverName);
        labelGangName.text = string.Format(LanUtil.GetLanStr(4544), gangName, gangLevel);
        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4856), info.PlayerName, info.PlayerLevel);
        labelFightPower.text = string.Format(LanUtil.GetLanStr(4873), info.Fighting);
        // The score label also shows wins and losses, with losses derived as FightTimes -
        // WinTimes; for example, 5 fights with 3 wins shows 2 losses.
        int score = GangBattleMgr.GetFightScore(info);
        labelScore.text = string.Format(LanUtil.GetLanStr(4874), score, info.WinTimes, info.FightTimes - info.WinTimes);
        UpdateCharacterHead(info.GetFightCharacterInfos());
        UpdateSelfSoulResonanceList(info.GetSoulResonanceInfos());
        // A null or empty name hides the crown, so a reused row never keeps an earlier crown.
        if (!string.IsNullOrEmpty(crownSpriteName))
        {
            crown.gameObject.SetActive(true);
            crown.spriteName = crownSpriteName;
        }
        else
        {
            crown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Head slots past the end of the data are hidden; for example, 4 icons and 2 characters update
    /// icons 0 and 1 and hide icons 2 and 3.
    /// </summary>
    private void UpdateCharacterHead(List<GangBattleFightCharacterInfo> infoList)
    {
        for (int i = 0; i < characterList.Length; i++)
        {
            CharacterHeadIcon icon = characterList[i];
            bool isValid = i < infoList.Count;
            if (isValid)
            {
                GangBattleFightCharacterInfo info = infoList[i];
                icon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel, true);
            }
            icon.gameObject.SetActive(isValid);
        }
    }

    /// <summary>
    /// Unlike head slots, extra resonance slots stay visible and are cleared with ResetEmptySkill.
    /// </summary>
    private void UpdateSelfSoulResonanceList(List<GangBattleFightSoulResonanceInfo> list)
    {
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            if (i < list.Count)
            {
                GangBattleFightSoulResonanceInfo info = list[i];
                selfSoulResonanceIcoList[i].UpdateSoulResonance(info.ResonanceId, info.ResonanceLevel);
            }
            else
            {
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }
}
