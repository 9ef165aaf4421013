/*
 * Finds a PlayMakerFSM on a GameObject: the first one whose FsmName matches the given name, null
 * when none match, or any one when the name is null or empty.
 */
using UnityEngine;

public class ActionUtils
{
    public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
    {
        if (!string.IsNullOrEmpty(fsmName))
        {
            var fsms = go.GetComponents<PlayMakerFSM>();
            for (var i = 0; i < fsms.Length; i++)
            {
                if (fsms[i].FsmName == fsmName)
                {
                    return fsms[i];
                }
            }
            
            return null;
        }
        else
        {
            return go.GetComponent<PlayMakerFSM>();
        }
    }
}
