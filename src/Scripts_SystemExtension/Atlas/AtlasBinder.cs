/*
 * Counts how many users share one prefab's atlas texture and decides when that texture may be
 * unloaded. Acquire records the first atlas texture and, when asked, counts a use. Release lowers
 * the count, and at zero it either unloads at once, if AtlasUnloaderManager says so for this
 * prefab, or stamps the time that CanUnload compares against.
 */
using System.Collections.Generic;
using UnityEngine;
public class AtlasBinder
{
    /// <summary>
    /// With a wait of zero, CanUnload turns true as soon as any unscaled time has passed since the
    /// last release. For example, a release at 10.0 and a check at 10.02 gives 0.02 &gt; 0.
    /// </summary>
    private const float UNUSED_WAIT = 0f;
    private float _lastUsedTime = 0f;
    private bool _isAcquire = false;
    private int _usedCount = 0;
    private List<Texture> _textureList = new List<Texture>();
    private string _prefabName = string.Empty;
    private string _logPrefab = "-";
    public AtlasBinder(string prefabName)
    {
        _prefabName = prefabName;
    }

    public string PrefabName
    {
        get
        {
            return _prefabName;    
        }
    }

    public void Acquire(UIAtlas atlas, bool isAcquire, string fullPath = null)
    {
        if (atlas != null)
        {
            Texture tex = atlas.texture;
            if (_textureList.Count == 0 && tex != null)
            {
                _textureList.Add(tex);
            }
        }

        if (isAcquire)
        {
            _usedCount++;
            _isAcquire = true;
        }
    }

    public void Release(string fullPath = null)
    {
        // The count is not clamped, so extra releases push it below zero, and that still counts as
        // unused.
        _usedCount--;
        if (_usedCount <= 0)
        {
            if (AtlasUnloaderManager.IsImmediateUnload(_prefabName))
            {
                Unload();
            }
            else
            {
                _lastUsedTime = Time.unscaledTime;
            }
        }
    }

    public bool CanUnload
    {
        get
        {
            // Unload resets this flag, so an unloaded binder is not reported as unloadable again
            // until the next counted Acquire.
            if (!_isAcquire)
            {
                return false;
            }

            bool result = _usedCount <= 0 && (Time.unscaledTime - _lastUsedTime) > UNUSED_WAIT;
            
            return result;
        }
    }

    public int UsedCount
    {
        get { return _usedCount; }
    }

    public float LastUsedTime
    {
        get
        {
            return _lastUsedTime;
        }
    }

    private void Load()
    {
    }

    public void Unload()
    {
        UnLoadEx();
    }

    private void UnLoadEx()
    {
        _isAcquire = false;

        bool needClear = false;
        for (int i = 0; i < _textureList.Count; i++)
        {
            var del = _textureList[i];
            if (del != null)
            {
                Resources.UnloadAsset(del);
                if (del == null)
                {
                    needClear = true;
                }
            }else if (Global.DEBUG)
            {
                Debug.LogWarningFormat("_prefabName1 :{0} has null texture", _prefabName);
            }
        }
        if (needClear)
        {
            _textureList.Clear();
        }
        
    }
}
