/*
 * Shows a gang flag icon. Init stores the flag id and, if ResourceConfig has a GangIcon entry for
 * it, sets the sprite's atlas and name; SelectFlag raises SelectFlagEvent with the stored id.
 */
using UnityEngine;

public class GangFlagInfo : MonoBehaviour {
    public event Callback<int> SelectFlagEvent;

    public UISprite flag;
    public UISprite frame;
    private int _flagId;

    void Awake()
    {
        if (flag == null || frame ==null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GangFlagInfo component not bind!");
            }
        }
    }

    public void Init(int flagID)
    {
        _flagId = flagID;
        ResourceConfig config;
        ResourceConfig.Resource resourceItem = ResourceConfig.GetResource(ResourceConfig.ResourceType.GangIcon, _flagId, out config);
        // When no entry matches, the sprite keeps its previous look, but _flagId still takes the
        // new id.
        if (resourceItem != null)
        {
            flag.atlas = config.IconAtlas;
            flag.spriteName = resourceItem.iconSprite;
        }
    }

    public void SelectFlag()
    {
        if (SelectFlagEvent != null)
        {
            SelectFlagEvent(_flagId);
        }
    }
}
