/*
 * Gives every particle renderer under this object one sorting layer and order when it wakes, then
 * lets the entries in childList override the order of chosen renderers. When needScale is set, it
 * also shrinks each particle system's start size, speed, rotation and transform by one factor. The
 * layer pass runs before ResetChildList, so the per-child orders are written last and win.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderSet : MonoBehaviour 
{
    public int order = 1000;
    public bool needScale;
    public bool isNGUI;
    public float scale = 0.3F;
    public List<RenderItem> childList;

    /// <summary>
    /// Awake replaces this with "NGUI" when isNGUI is set. That happens before the renderer loop
    /// and ResetChildList, since both read it.
    /// </summary>
    private string layerName = "Player";

    void Awake()
    {
        // init sorting layer and orderin layer
        if(isNGUI) layerName = "NGUI";
        ParticleSystemRenderer[] renderlist = transform.GetComponentsInChildren<ParticleSystemRenderer>();
        for (int i = 0; i < renderlist.Length; i++)
        {
            renderlist[i].sortingLayerName = layerName;
            renderlist[i].sortingOrder = order;
        }
        ResetChildList();

        // init scale
        if(needScale)
        {
            ParticleSystem[] particleSystemList = transform.GetComponentsInChildren<ParticleSystem>();
            // Becomes true only if at least one non-null particle system is found, so the root is
            // rescaled only when something was scaled.
            bool hasScale = false;
            for (int i = 0; i < particleSystemList.Length; i++)
            {
                ParticleSystem particle = particleSystemList[i];
                if(particle == null) continue;

                hasScale = true;
                particle.startSize *= scale;
                particle.startSpeed *= scale;
                particle.startRotation *= scale;
                particle.transform.localScale *= scale;
            }

            if(hasScale)
            {
                // Z stays 1. For example, scale 0.3 gives a root scale of (0.3, 0.3, 1), on top of
                // the per-system transform scaling above.
                gameObject.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }

    /// <summary>
    /// IF SOME CHILD ORDER NEED TO CUTOM!
    /// </summary>
    private void ResetChildList()
    {
        if(childList == null || childList.Count == 0) return;
        for (int i = 0; i < childList.Count; i++)
        {
            RenderItem item = childList[i];
            if(item != null)
            {
                item.menber.sortingLayerName = layerName;
                // Each listed renderer keeps the shared layer but takes the item's own order
                // instead of the shared order.
                item.menber.sortingOrder = item.order;
            }
        }
    }

    [System.Serializable]
    public class RenderItem
    {
        public ParticleSystemRenderer menber;
        public int order;
    }
}
