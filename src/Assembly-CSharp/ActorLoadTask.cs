/*
 * Loads or unloads one actor prefab through ActorResourceManager as a task that a caller advances
 * by calling Tick repeatedly. The first Tick issues the load or unload request. Later Ticks poll
 * the manager until the prefab reports loaded or unloaded, and then the task is marked finished.
 * Init resets both state flags, so one object can be reused for another prefab.
 */
using UnityEngine;

// 加载/释放 角色资源的任务
public class ActorLoadTask
{
	private string _prefab;
	private bool _isLoad;
	private bool _isForceLoad;
	private ResourcePriority _priority;
	private float _unloadDelay;

	private bool _isRunning;
	private bool _isFinished;

	public ActorLoadTask(string prefab, bool isLoad, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, float unloadDelay = 0f)
	{
		Init(prefab, isLoad, isForceLoad, priority, unloadDelay);
	}

	/// <summary>
	/// The defaults mean a forced load at High priority with no unload delay.
	/// </summary>
	public void Init(string prefab, bool isLoad, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, float unloadDelay = 0f)
	{
		_prefab = prefab;
		_isLoad = isLoad;
		_isForceLoad = isForceLoad;
		_priority = priority;
		_unloadDelay = unloadDelay;

		_isRunning = false;
		_isFinished = false;
	}

	public void Tick()
	{
		if(IsFinished)
		{
			return;
		}

		var resourceMgr = Singleton<ActorResourceManager>.Instance;

		if(!IsRunning)
		{
			// Completion is only checked from the next Tick onward, so a task always needs at
			// least two Ticks to finish.
			this.IsRunning = true;

			if(_isLoad)
			{
				resourceMgr.LoadPrefabAsync(_prefab, _isForceLoad, _priority);
			}
			else
			{
				resourceMgr.UnloadPrefab(_prefab, _unloadDelay, true);
			}
		}
		else
		{
			if(_isLoad)
			{
				this.IsFinished = resourceMgr.IsPrefabLoaded(_prefab, true, _isForceLoad, false, false);

				if(this.IsFinished && Global.LOG)
				{
					Debug.Log(string.Format("Finished load actor: {0}, {1}.", _prefab, Time.unscaledTime));
				}
			}
			else
			{
				this.IsFinished = resourceMgr.IsActorPrefabUnloaded(_prefab);

				if(this.IsFinished && Global.LOG)
				{
					Debug.Log(string.Format("Finished unload actor: {0}, {1}.", _prefab, Time.unscaledTime));
				}
			}
		}
	}

	public void Cancel()
	{
		// Calling this before the first Tick leaves the task neither running nor finished.
		if(!IsRunning)
		{
			return;
		}

		if(_isLoad)
		{
			
		}
		else
		{
			// For an unload, the pending unload is cancelled and the task counts as finished at
			// once.
			Singleton<ActorResourceManager>.Instance.CancelUnloadPrefab(_prefab);
			this.IsFinished = true;
		}
	}

	public string Prefab{ get{ return _prefab; } }
	public bool IsLoad{ get { return _isLoad; } }
	public bool IsForceLoad{ get { return _isForceLoad; } }
	public ResourcePriority Priority{ get { return _priority; } }

	public bool IsRunning
	{
		get { return _isRunning; }
		private set		
		{
			_isRunning = value;
		}
	}

	public bool IsFinished
	{
		get { return _isFinished; }
		private set		
		{
			_isFinished = value;
			// Marking the task finished also clears running, so the two flags are never both true.
			if(_isFinished)
			{
				_isRunning = false;
			}
		}
	}
}
