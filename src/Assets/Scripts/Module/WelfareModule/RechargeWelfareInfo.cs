/*
 * Holds one welfare reward row: id, main and sub group, description, condition, fight-ability
 * text, reward list and claim state. The constructor delegates to UpdateInfo, so an existing
 * instance can be refilled in place with the same arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeWelfareInfo
{
    private CampRewardState _rewardState;
    private int _id;
    private int _mainGroup;
    private int _subGrop;

    private string _des;
    private string _condition;
    private List<CampBaseReward> _rewardInfo;
    private string _fightAbility;

    public RechargeWelfareInfo(int id, string des, List<CampBaseReward> rewardInfo, int mainGroup, int subGrop, CampRewardState rewardSate, string condition, string fightAbility)
    {
        UpdateInfo(id, des, rewardInfo, mainGroup, subGrop, rewardSate, condition, fightAbility);
    }

    public CampRewardState RewardState
    {
        get { return _rewardState; }
        set {  _rewardState = value; }

    }
    public int Id
    {
        get { return _id; }
        set { _id = value; }

    }
    public int MainGroup
    {
        get { return _mainGroup; }
        set { _mainGroup = value; }

    }
    public int SubGrop
    {
        get { return _subGrop; }
        set { _subGrop = value; }

    }
    public string Des
    {
        get {  return _des; }
        set {  _des = value;}

    }

    public string condition
    {
        get { return _condition; }
        set { _condition = value; }
    }

    public string FightAbility
    {
        get { return _fightAbility; }
        set { _fightAbility = value; }
    }

    /// <summary>
    /// The getter returns the stored list itself, so changes made by callers affect this entry.
    /// </summary>
    public List<CampBaseReward> RewardInfo
    {
        get {  return _rewardInfo; }
        set {  _rewardInfo = value;}

    }


    /// <summary>
    /// Overwrites every field at once. The rewardInfo list is stored by reference, not copied, so
    /// the caller's later edits to it show here.
    /// </summary>
    public void UpdateInfo(int id, string des, List<CampBaseReward> rewardInfo, int mainGroup, int subGrop, CampRewardState rewardSate, string condition, string fightAbility)
    {
        _id = id;
        _des = des;
        _rewardInfo = rewardInfo;
        _mainGroup = mainGroup;
        _subGrop = subGrop;
        _rewardState = rewardSate;
        _condition = condition;
        _fightAbility = fightAbility;
    }


}
