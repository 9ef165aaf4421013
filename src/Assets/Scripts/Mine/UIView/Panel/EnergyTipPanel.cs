/*
 * Fills a tip panel with the current clock time, the purchase count and energy recovery times each
 * time the OpenClosePanel on the same GameObject starts opening. UpdatePanel reads the player's
 * level, health and recovery timer, plus a global setting. When energy is already at the level
 * maximum, it shows a different message and hides the full-recovery and interval labels.
 * Reposition then stacks the labels that are still active, centered on zero, and resizes the
 * background to fit them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnergyTipPanel : MonoBehaviour
{
	public UILabel labServerTime;
	
	public UILabel labBuyCount;
	
	public UILabel labNextRecoverTime;
	
	public UILabel labAllRecoverTime;
	
	public UILabel labRecoverInterval;
	
	public UISprite background;
	
	private OpenClosePanel _openClosePanel;
	
	private List<UILabel> _showLabs = new List<UILabel>();
	
	private void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		// The panel needs an OpenClosePanel on the same GameObject; each open start rebuilds the
		// text and layout.
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
	}
	
	private void OnPanelStartOpen(object param)
	{
		UpdatePanel();
	}
	
	private void UpdatePanel()
	{
		GameManager gameManager = GameManager.Instance;
		ConfigManager configManager = ConfigManager.Instance;
		DateTime serverTime = DateTime.Now;
		labServerTime.text = string.Format(LanUtil.GetLanStr(2308), string.Format("{0:HH:mm:ss}", serverTime));
		
		ExchangeInfo exchangeTime = gameManager.Exchange.ExchangeInfo;
		labBuyCount.text = string.Format(LanUtil.GetLanStr(2309), exchangeTime.HealthTimes, exchangeTime.HealthTotalTimes);
		
		MainPlayer player = gameManager.MainPlayer;
		PlayerLevelConfig playerLevelConfig = configManager.LevelConfig.GetConfigById(player.PlayerInfo.PlayerLevel);
		// This is the energy still missing; zero or less means the player is full.
		int leftEnergy = playerLevelConfig.MaxEnergy - player.PlayerInfo.Health;
		
		if (leftEnergy > 0)
		{
			GlobalSetting globalSetting = configManager.GlobalSetting.GetConfigById(1);
			
			//下次恢复时间
			float nextRecoverTime = player.NextRecoverHealthLeftTime;
			labNextRecoverTime.text = string.Format(LanUtil.GetLanStr(2310), Mathf.CeilToInt(nextRecoverTime / 60f));
			
			//家满时间
			float allRecoverTime = (leftEnergy - 1) * globalSetting.EnergyAutoRecover + nextRecoverTime;
			labAllRecoverTime.text = string.Format(LanUtil.GetLanStr(2311), Mathf.CeilToInt(allRecoverTime / 60f));
			labAllRecoverTime.gameObject.SetActive(true);
			
			labRecoverInterval.text = string.Format(LanUtil.GetLanStr(2312), globalSetting.EnergyAutoRecover / 60);
			labRecoverInterval.gameObject.SetActive(true);
		}
		else
		{
			labNextRecoverTime.text = LanUtil.GetLanStr(2313);
			labAllRecoverTime.gameObject.SetActive(false);
			labRecoverInterval.gameObject.SetActive(false);
		}
		
		Reposition();
	}
	
	private void Reposition()
	{
		// Only active labels are laid out, so the labels hidden above take no space.
		_showLabs.Clear();
		
		//服务器时间是否显示
		if (labServerTime.gameObject.activeSelf)
		{
			_showLabs.Add(labServerTime);
		}
		//购买次数是否显示
		if (labBuyCount.gameObject.activeSelf)
		{
			_showLabs.Add(labBuyCount);
		}
		//下个体力回复间隔是否显示
		if (labNextRecoverTime.gameObject.activeSelf)
		{
			_showLabs.Add(labNextRecoverTime);
		}
		//体力回复到最大体力的时间是否显示
		if (labAllRecoverTime.gameObject.activeSelf)
		{
			_showLabs.Add(labAllRecoverTime);
		}
		//体力回复间隔是否显示
		if (labRecoverInterval.gameObject.activeSelf)
		{
			_showLabs.Add(labRecoverInterval);
		}
		
		const int dis = 25;
		
		int labCount = _showLabs.Count;
		// This centers the stack; with 4 labels startY is 37.5, giving y values 37.5, 12.5, -12.5
		// and -37.5.
		float startY = (labCount - 1) * 0.5f * dis;
		
		for (int i=0; i<labCount;++i)
		{
			UILabel lab = _showLabs[i];
			Vector3 labPos = lab.transform.localPosition;
			labPos.y = startY - i * dis;
			lab.transform.localPosition = labPos;
		}
		
		// The background is one spacing taller than the rows, e.g. 4 labels give 125.
		background.height = (_showLabs.Count + 1) * dis;
	}
}
