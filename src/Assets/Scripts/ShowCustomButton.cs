/*
 * Switches two inspector-assigned objects so that only one of the highlight and the back visual is
 * active at a time.
 */
using UnityEngine;

/// <summary>
/// 页签的高亮：ShowLight 显示高亮(lightObj)，BackLight 回到普通的背光(backObj)
/// </summary>
public class ShowCustomButton : MonoBehaviour
{
    public GameObject lightObj;
    public GameObject backObj;

    public void ShowLight()
    {
        lightObj.SetActive(true);
        backObj.SetActive(false);
    }

    public void BackLight()
    {
        lightObj.SetActive(false);
        backObj.SetActive(true);
    }
}
