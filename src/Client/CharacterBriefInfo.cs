/*
 * Sets the head icon from character id, stage and growth level, and writes the fighting value as
 * plain text.
 */
using UnityEngine;

/// <summary>
/// 角色简要信息：头像(角色、阶级、成长等级)与战斗力，用在帮派成员详情的角色列表里
/// </summary>
public class CharacterBriefInfo : MonoBehaviour
{
	public CharacterHeadIcon headIcon;
	public UILabel fightingLab;

	public void Init( int characterId, int fighting, int stageLevel, int growthLevel )
	{
		headIcon.UpdateHead( characterId, stageLevel, growthLevel, true );
		fightingLab.text = fighting.ToString();
	}
}
