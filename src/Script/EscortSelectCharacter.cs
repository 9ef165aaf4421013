/*
 * Keeps three head slots and an ability label in step with the escort character selection. Start
 * subscribes to the selection manager's change event, the escort manager's fight-character event,
 * the random button and each head's click, and OnDestroy removes all but the button subscription.
 * InitDiscoveryCharacterStatus clears the heads, passes escort candidates and already used
 * characters to SelectCharacterMgr, and opens the selection panel if the escort panel is open. It
 * then refreshes the ability text. Later selection changes come through OnSelectCharacterChanged,
 * which updates EscortMgr and fills or empties a head slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscortSelectCharacter : MonoBehaviour
{
    public List<EscortSelectHead> headList;
    public UILabel abilityValue;
    public UIButton btnRandom;

    /// <summary>
    /// Candidate ids, refilled from EscortMgr.EscortCharList on every init; the same list object is
    /// reused.
    /// </summary>
    List<int> _discoveryCharacters = new List<int>();
    /// <summary>
    /// Used characters wrapped as CharacterExtra entries flagged as used, rebuilt on every init.
    /// </summary>
    List<CharacterExtra> _usedCharactes = new List<CharacterExtra>();

    void Start()
    {
        // Exactly three heads are expected, matching the selection limit of 3 passed to
        // SelectCharacterMgr.Init; the check only logs, and only in debug builds.
        if (headList == null || headList.Count != 3
            || abilityValue == null || btnRandom == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("EscortSelectCharacter is not bind properly!");
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        gameMgr.EscortMgr.EscortFightCharChangedEvent += OnEscortFightCharChanged;
        EventDelegate.Add(btnRandom.onClick, OnRandomClick);

        for (int i = 0; i < headList.Count; i++)
        {
            headList[i].onClickHead += OnCharacterHeadClick;
        }
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The manager is checked for null before its events are unsubscribed; the head
        // subscriptions are removed either way.
        if (gameMgr != null)
        {
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
            gameMgr.EscortMgr.EscortFightCharChangedEvent -= OnEscortFightCharChanged;
        }

        for (int i = 0; i < headList.Count; i++)
        {
            headList[i].onClickHead -= OnCharacterHeadClick;
        }
    }

    //随机按钮点击事件
    void OnRandomClick()
    {
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        // On success the whole selection is rebuilt from EscortMgr, which also clears the heads;
        // on failure a localized tip is shown and nothing else changes.
        if (escortMgr.RandomSelectCharacters())
        {
            InitSelectCharacterManager();
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101524), null);
        }
    }

    /// <summary>
    /// 角色头像被点击事件
    /// </summary>
    /// <param name="charId"></param>
    void OnCharacterHeadClick(int charId)
    {
        // Deselection is left to SelectCharacterMgr; the slot itself is cleared only when its
        // change event reaches OnSelectCharacterChanged.
        Singleton<GameManager>.Instance.SelectCharacterMgr.UnselectCharacter(charId);
    }

    void OnSelectCharacterChanged(int charId, SelectState state)
    {
        // Selection events are handled only while the escort panel is open; otherwise neither
        // EscortMgr nor the heads change.
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
            return;

        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        // Any state other than Select is treated as a removal.
        if (state == SelectState.Select)
        {
            escortMgr.AddCharacter(charId);
            AddCharacterHead(charId);
        }
        else
        {
            escortMgr.RemoveCharacter(charId);
            RemoveCharacterHead(charId);
        }
    }

    void OnEscortFightCharChanged()
    {
        // The ability label is refreshed only while the escort panel is open.
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
            return;

        UpdateCurSeletedCharactesStatus();
    }
    /// <summary>
    /// 显示可选角色
    /// </summary>
    public void InitDiscoveryCharacterStatus()
    {
        // Selection is reset first, then the ability text is read from EscortMgr.
        InitSelectCharacterManager();
        UpdateCurSeletedCharactesStatus();
    }

    void InitSelectCharacterManager()
    {
        //清除已选中角色
        for (int i = 0; i < headList.Count; i++)
        {
            // Id 0 marks an empty slot; AddCharacterHead and RemoveCharacterHead both depend on
            // it.
            headList[i].UpdateHead(0, 0, 0);
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortMgr escortMgr = gameMgr.EscortMgr;

        _discoveryCharacters.Clear();
        _discoveryCharacters.AddRange(escortMgr.EscortCharList);

        List<int> usedCharactes = escortMgr.EscortMainDetailInfo.GetUsedCharactes();
        _usedCharactes.Clear();
        for (int i = 0; i < usedCharactes.Count; i++)
        {
			// Each field of the local struct is assigned before it is added. The hp value 1f and
			// state None are fixed for every used entry.
			CharacterExtra characterExtra;
			characterExtra.isUsed = true;
			characterExtra.hp = 1f;
			characterExtra.charId = usedCharactes[i];
			characterExtra.state = CharacterExtraState.None;
			_usedCharactes.Add(characterExtra);
        }

        SelectCharacterMgr selectCharacterMgr = gameMgr.SelectCharacterMgr;
		// A selection limit of 3 matches the three head slots.
		selectCharacterMgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit, _discoveryCharacters, _usedCharactes, false, false, 3);

		UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.EscortPanel))
        {
            uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null, null);
        }
    }

    void UpdateCurSeletedCharactesStatus()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        EscortMgr escortMgr = gameMgr.EscortMgr;
        // The ability is rounded up before formatting, e.g. 1234.2 becomes 1235.
        abilityValue.text = string.Format(LanUtil.GetLanStr(3606), Mathf.CeilToInt(escortMgr.EscortFightAbility));
    }

    private void AddCharacterHead(int characterId)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            EscortSelectHead escortHead = headList[i];
            // The first empty slot takes the character; if all three are filled, the id gets no
            // head.
            if (escortHead.CharacterId == 0)
            {
                Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(characterId);
                escortHead.UpdateHead(characterId, character.Stage, character.GrowthLevel);
                break;
            }
        }
    }

    private void RemoveCharacterHead(int characterId)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            EscortSelectHead escortHead = headList[i];
            // Only the first slot holding the id is cleared; an id that is not shown changes
            // nothing.
            if (escortHead.CharacterId == characterId)
            {
                escortHead.UpdateHead(0, 0, 0);
                break;
            }
        }
    }
}
