/*
 * Merges the two camp sources on GameManager, CampMgr and CampSpecialMgr, behind calls that work
 * with BaseMainCamp. Lookups check regular camps before special ones. Reward queries ask both
 * managers and return true if either one does. The class keeps no state of its own apart from a
 * reused result list.
 */
using System.Collections.Generic;

/// <summary>
/// 基础阵营管理其
/// </summary>
public class BaseCampMgr : GameSystem
{
    /// <summary>
    /// A reused buffer returned by GetMainCamp. Each call clears and refills it, so a list kept
    /// from an earlier call changes under its holder.
    /// </summary>
    private List<BaseMainCamp> _mainCampList = new List<BaseMainCamp>();
    public BaseCampMgr() { }

    public List<BaseMainCamp> GetMainCamp(CampEntranceType entranceType)
    {
        // Regular camps are added first and special camps after them, each filtered by its own
        // manager's IsTheCamp.
        _mainCampList.Clear();
        GameManager gameMgr = Singleton<GameManager>.Instance;

        List<MainCamp> mainCamps = gameMgr.CampMgr.MainCampList;
        int length = mainCamps.Count;
        for (int i = 0; i < length; i++)
        {
            MainCamp mainCamp = mainCamps[i];
            if (CampMgr.IsTheCamp(mainCamp, entranceType))
            {
                _mainCampList.Add(mainCamp as BaseMainCamp);
            }
        }

        List<MainCampExtend> specialMainCamps = gameMgr.CampSpecialMgr.MainCampList;
        length = specialMainCamps.Count;
        for (int i = 0; i < length; ++i)
        {
            MainCampExtend mainCamp = specialMainCamps[i];
            if (CampSpecialMgr.IsTheCamp(mainCamp, entranceType))
            {
                _mainCampList.Add(mainCamp as BaseMainCamp);
            }
        }

        return _mainCampList;
    }

    /// <summary>
    /// 根据大类Id 查找对应的载体
    /// </summary>
    /// <param name="mainGroup"></param>
    /// <returns></returns>
    public BaseMainCamp FindMainCampByGroup(int mainGroup)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // The first camp whose Group matches wins, regular before special; the result is null if
        // neither manager has the group.
        List<MainCamp> mainCamps = gameMgr.CampMgr.MainCampList;
        for (int i = 0; i < mainCamps.Count; i++)
        {
            MainCamp mainCamp = mainCamps[i];
            if (mainCamp.Group == mainGroup)
            {
                return mainCamp as BaseMainCamp;
            }
        }

        List<MainCampExtend> specialMainCamps = gameMgr.CampSpecialMgr.MainCampList;
        for (int i = 0; i < specialMainCamps.Count; ++i)
        {
            MainCampExtend mainCamp = specialMainCamps[i];
            if (mainCamp.Group == mainGroup)
            {
                return mainCamp as BaseMainCamp;
            }
        }

        return null;
    }

    /// <summary>
    /// 依据载体ID，子类id 获取该载体上是否可以领取
    /// </summary>
    /// <param name="mainGroup"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public bool CanGetReward(int mainGroup, int group)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CampMgr campMgr = gameMgr.CampMgr;
        // Both managers are queried before the results are combined, and the answer is true if
        // either reports the reward as claimable.
        bool result1 = campMgr.CanGetReward(mainGroup, group);

        CampSpecialMgr specialCampMgr = gameMgr.CampSpecialMgr;
        bool result2 = specialCampMgr.CanGetReward(mainGroup, group);

        return result1 || result2;
    }

    public bool IsSubGetAllReward(int mainGroup, int group)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CampMgr campMgr = gameMgr.CampMgr;
        // The results are combined with OR, so the method returns true when either manager alone
        // reports every reward in the group as claimed.
        bool result1 = campMgr.IsSubGetAllReward(mainGroup, group);

        CampSpecialMgr specialCampMgr = gameMgr.CampSpecialMgr;
        bool result2 = specialCampMgr.IsSubGetAllReward(mainGroup, group);

        return result1 || result2;
    }

    public bool IsGetAllRewardByMainGroupId(int mainGroup)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CampMgr campMgr = gameMgr.CampMgr;
        // Returns true if either manager reports every reward under the main group as claimed.
        bool result1 = campMgr.IsGetAllRewardByMainGroupId(mainGroup);

        CampSpecialMgr specialCampMgr = gameMgr.CampSpecialMgr;
        bool result2 = specialCampMgr.IsGetAllRewardByMainGroupId(mainGroup);

        return result1 || result2;
    }

    public bool IsCanGetReward(CampEntranceType entranceType)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        CampMgr campMgr = gameMgr.CampMgr;
        // Returns true when either manager has a claimable reward for the entrance type.
        bool result1 = campMgr.IsCanGetReward(entranceType);

        CampSpecialMgr specialCampMgr = gameMgr.CampSpecialMgr;
        bool result2 = specialCampMgr.IsCanGetReward(entranceType);

        return result1 || result2;
    }
}
