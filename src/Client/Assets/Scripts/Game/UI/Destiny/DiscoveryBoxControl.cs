/*
 * Switches between the lock and unlock objects, and plays openEffect once when a box locked
 * through SetLock is later unlocked.
 */
using UnityEngine;

public class DiscoveryBoxControl : MonoBehaviour
{
	public GameObject lockObj;

	public GameObject unLockObj;

	public OneTimeEffect openEffect;

	/// <summary>
	/// Set by SetLock(true) and cleared after the effect plays, so unlocking a box never locked
	/// through SetLock plays no effect.
	/// </summary>
	private bool bassigned = false;

	private bool locked = true;

	public void SetLock (bool bLock)
	{
		if (bLock)
		{
			locked = true;
			bassigned = true;
		}
		else
		{
			locked = false;
		}
		OnUpdataStatus ();
	}

	private void OnUpdataStatus ()
	{
		if (locked)
		{
			lockObj.SetActive (true);
			unLockObj.SetActive (false);
		}
		else
		{
			lockObj.SetActive (false);
			unLockObj.SetActive (true);
		}

		if (!locked && bassigned)
		{
			openEffect.PlayEffect ();
			bassigned = false;
		}
	}

}
