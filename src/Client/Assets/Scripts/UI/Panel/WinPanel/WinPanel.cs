/*
 * Holds the portrait slots used by the result controllers, exposes its OpenClosePanel to them, and
 * fills the slots from an avatar list, hiding any slots left over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 胜利面板的公用类
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class WinPanel : MonoBehaviour
{
	public PortraitController[] characters;

	private OpenClosePanel _selfOpenClosePanel;

	public OpenClosePanel OpenClosePanel
	{
		get { return _selfOpenClosePanel; }
	}
	private void Awake()
	{
		// With no portrait array, Awake returns early and the OpenClosePanel property stays null.
		if (characters == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}

            return;
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>() ;
	}

	public void SetAvatar(List<AvatarInfo> list)
	{
		int count = characters.Length;

		int i = 0;
		// For example, with 3 slots and 2 avatars, slots 0 and 1 are filled and shown and slot 2
		// is hidden; avatars beyond the slot count are ignored.
		int num = Mathf.Min(list.Count, count);
		for(; i < num; i++)
		{
			AvatarInfo info = list[i];

			characters[i].SetPortraitByCharacterId(info.characterId, info.characterStage, false);
			characters[i].gameObject.SetActive(true);
		}

		if (i < count)
		{
			for(;i < count; i++)
			{
				characters[i].gameObject.SetActive(false);
			}
		}
	}
}
