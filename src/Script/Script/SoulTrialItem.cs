/*
 * Shows one node of a soul trial path and its reward box. Init stores the trial id and hides the
 * unlocked sprite and open box; UpdateState then compares that id with the manager's current trial
 * id to pick the passed, current or locked look. A box is shown only for configs with TrialPoint
 * above zero. Clicking the locked box raises onCheckReward with the stored id.
 */
using UnityEngine;

/// <summary>
/// 魂试单个物品
/// </summary>
public class SoulTrialItem : MonoBehaviour
{
	public UIButton btnLockBox;
	public UISprite openBox;
	public UISprite unlockSoulTrial;
	public UISprite curSoulTrial;

	public delegate void OnCheckReward(int id);
	public event OnCheckReward onCheckReward;

	private int _soulTrialId;

	void Awake()
	{
		if (unlockSoulTrial == null || curSoulTrial == null)
		{
			if(Global.DEBUG)
				Debug.LogError("SoulTrialItem component not bind!");
		}
		if (btnLockBox != null)
		{
			EventDelegate.Add(btnLockBox.onClick,OnClickLockBox);
		}
	}

	private void OnClickLockBox()
	{
		// Nothing is raised while the id is still 0, its value before Init.
		if (onCheckReward != null&& _soulTrialId!=0)
		{
			onCheckReward(_soulTrialId);
		}
	}

	public void Init(int soulTrialId)
	{
		_soulTrialId = soulTrialId;
		if (openBox != null)
		{
			openBox.gameObject.SetActive(false);
		}
		unlockSoulTrial.gameObject.SetActive(false);
	}

	public void UpdateState()
	{
		SoulTrialConfig config = SoulTrialMgr.GetSoulTrialConfig(_soulTrialId);
		if (config == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning(string.Format("can't find soulTrialConfig:{0}",_soulTrialId));
			return;
		}

		SoulTrialMgr soulTrialMgr = Singleton<GameManager>.Instance.SoulTrialMgr;
		int curTrialId = soulTrialMgr.CurSoulTrialId;
		// Lower ids are passed and show the plain unlocked sprite; the current id shows the
		// unlocked sprite only when its reward state is reached or all trials are passed; higher
		// ids show it greyed with the desaturate material.
		if (_soulTrialId < curTrialId)
		{
			curSoulTrial.gameObject.SetActive(false);
			unlockSoulTrial.gameObject.SetActive(true);
			unlockSoulTrial.CustomMaterial = null;
		}
		else if (_soulTrialId == curTrialId)
		{
			bool reward = (soulTrialMgr.CurSoulTrialState == SoulTrialState.Reward || soulTrialMgr.SoulTrialGlobalState == SoulTrialGlobalState.PassAll);
			curSoulTrial.gameObject.SetActive(!reward);
			unlockSoulTrial.gameObject.SetActive(reward);
			unlockSoulTrial.CustomMaterial = null;
		}
		else
		{
			curSoulTrial.gameObject.SetActive(false);
			unlockSoulTrial.gameObject.SetActive(true);
			unlockSoulTrial.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
		}

		if (config.TrialPoint > 0)
		{
			SetRewardBox();
		}
	}

	//设置宝箱
	private void SetRewardBox()
	{
		SoulTrialMgr soulTrialMgr = Singleton<GameManager>.Instance.SoulTrialMgr;
		// The box counts as opened for passed trials or once every trial is passed; otherwise the
		// lock button stays clickable.
		bool isShowOpenBox = _soulTrialId < soulTrialMgr.CurSoulTrialId || soulTrialMgr.SoulTrialGlobalState == SoulTrialGlobalState.PassAll;
		btnLockBox.gameObject.SetActive(!isShowOpenBox);
		openBox.gameObject.SetActive(isShowOpenBox);
		
	}
}
