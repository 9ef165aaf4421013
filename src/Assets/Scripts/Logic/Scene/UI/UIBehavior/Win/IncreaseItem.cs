/*
 * A single improvement slot whose sprite is set by name; a missing sprite binding is only logged
 * in debug builds.
 */
using UnityEngine;

public class IncreaseItem : MonoBehaviour
{
    public UISprite increaseImg;

    private void Awake()
    {
        if(increaseImg == null && Global.DEBUG)
        {
            Debug.LogError("IncreaseItem component not bind!");
        }
    }

    public void SetIncreaseInfo(SystemType systemType, string img)
    {
        increaseImg.spriteName = img;
    }
}
