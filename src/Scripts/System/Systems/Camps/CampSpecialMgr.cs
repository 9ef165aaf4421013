using System.Collections.Generic;

/// <summary>
/// 特殊活动管理器 (充值福利、战力返利、投资返利、老服返利等 CampVoExtend 活动)
/// </summary>
public class CampSpecialMgr : GameSystem
{
    private List<MainCampExtend> _mainCampList = new List<MainCampExtend>();

    /// <summary> 单个活动数据变化 </summary>
    public event Callback<CampVoExtend> SingleCampVoChangedEvent;

    /// <summary> 活动列表整体变化 </summary>
    public event Callback OnActivitiesChangeEvent;

    /// <summary> 某类活动被删除 </summary>
    public event Callback<CampTypeExtend> OnDeleteActivityEvent;

    public List<MainCampExtend> MainCampList { get { return _mainCampList; } }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
        _mainCampList.Clear();
    }

    public override void Destroy()
    {
        _mainCampList.Clear();
    }

    public MainCampExtend GetMainCampByType(CampTypeExtend type)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            var mainCamp = _mainCampList[i];
            if (mainCamp.type == type)
            {
                return mainCamp;
            }
        }
        return null;
    }
}
