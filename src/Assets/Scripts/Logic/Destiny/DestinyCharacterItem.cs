/*
 * Shows one destiny entry in the character chooser. SetDestinyInfo combines the entry, the
 * player's own character and DestinyMgr state to fill a player portrait, a boss portrait and a win
 * marker, and it stores the entry's character id. SelectCharacter later raises OnSelectCharacter
 * with that stored id. The toggle looked up in Awake must exist before SetDestinyInfo runs.
 */
using UnityEngine;

public class DestinyCharacterItem : MonoBehaviour
{
    public delegate void OnSelect(int id);

    public event OnSelect OnSelectCharacter;

    public CharacterInfoController selfCharacter;

    public CharacterInfoController monsterCharacter;

    public UISprite winState;

    private UIToggle _destinyToggle;

    /// <summary>
    /// Set only by SetDestinyInfo, so it stays 0 until the first fill and SelectCharacter would
    /// report 0 before then.
    /// </summary>
    private int _charId;

    public int CharId
    {
        get { return _charId; }
    }

    private void Awake()
    {
        if (selfCharacter == null || monsterCharacter == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("selfHead not bind  or otherHead not bind");
            }
        }

        _destinyToggle = GetComponent<UIToggle>();
    }

    public void SetDestinyInfo(DestinyInfo info)
    {
        _charId = info.Character;
        GameManager gameManager = Singleton<GameManager>.Instance;

        DestinyMgr destinyMgr = gameManager.DestinyMgr;
        MainPlayer player = gameManager.MainPlayer;
        Character character = player.GetCharacterById(info.Character);
        // A character the player lacks, or one that is still locked, counts as not opened: its
        // portrait is disabled and shown at stage 0.
        bool ifCharacterOpened = character != null && character.IsUnlocked;

        int createCharacterId = destinyMgr.CharacterId;
        bool ifCharacterFinished = info.LastDifficulty > 0;
        winState.gameObject.SetActive(ifCharacterFinished);
        // Picks the difficulty whose config is shown: the recorded LastDifficulty when it is
        // positive, otherwise the manager's highest valid difficulty for this entry. For example,
        // LastDifficulty 3 shows difficulty 3's config.
        int checkDifficulty = ifCharacterFinished
            ? info.LastDifficulty
            : destinyMgr.GetMaxValidDifficulty(info);

        // The currently chosen character overrides that choice with the manager's FightDifficult
        // and switches its toggle on. This method never switches a toggle off.
        if (info.Character == createCharacterId)
        {
            _destinyToggle.value = true;
            checkDifficulty = destinyMgr.FightDifficult;
        }
        int characterStage = ifCharacterOpened ? character.Stage : 0;
        selfCharacter.IsEnabled = ifCharacterOpened;
        // When no config exists for this character and difficulty, both portraits keep whatever
        // they showed before.
        DestinyFightConfig destinyFightConfig = DestinyMgr.GetDestinyFightConfig(info.Character, checkDifficulty);
        if (destinyFightConfig != null)
        {
            selfCharacter.SetCharacter(destinyFightConfig.CharacterID, characterStage, character != null ? character.GrowthLevel : 0);

            int[] monsters = destinyFightConfig.MonsterID;

            // Only the first monster id is shown, at the boss stage that the fight setting gives
            // for this difficulty.
            if (monsters.Length > 0)
            {
                DestinyFightSetting setting = DestinyMgr.GetDestinyFightSetting();
                int bossStage = setting.GetBossStage(checkDifficulty);
                monsterCharacter.SetCharacter(monsters[0], bossStage, 0, 0);
            }
        }
    }

    public void SelectCharacter()
    {
        if (OnSelectCharacter != null)
        {
            OnSelectCharacter(_charId);
        }
    }
}
