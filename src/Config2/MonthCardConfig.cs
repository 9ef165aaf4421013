/*
 * One serializable config row that pairs a monthly-card task id with a mission id.
 * MonthCardConfigs uses the task id as its lookup key.
 */
using UnityEngine;

[System.Serializable]
public class MonthCardConfig
{
    [SerializeField]
    private int _monthlyCardTaskID;

    [SerializeField]
    private int _missionID;

    public int MonthlyCardTaskID
    {
        get
        {
            return _monthlyCardTaskID;
        }
        set
        {
            _monthlyCardTaskID = value;
        }
    }

    public int MissionID
    {
        get
        {
            return _missionID;
        }
        set
        {
            _missionID = value;
        }
    }
}
