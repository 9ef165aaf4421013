/*
 * Shows one hot-spring buff as an icon. SetBuff looks up the buff's assist-skill resource by id
 * and, when one exists, swaps the sprite's atlas and name; otherwise the previous icon stays.
 */
using UnityEngine;

public class SpringBuffItem : MonoBehaviour
{
    public UISprite imgBuff;

    private void Awake()
    {
        if (imgBuff == null && Global.DEBUG)
        {
            Debug.LogError("SpringBuffItem component not bind!");
        }
    }

    public void SetBuff(BuffInfo buffInfo)
    {
        ResourceConfig ResConfig = null;
        ResourceConfig.Resource temp = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, buffInfo.Id, out ResConfig);
        if (temp != null)
        {
            imgBuff.atlas = ResConfig.IconAtlas;
            imgBuff.spriteName = temp.iconSprite;
        }
    }
}
