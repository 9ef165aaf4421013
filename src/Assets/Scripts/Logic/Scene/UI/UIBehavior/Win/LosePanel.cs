/*
 * Fills a fixed set of portrait slots from an avatar list and hides the unused ones. With 3
 * avatars and 5 slots, slots 0 to 2 show portraits and slots 3 and 4 are hidden; with 7 avatars,
 * the last two are not shown.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LosePanel : MonoBehaviour
{
    public PortraitController[] characterInfos;
    private OpenClosePanel _selfOpenClosePanel;

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    private void Awake()
    {
        if (characterInfos == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
    }

    public void SetPanel(List<AvatarInfo> list)
    {
        int i = 0;
        for (int length = Mathf.Min(list.Count, characterInfos.Length); i < length; i++)
        {
            characterInfos[i].gameObject.SetActive(true);
            characterInfos[i].SetPortraitByCharacterId(list[i].characterId, list[i].characterStage, false);
        }
        // i carries on from the first loop, so only the slots left unfilled are hidden.
        for (; i < characterInfos.Length; i++)
        {
            characterInfos[i].gameObject.SetActive(false);
        }
    }
}
