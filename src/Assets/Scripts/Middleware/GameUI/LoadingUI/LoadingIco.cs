/*
 * Keeps a loading icon over a spawner through UIFollowTarget and records the id of the character
 * that spawner holds.
 */
using UnityEngine;

public class LoadingIco : MonoBehaviour
{
    public UIFollowTarget followTarget;
    private int _charId;

    public int CharId { get { return _charId; } }

    private void Awake()
    {
        if(followTarget == null && Global.DEBUG)
        {
            Debug.LogError("LoadingIco component not bind!");
        }
    }

    /// <summary>
    /// A null target only detaches the follower and leaves _charId unchanged. Otherwise the id
    /// comes from the first SpawnList entry.
    /// </summary>
    public void SetSpawner(Spawner target, Vector3 targetOffset)
    {
        if(target == null)
        {
            followTarget.Target = null;
            return;
        }
        _charId = target.SpawnList[0].id;

        followTarget.Target = target.transform;
        followTarget.targetOffset = targetOffset;
        followTarget.UpdatePos();
    }

    public void SetPlayerSpawner(PlayerSpawner target)
    {
        if(target == null)
        {
            followTarget.Target = null;
            return;
        }

        _charId = target.playerId;
        
        followTarget.Target = target.transform;
        // Player spawners always use a fixed offset of 0.5 upward.
        followTarget.targetOffset = new Vector3(0f, 0.5f, 0f);
        followTarget.UpdatePos();
    }
}
