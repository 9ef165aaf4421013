/*
 * Each time the panel starts opening, it fills its fixed item slots with a random selection of
 * configured entries whose system is unlocked. It collects the indices of unlocked entries,
 * removes random ones until they fit the slots, then fills slots in order and hides the rest.
 * OnIncrease turns a system type into the main-scene system and module id to switch to, and ends
 * the battle if one is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class IncreaseApproachPanel : MonoBehaviour
{
    public UIGrid increaseGrid;
    /// <summary>
    /// The number of slots caps how many entries can be shown at once.
    /// </summary>
    public IncreaseItem[] increaseApproach;

    [Serializable]
    public struct IncreaseInfo
    {
        public SystemType systemType;
        public string spriteName;
    }

    public IncreaseInfo[] increaseInfoList;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Holds indices into increaseInfoList rather than the entries themselves.
    /// </summary>
    private List<int> _randomRangeList = new List<int>();

    public OpenClosePanel OpenClosePanel
    {
        get { return _openClosePanel; }
    }

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        RandomIncrease();
    }

    private void RandomIncrease()
    {
        var systemUnlockMgr = GameManager.Instance.SystemUnLockMgr;
        _randomRangeList.Clear();
        for(int i = 0; i < increaseInfoList.Length; ++i)
        {
            var increaseInfo = increaseInfoList[i];
            //判断系统开启
            if(!systemUnlockMgr.IsSystemUnlock(increaseInfo.systemType, 0))
            {
                continue;
            }
            _randomRangeList.Add(i);
        }
        //随机掉界面
        while(_randomRangeList.Count > increaseApproach.Length)
        {
            int removeIndex = UnityEngine.Random.Range(0, _randomRangeList.Count);
            _randomRangeList.RemoveAt(removeIndex);
        }
        for(int i = 0; i < increaseApproach.Length; ++i)
        {
            var approachItem = increaseApproach[i];
            // With fewer unlocked entries than slots, the remaining slots are hidden; with none
            // unlocked, every slot is hidden.
            if(i < _randomRangeList.Count)
            {
                int listInfoId = _randomRangeList[i];
                var increaseInfo = increaseInfoList[listInfoId];
                approachItem.SetIncreaseInfo(increaseInfo.systemType, increaseInfo.spriteName);
                approachItem.gameObject.SetActive(true);
            }
            else
            {
                approachItem.gameObject.SetActive(false);
            }
        }
        // The grid is told to reposition because slots were switched on or off.
        increaseGrid.repositionNow = true;
    }

    private void OnIncrease(SystemType systemType)
    {
        int curModuleId = 0;
        var gameMgr = GameManager.Instance;
        int fightCharId = gameMgr.Mission.FightingCharacter;
        SystemType openSystem = SystemType.None;
        // Character, Equip and SoulAbility all open the Character system, with module id fighting
        // character × 1000 plus 0, 1 or 2; character 12 gives 12000, 12001, 12002. Other listed
        // types pass module 0, and unlisted types pass None and 0.
        switch(systemType)
        {
            case SystemType.Character:
                openSystem = SystemType.Character;
                curModuleId = fightCharId * 1000;
                break;
            case SystemType.Equip:
                openSystem = SystemType.Character;
                curModuleId = fightCharId * 1000 + 1;
                break;
            case SystemType.SoulAbility:
                openSystem = SystemType.Character;
                curModuleId = fightCharId * 1000 + 2;
                break;
            case SystemType.SpecialTraining:
                openSystem = SystemType.SpecialTraining;
                break;
            case SystemType.DeathPower:
                openSystem = SystemType.DeathPower;
                break;
        }
        MainSceneUIManager.SetCurSystem(openSystem, curModuleId, 0);
        var battleMgr = gameMgr.Battle;
        // After the system is switched, a running battle is ended with true.
        if(battleMgr.IsInBattle)
        {
            battleMgr.EndBattle(true);
        }
    }
}
