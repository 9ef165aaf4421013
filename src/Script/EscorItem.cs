/*
 * Places one escort cart on the road according to its progress and reports clicks on it with the
 * owner's player id.
 */
using UnityEngine;

/// <summary>
/// 路上的一辆镖车：按运送进度从出发位置沿路走 totalDistance，点它选中(打劫)这辆镖车。
/// </summary>
public class EscorItem : MonoBehaviour
{
    public event Callback<long> SelectEvent;

    private long _playerId;
    private Vector3 _srcLocation;
    private float _totalDistance;

    public long PlayerId
    {
        get { return _playerId; }
    }

    public void Init(EscortMgr.EscortPlayer info, Vector3 srcLocation, float totalDistance)
    {
        _playerId = info.Info.PlayerID;
        _srcLocation = srcLocation;
        _totalDistance = totalDistance;
        // Calling Tick right away puts the cart at its current position before the first timed
        // update.
        Tick();
    }

    /// <summary>走到当前进度的位置</summary>
    public void Tick()
    {
        float percent = Singleton<GameManager>.Instance.EscortMgr.GetEscortPercent(_playerId);
        Vector3 pos = _srcLocation;
        // Only x moves. For example, source x 2, distance 10 and progress 0.4 give x 6, while y
        // and z stay at the source.
        pos.x = _srcLocation.x + _totalDistance * percent;
        transform.position = pos;
    }

    void OnClick()
    {
        if (SelectEvent != null)
            SelectEvent(_playerId);
    }
}
