/*
 * Drives a search panel: it shows the remaining search count and cooldown, plays effects where the
 * player clicks, and opens the reward panel after a search. Awake subscribes to four ShuluolingMgr
 * events, and OnDestroy removes them. Most handlers return early while this panel is closed, so
 * events that arrive while it is hidden change nothing on screen. After a reward, the reward
 * panel's close event calls OnSpwan, which reapplies the same cooldown check that UpDateOnceTimes
 * runs on open. State kept between calls includes the cached reward panel, the reused reward list
 * and the NGUI camera found once in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShuluoSerchPanel : MonoBehaviour {
	private OpenClosePanel _openClose;
    private List<RewardItem> _rewardedItemList = new List<RewardItem>();
	private RewardPanel _rewardPanel;  

	public UILabel num;
	public UILabel timeLabel;
	public UIButton home_btn;
	public UIButton SerchBtn;

	public Transform choseone;
	public float leftBorder;
	public float rightBorder;
	public float upBorder;
	public float downBorder;

	public GameObject progress;
	public string redName;
	public string whiteName;
	public string lastName;

	private Vector3 pos;
	private Vector3 pos2;

	private TimerEvent _tickTimer;
	
	private Camera ngui;

	void Awake()
	{
		// A missing binding only logs a warning in debug builds; Awake still goes on to subscribe
		// and look up components.
		if(num==null || timeLabel == null || home_btn==null || SerchBtn==null || choseone == null || redName == null || whiteName == null || lastName == null)
		{
			if (Global.DEBUG) {

								Debug.LogWarning ("ShuluoSerchPanel bind error");
						}
				}

				
		GameManager gameManager = Singleton<GameManager>.Instance;
		// Each of these four manager handlers is removed again in OnDestroy.
		gameManager.ShuluolingMgr.ShuLuoLingNumChageEvent+=UpdateNum;
		gameManager.ShuluolingMgr.OnShuLuoCDTimeEvent+=UpDateTiems;
		gameManager.ShuluolingMgr.OnRewardShowEvent+=ShowRewardPanel;
		gameManager.ShuluolingMgr.OnShowSearchEvent+=ShowSearch;

		
		
		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnOpenStart;

		EventDelegate.Add(home_btn.onClick, ClosePanel);
		EventDelegate.Add(SerchBtn.onClick,Serch);

        //ngui摄像机
        GameObject[] go=GameObject.FindGameObjectsWithTag("UICamera");
        // Takes the first object tagged UICamera that is named "Camera" and sits on the NGUI
        // layer; if none matches, ngui stays null, and ShowSearch depends on it.
        foreach(var i in go)
        {
            if(i.name=="Camera")
            {
                if(i.layer == LayerMask.NameToLayer("NGUI"))
                {
                    this.ngui=i.GetComponent<Camera>();
                    break;
                }
            }
        } 


	}

	/// <summary>
	/// Re-shows choseone, which ClosePanel hides, then refreshes the count label and the button and
	/// progress state.
	/// </summary>
	private void OnOpenStart(object param){
       	choseone.gameObject.SetActive(true);
		UpdateNum();
		UpDateOnceTimes();
    }

	private void ShowSearch(ShuluolingType type){
		if (!_openClose.IsOpened) {
						return;
				}

		// The screen mouse position is converted through the NGUI camera so the effect plays where
		// the player clicked; a type other than red or white plays nothing.
		Vector3 mp = Input.mousePosition; 
		pos=ngui.ScreenToWorldPoint(mp); 
		if(type==ShuluolingType.red)
		{
			Singleton<EffectManager>.Instance.PlayEffect(redName,pos,choseone.localRotation,null);
		}
		else if(type==ShuluolingType.white)
		{
			Singleton<EffectManager>.Instance.PlayEffect(whiteName,pos,choseone.localRotation,null);
		}

	}

	public void ShowRewardPanel(){
		if (!_openClose.IsOpened) {
						return;
				}

		StartCoroutine(ShowReward());
	}

	private IEnumerator ShowReward(){
		yield return new WaitForSeconds(2);

		UIManager uiManager = Singleton<UIManager>.Instance;
		List<ItemInfo> rewards = Singleton<GameManager>.Instance.ShuluolingMgr.RewardsList;

		// The reward list is filled only when OpenPanel reports success, but the input mask below
		// is closed either way.
		if (uiManager.OpenPanel(PanelType.RewardPanel, false)) {
						Singleton<EffectManager>.Instance.StopUIEffect(lastName);
						// The list is reused, so it is cleared and rebuilt to mirror the manager's
						// current RewardsList.
						_rewardedItemList.Clear ();
						for (int i = 0; i < rewards.Count; ++i) {
								RewardItem reward = new RewardItem () {
										itemId = rewards [i].ItemId,
										itemCount = rewards [i].ItemCount
								};
								_rewardedItemList.Add (reward);
						}


						// The reward panel is looked up once and cached, so OnSpwan is hooked to
						// its close event only on the first reward and is not added twice.
						if (_rewardPanel == null) {
						//获取奖励框
								OpenClosePanel panelOpenClose = uiManager.GetPanel (PanelType.RewardPanel);
								if (panelOpenClose != null) {
										_rewardPanel = panelOpenClose.GetComponent<RewardPanel> ();
								}
								_rewardPanel.GetComponent<OpenClosePanel> ().OnCloseStartEvent += OnSpwan;
						}
            			_rewardPanel.UpdateReward(_rewardedItemList, null);
				}
		//关闭背景
        uiManager.ClosePanel(PanelType.InputMaskPanel, false);



	}

	/// <summary>
	/// Runs when the reward panel starts closing and restores the button state for the current
	/// cooldown.
	/// </summary>
	private void OnSpwan(){
		if (!_openClose.IsOpened) {
						return;
				}

		ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
		// A left time of zero or less means the cooldown is over: the progress bar hides,
		// searching is enabled and the lastName effect plays at choseone.
		if(shuluolingMgr.EffectLeftTime<=0){
			progress.SetActive(false);
			SerchBtn.isEnabled=true;
			Singleton<EffectManager>.Instance.PlayEffect(lastName,choseone.position,choseone.localRotation,null);
		}
		else{
			progress.SetActive(true);
			SerchBtn.isEnabled=false;
		}
	}

	/// <summary>
	/// 寻找按钮
	/// </summary>
	private void Serch(){
		UIManager uiMgr = Singleton<UIManager> .Instance; 
		ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		ShuluoSerchResult result = shuluolingMgr.CanSerch ();

		// Only NumNotEnough acts here; the effect is stopped while the yes panel is shown.
		if (result == ShuluoSerchResult.NumNotEnough) {
						Singleton<EffectManager>.Instance.StopUIEffect (lastName);
						//弹出消耗魂魄面板
						alertMgr.OpenYesPanel(LanUtil.GetLanStr(101751),ApplyJoinGang);
				} 
		if (result == ShuluoSerchResult.TimeNotEnough) {
			
				}
	}

	/// <summary>
	/// The yes/no answer is ignored; the lastName effect stopped in Serch plays again in every
	/// case.
	/// </summary>
	private void ApplyJoinGang(bool yesOrNo){
		Singleton<EffectManager>.Instance.PlayEffect(lastName,choseone.position,choseone.localRotation,null);
	} 


	private void UpDateTiems(){
		if (!_openClose.IsOpened) {
						return;
				}

		UIManager uiMgr = Singleton<UIManager> .Instance; 
		OpenClosePanel rewardPanel = uiMgr.GetPanel (PanelType.RewardPanel);
		// Cooldown ticks are ignored while the reward panel is open; OnSpwan sets the state once
		// it closes.
		if (rewardPanel != null && rewardPanel.IsOpened) {
						return;
				}
				
		ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
		if(shuluolingMgr.EffectLeftTime<=0){
			progress.SetActive(false);
			SerchBtn.isEnabled=true;
			Singleton<EffectManager>.Instance.PlayEffect(lastName,choseone.position,choseone.localRotation,null);
		}
		else{
			Singleton<EffectManager>.Instance.StopUIEffect(lastName);
			// The label is rewritten only while time remains, so at zero it keeps its last text.
			timeLabel.text = StringBuilderExtension.TimeToString(shuluolingMgr.EffectLeftTime);
		}
	}

	private void UpDateOnceTimes(){

		ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
		if(shuluolingMgr.EffectLeftTime<=0){
			progress.SetActive(false);
			SerchBtn.isEnabled=true;
			Singleton<EffectManager>.Instance.PlayEffect(lastName,choseone.position,choseone.localRotation,null);
		}
		else{
			progress.SetActive(true);
			SerchBtn.isEnabled=false;
		}
	}

	/// <summary>
	/// 关闭探索界面
	/// </summary>
	private void ClosePanel(){
		// Resets the click positions, cancels the timer and stops all three effects before
		// closing, so nothing keeps playing over other screens.
		pos=Vector3.zero;
		pos2=Vector3.zero;
		if (_tickTimer != null) {
				_tickTimer.Cancel ();
				_tickTimer = null;
			} 
		Singleton<EffectManager>.Instance.StopUIEffect(lastName);
		Singleton<EffectManager>.Instance.StopUIEffect(redName);
		Singleton<EffectManager>.Instance.StopUIEffect(whiteName);
		choseone.gameObject.SetActive(false);
		_openClose.ClosePanel();
	}

	//更新数量
	private void UpdateNum(){

		ShuluolingMgr shuluolingMgr = Singleton<GameManager>.Instance.ShuluolingMgr;
		// Both branches write the same text; only the colour differs, for example "0/5" uses
		// LOCKED_COLOR and "3/5" uses UNLOCKED_COLOR.
		if (shuluolingMgr.LeftTimes == 0) {
						num.text = shuluolingMgr.LeftTimes + "/" + shuluolingMgr.TotalTimes;
						num.color = Global.LOCKED_COLOR;
				} else {
						num.text = shuluolingMgr.LeftTimes + "/" + shuluolingMgr.TotalTimes;
						num.color = Global.UNLOCKED_COLOR;
				}

	}

	void OnDestroy()
	{

		if (_openClose != null) {
            		_openClose.OnOpenStartEvent -= OnOpenStart;
        	}

		
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.ShuluolingMgr.ShuLuoLingNumChageEvent-=UpdateNum;
		gameManager.ShuluolingMgr.OnShuLuoCDTimeEvent-=UpDateTiems;
		gameManager.ShuluolingMgr.OnRewardShowEvent -= ShowRewardPanel;
		gameManager.ShuluolingMgr.OnShowSearchEvent -= ShowSearch;


   	}

}
