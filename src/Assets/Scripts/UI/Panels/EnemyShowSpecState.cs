/*
 * Shows the special-state object that belongs to the current game mode: UpdateState activates the
 * entries whose systemType matches and hides all the others, so when nothing matches every state
 * object is hidden.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 出战准备界面敌方一侧按玩法显示的特殊状态：只显示当前玩法(BattleSystemType)的那一个
/// </summary>
public class EnemyShowSpecState : MonoBehaviour
{
    [Serializable]
    public struct SpecState
    {
        public BattleSystemType systemType;
        public GameObject stateObj;
    }
    public List<SpecState> specStateList = null;

    public void UpdateState(BattleSystemType systemType)
    {
        for (int i = 0; i < specStateList.Count; ++i)
        {
            specStateList[i].stateObj.SetActive(specStateList[i].systemType == systemType);
        }
    }
}
