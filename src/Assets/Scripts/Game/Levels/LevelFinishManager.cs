using UnityEngine;

/// <summary>
/// 关卡结束：场景中的 LevelFinishConditions 登记本关的胜负条件(SetFinishCondition)；
/// 玩家中途退出关卡(CancelLevel)算战斗失败，isShowSettlement 决定结算面板是否显示(IsShowSettlement)。
/// </summary>
public class LevelFinishManager : Singleton<LevelFinishManager>
{
    private LevelFinishConditions _finishCondition;
    private bool _isShowSettlement = true;

    public bool IsShowSettlement
    {
        get { return _isShowSettlement; }
    }

    public void SetFinishCondition(LevelFinishConditions finishCondition)
    {
        _finishCondition = finishCondition;
        _isShowSettlement = true;
    }

    public void CancelLevel(bool isShowSettlement)
    {
        _isShowSettlement = isShowSettlement;
        Singleton<GameManager>.Instance.Battle.FinishBattle(false);
    }
}
