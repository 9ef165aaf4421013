/*
 * Fills the battle-preparation labels. Butterfly mode formats both sides' butterfly counts with
 * text 2513; limit-arena mode fills only the own label, with CurMaxWinTimes.
 */
using UnityEngine;

public class BattlePrepareInfo : MonoBehaviour 
{

	public UILabel selfInfo;
	public UILabel enemyInfo;
	public BattlePrepareInfo(){}
	public void UpdateButterflyInfo()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		selfInfo.text = string.Format(LanUtil.GetLanStr(2513), gameMgr.MainPlayer.PlayerInfo.ButterflyCount);
		enemyInfo.text = string.Format(LanUtil.GetLanStr(2513), gameMgr.ButterflyMgr.CurOpponentInfo.ButterflyCount);
	}

	public void UpdateLimitArenaInfo()
	{
		// enemyInfo is not written here and keeps its previous text.
		selfInfo.text = string.Format(LanUtil.GetLanStr(6701), Singleton<GameManager>.Instance.LimitArenaMgr.CurMaxWinTimes);
	}

}
