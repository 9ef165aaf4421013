/*
 * Wraps one special-event group for BaseMainCamp users. Type is always Special, Group returns the
 * group field, and SubTabInfoExtendList exposes subTabInfoList. OverTimeLeft reads only the first
 * entry's LeftTime, truncated to int, and is 0 when the list is empty.
 */
using System.Collections.Generic;

/// <summary>
/// 特殊活动载体: 一个大类(group)下按小类(subGroup)分组的 CampVoExtend
/// </summary>
public class MainCampExtend : BaseMainCamp
{
    public int group;

    public CampTypeExtend type;

    public List<CampVoExtend> subTabInfoList = new List<CampVoExtend>();

    public Dictionary<int, List<CampVoExtend>> campDic = new Dictionary<int, List<CampVoExtend>>();

    /// <summary> 活动结束还剩的秒数(取第一个活动的) </summary>
    public int OverTimeLeft { get { return subTabInfoList.Count > 0 ? (int)subTabInfoList[0].LeftTime : 0; } }

    public override MainCampType Type { get { return MainCampType.Special; } }

    public override int Group { get { return group; } }

    public override List<CampVoExtend> SubTabInfoExtendList { get { return subTabInfoList; } }
}
