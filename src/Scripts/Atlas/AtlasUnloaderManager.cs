/*
 * Tracks atlas use by name and frees atlases that are no longer in use, plus a separate set of
 * tk2d textures that are unloaded in one batch. Acquire and Release forward to a per-name
 * AtlasBinder, creating it on the first Acquire. UnloadAll walks every binder and unloads those
 * that report CanUnload. Its first call also starts a repeating timer whose Tick calls UnloadAll
 * again. Every public atlas path does nothing while Global.isEnableAtlasUnloader is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtlasUnloaderManager : Singleton<AtlasUnloaderManager>
{
    /// <summary>
    /// Keyed by texture name, so a second texture with the same name is not stored; the first one
    /// registered stays.
    /// </summary>
    private Dictionary<string, Texture> _tk2dTextureList = new Dictionary<string, Texture>();
    private Dictionary<string, AtlasBinder> _unloaderDic = new Dictionary<string, AtlasBinder>();
    
    TimerEvent _timerEvent = null;

    public void RegisterTk2dTexture(Texture texture)
    {
        if (texture == null)
            return;
        string name = texture.name;
        if (_tk2dTextureList.ContainsKey(name))
            return;
        _tk2dTextureList.Add(name, texture);
    }

    public void UnloadTk2dTexture()
    {
        // Entries whose texture has already been destroyed compare equal to null and are skipped,
        // but the whole list is still cleared afterwards.
        foreach (KeyValuePair<string, Texture> kv in _tk2dTextureList)
        {
            Texture tex = kv.Value;
            if (tex != null)
                Resources.UnloadAsset(tex);
        }
        _tk2dTextureList.Clear();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        // Cancels the repeating Tick timer so it cannot call UnloadAll on a destroyed manager.
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// 使い終わったAtlasを定期間毎に開放する
    /// </summary>
    private void Tick()
    {
        UnloadAll();
    }

    /// <summary>
    /// Atlasを使ったことを登録する
    /// </summary>
    /// <param name="atlasName">Atlas名</param>
    /// <param name="isAcquire">登録する場合はtrue、アンロード対象の場合はfalse</param>
    /// <param name="atlas">対象のUIAtlas</param>
    /// <param name="fullPath">ファイルパス（デバッグ用）</param>
    /// <returns>Unload対象のAtlas名の場合はtrue</returns>
    public bool Acquire(string atlasName, bool isAcquire = true, UIAtlas atlas = null, string fullPath = null)
    {
        if (!Global.isEnableAtlasUnloader)
            return false;

        if (IsIglore(atlasName))
            return false;

        AtlasBinder binder = null;
        // The binder is created lazily here, so Release on a name that was never acquired finds
        // nothing and returns false.
        if (!_unloaderDic.TryGetValue(atlasName, out binder))
        {
            binder = new AtlasBinder(atlasName);
            _unloaderDic.Add(atlasName, binder);
        }

        if (binder != null)
        {
            binder.Acquire(atlas, isAcquire, fullPath);
        }

        return true;
    }

    public bool Release(string atlasName, string fullPath = null)
    {
        if (!Global.isEnableAtlasUnloader)
            return false;
        
        string name = atlasName;
        if (IsIglore(name))
            return false;

        AtlasBinder binder = null;
        if (_unloaderDic.TryGetValue(name, out binder))
        {
            binder.Release(fullPath);
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// 定期間アクセスしていないAtlasのアンロード処理のタイマー登録
    /// </summary>
    public void UnloadAll()
    {
        if (!Global.isEnableAtlasUnloader)
            return;

        // Only the first call creates the timer, with a 3 second interval on unscaled time; later
        // calls, including those from Tick itself, reuse it.
        if (_timerEvent == null)
        {
            //次回起動する時間、コールバック・繰り返し処理する場合の回数、繰り返す間隔（時間単位）、時間・リアルタイムどちらで更新するか
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, new Callback(Tick), 0, 3f, TimeType.Unscaled);
        }
        
        foreach (KeyValuePair<string, AtlasBinder> kv in _unloaderDic)
        {
            string name = kv.Key;
            if (IsIglore(name, true))
                continue;
          
            AtlasBinder binder = kv.Value;
            // Whether a binder may be unloaded is decided by the binder itself.
            if (binder.CanUnload)
            {
                kv.Value.Unload();
            }
        }
    }

    /// <summary>
    /// 無視するAtlas名かどうか
    /// マッチしたらアンロード対象になることはなくなる
    /// </summary>
    static bool IsIglore(string atlasName, bool isUnload = false)
    {
        // This is a case-sensitive substring test, so a name like "LoadingUI_Common" is also
        // ignored.
        if (atlasName.Contains("LoadingUI") || atlasName.Contains("Combo Number"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 呼ばれた時点でアンロードの対象にするAtlas名かどうか
    /// とくに焦る必要がない場合はfalse
    /// 早めに開放したいAtlasがあった場合にここでマッチさせる
    /// </summary>
    public static bool IsImmediateUnload(string atlasName)
    {
        // Also a substring test, so any atlas name containing either text counts as an immediate
        // unload.
        if (atlasName.Contains("LoginBackUI") || atlasName.Contains("LoginUI"))
        {
            return true;
        }

        return false;
    }
}
