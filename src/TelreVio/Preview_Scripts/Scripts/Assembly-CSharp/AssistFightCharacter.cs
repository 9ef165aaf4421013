/*
 * Draws the strip of deployed assist characters for one battle system, along with the lock markers
 * on its slots. SetFightSystem stores the type both here and on the manager, then redraws the
 * locks and heads. After that, the manager's change event redraws the heads only when it concerns
 * this type and the strip is active. A click on a head withdraws the character in that slot, and
 * the open handler opens the picker panel only when enough own characters exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssistFightCharacter : MonoBehaviour
{
    /// <summary>
    /// Head icons in slot order; slot i shows entry i of the deployed list.
    /// </summary>
    public List<CharacterHeadIcon> curAssistFightCharacterList;
    public List<UISprite> lockStateList;

    private BattleSystemType _curSystemType;

    void Awake()
    {
        GameManager.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssistFightCharacterChange;
    }
    
    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssistFightCharacterChange;
        }
    }

    void OnAssistFightCharacterChange(BattleSystemType type)
    {
        if(_curSystemType != type || !gameObject.activeInHierarchy)
        {
            return;
        }

        UpdateFightCharacter();
    }

    void UpdateLockState()
    {
        if (lockStateList.Count == 0)
        {
            return;
        }

        var mgr = GameManager.Instance.AssistCharacterMgr;
        List<AssistCharacter> selfAssistCharacterList = mgr.GetAssistCharacterList(AssistCharacterGroup.SelfCharacter);
        int lockListCount = lockStateList.Count;
        // Slots from the own-list count minus one onward are locked: with 3 own characters, slots
        // 0 and 1 are open and slot 2 onward is locked.
        int unlockCount = selfAssistCharacterList.Count - 1;
        for (int i = 0; i < lockListCount; i++)
        {
            lockStateList[i].gameObject.SetActive(i >= unlockCount);
        }
    }

    public void SetFightSystem(BattleSystemType type)
    {
        _curSystemType = type;
        GameManager.Instance.AssistCharacterMgr.CurSystemType = type;

        UpdateLockState();
        UpdateFightCharacter();
    }

    public void UpdateFightCharacter()
    {
        var mgr = GameManager.Instance.AssistCharacterMgr;
        // Reads the manager's system type, which SetFightSystem sets to the same value as this
        // strip's own.
        List<AssistCharacter> fightList = mgr.GetAssistFightCharacterList(mgr.CurSystemType);
        // A null or empty list shows every slot as unknown; otherwise only the slots past the
        // list's end are shown as unknown.
        if (fightList == null || fightList.Count == 0)
        {
            for (int i = 0; i < curAssistFightCharacterList.Count; i++)
            {
                curAssistFightCharacterList[i].SetUnknowState();
            }

            return;
        }

        for (int i = 0; i < curAssistFightCharacterList.Count; i++)
        {
            if (i < fightList.Count)
            {
                curAssistFightCharacterList[i].UpdateHead(fightList[i].CharacterId, fightList[i].GetStage(), fightList[i].GetGrowthLevel(), true);
            }
            else
            {
                curAssistFightCharacterList[i].SetUnknowState();
            }
        }
    }

    public void CancelFight()
    {
        // UIButton.current is the clicked button. Its head icon's slot index selects which
        // deployed character to withdraw, and a slot beyond the list does nothing.
        CharacterHeadIcon icon = UIButton.current.gameObject.GetComponent<CharacterHeadIcon>();
        int index = curAssistFightCharacterList.IndexOf(icon);
        if (index != -1)
        {
            AssistCharacterMgr assistCharacterMgr = GameManager.Instance.AssistCharacterMgr;
            List<AssistCharacter> curAssistFightList = assistCharacterMgr.GetAssistFightCharacterList(_curSystemType);
            if (curAssistFightList != null && curAssistFightList.Count > index)
            {
                assistCharacterMgr.DelAssistFightCharacter(_curSystemType, curAssistFightList[index]);
            }
        }
    }

    public void OpenAssistCharacterPanel()
    {
        var mgr = GameManager.Instance.AssistCharacterMgr;
        List<AssistCharacter> selfAssistCharacterList =  mgr.GetAssistCharacterList(AssistCharacterGroup.SelfCharacter);
        // With fewer than two own characters, the picker is not opened.
        if (selfAssistCharacterList.Count < 2)
        {
            return;
        }

        UIManager.Instance.OpenPanel(PanelType.AssistCharacterPanel, false);
    }
}
