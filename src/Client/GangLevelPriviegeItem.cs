/*
 * Fills one entry of the level privilege list. InitGangLevelInfo stores the level, sets its title,
 * and adds each line of that level's localized description to the text list. UpdateCurGangLevelTag
 * shows the marker only when the gang's current level equals the stored level.
 */
using UnityEngine;

public class GangLevelPriviegeItem : MonoBehaviour
{
	public UILabel gangLevelLab;
	public UITextList gangLevelDescLab;
	public GameObject curLevelTagObj;
	
	private int _gangLevel;

	void Awake()
	{
		if( gangLevelLab == null ||
			gangLevelDescLab == null ||
			curLevelTagObj == null )
		{
			if( Global.DEBUG )
			{
				Debug.LogWarning( "GangLevelPriviegeItem bind error" );
			}
			return;
		}
	}
	
	public void InitGangLevelInfo( int gangLevel )
	{
		_gangLevel = gangLevel;
		gangLevelLab.text = string.Format( LanUtil.GetLanStr( 4509 ), gangLevel );
		
		GangLevelConfig gangLevelConfig = Singleton<ConfigManager>.Instance.GangLevelConfig.GetConfigById( gangLevel );
		// Splitting on '\n' adds each description line as its own entry.
		string[] descArray = LanUtil.GetLanStr( gangLevelConfig.GangLevelDesc ).Split( new char[]{'\n'} );
		for( int i = 0; i < descArray.Length; i++ )
		{
			gangLevelDescLab.Add( descArray[i] );
		}
	}
	
	public void UpdateCurGangLevelTag()
	{
		curLevelTagObj.SetActive( Singleton<GameManager>.Instance.GangLevelMgr.GangLevel == _gangLevel );
	}
}
