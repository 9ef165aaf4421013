/*
 * Draws an unlocked character's head: a border by stage level, the portrait, a low health marker
 * and a growth icon, with the portrait tinted by use state.
 */
using UnityEngine;

public enum CharacterUseState
{
	/// <summary>
	/// 使用状态
	/// </summary>
	None,
	/// <summary>
	/// 未使用状态
	/// </summary>
	UnUsed = 2,
	/// <summary>
	/// 限制模式状态
	/// 每一个类型只能选择3个角色，选择第四个角色的时候所有头像将处于限制模式
	/// </summary>
	Limit,
	/// <summary>
	/// InTeam and CanUse are aliases with the values of None (0) and UnUsed (2); Limit follows
	/// UnUsed and is 3.
	/// </summary>
	InTeam = None,
	CanUse = UnUsed,
}

public class UnlockHead: MonoBehaviour
{
	//头像
	public UISprite headSpr;
	//品质框
	public UISprite qualityBorder;
	//成长等级
	public UISprite growthLevelIco;
	//磨损的头像颜色
	public Color usedColor;
	//限制状态的头像颜色
	public Color limitColor;
	//提醒标志，血量少于30%显示
	public UISprite redWarn;
	
	/// <summary>
	/// Health is compared as a fraction: 0.25 and 0.3 show the warning, while 0 and 0.31 hide it.
	/// </summary>
	const float LOW_HP_THRESHOLD = 0.3f;
	
	void Awake()
	{
		if(headSpr == null || qualityBorder == null || redWarn == null || growthLevelIco == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("UnlockHead bind error");
			}
			return;
		}
	}
	/// <summary>
	/// 设置显示的数据
	/// </summary>
	public void UpdateHeadInfo(SelectCharacter selectCharacter)
	{
		//qualityBorder pic
		ResourceConfig outRc = null;
		// Each sprite is only set when its resource is found, so a missing config keeps the
		// previous picture.
		ResourceConfig.Resource rb = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, selectCharacter.StageLevel, out outRc);
		if(rb != null)
		{
			qualityBorder.atlas = outRc.IconAtlas;
			qualityBorder.spriteName = rb.iconSprite;
		}
		
		//head pic
		CharacterResourceConfig outCrc = null;
		CharacterResourceConfig.CharacterResource r = CharacterResourceConfig.GetResource(selectCharacter.HeadPotrait, selectCharacter.StageLevel, out outCrc);
		if(r != null)
		{
			headSpr.atlas = outCrc.HeadPortraitAtlas;
			headSpr.spriteName = r.headPortrait;
		}
		
		//state
		UpdateUseState(CharacterUseState.None, selectCharacter.Extra.state);
		
		//血量警报
		redWarn.gameObject.SetActive(selectCharacter.Extra.hp <= LOW_HP_THRESHOLD && selectCharacter.Extra.hp > 0);
		
		//growth level
		if(selectCharacter.GrowthLevel == 0)
		{
			// Growth level 0 hides the icon.
			growthLevelIco.gameObject.SetActive(false);
		}
		else
		{
			growthLevelIco.gameObject.SetActive(true);
			ResourceConfig outRc1 = null;
			ResourceConfig.Resource rg = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, 
			                                                        selectCharacter.GrowthLevel, out outRc1);
			if(rg != null)
			{
				growthLevelIco.atlas = outRc1.IconAtlas;
				growthLevelIco.spriteName = rg.iconSprite;
			}
		}
	}
	
	/// <summary>
	/// 更新使用状态
	/// </summary>
	/// <param name="useState">Use state.</param>
	/// <param name="extraState">Extra state.</param>
	public void UpdateUseState(CharacterUseState useState, CharacterExtraState extraState)
	{
		// None means in use: escorting gives the limit colour and anything else the used colour.
		// Limit always gives the limit colour, and UnUsed or any other value resets the head to
		// white.
		if(useState == CharacterUseState.None)
		{
			if(extraState == CharacterExtraState.InEscort)
			{
				headSpr.color = limitColor;
			}
			else
			{
				headSpr.color = usedColor;
			}
		}
		else if(useState == CharacterUseState.Limit)
		{
			headSpr.color = limitColor;
		}
		else
		{
			headSpr.color = Color.white;
		}
	}
}
