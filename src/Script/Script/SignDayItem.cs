using UnityEngine;

/// <summary>
/// Sign day item.
/// 签到天数每一个对象
/// </summary>
public class SignDayItem : MonoBehaviour {

	/// <summary>
	/// 奖励物品
	/// </summary>
	public ItemIconInfo rewardItemIcon;

	public UILabel labDay;

	public UISprite imgNextSign;
	/// <summary>
	/// 已签到图标
	/// </summary>
	public UISprite imgSigned;
	/// <summary>
	/// VIP的tips
	/// </summary>
	public GameObject vipTagObj;

	public UILabel labVipLv;

	public UILabel labVipRewardMultiply;

	public EventDelegate signEffect;

	// 奖励物品ID
	private int _rewardId;

	/// <summary>
	/// 更新数据
	/// </summary>
	/// <param name="month">月</param>
	/// <param name="day">天</param>
	/// <param name="isSign">是否签到</param>
	public void UpdateData(int month, int day, bool isSign) {
		SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
		//天数
		labDay.text = string.Format(LanUtil.GetLanStr(2703),day);
		//是否签到
		imgSigned.gameObject.SetActive(signMgr.SignedDays >= day);
		imgNextSign.gameObject.SetActive(!signMgr.IsSignedToday && signMgr.SignedDays + 1 == day);

		if (isSign && signMgr.SignedDays == day && signEffect != null) {
			signEffect.Execute();
				}
		
		//奖励物品
		SignInConfig signConfig = Singleton<ConfigManager>.Instance.SignConfig.GetConfigById(day);
		SignRewardItem signRewardItem = signConfig.GetCurMonthReward(month);
		_rewardId = signRewardItem.itemId;
		rewardItemIcon.SetItem(_rewardId,signRewardItem.itemCount);
		//VIP
		//VIP标签
		if (signRewardItem.vipLv == 0) {
			vipTagObj.SetActive (false);
		} else {
			vipTagObj.SetActive (true);
			labVipLv.text = string.Format (LanUtil.GetLanStr (2708), signRewardItem.vipLv);
		}
	}


	

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick(){
		//打开物品提示面板
		ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleTips, _rewardId,0);
	}

}
