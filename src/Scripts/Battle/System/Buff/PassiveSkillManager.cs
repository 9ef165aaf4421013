/*
 * Loads and keeps the passive skill templates, and hands out copies. LoadTemplateAsync reads the
 * text on the calling thread and parses it in a GameInitializer task. LoadTemplate then waits for
 * that task, or skips loading if templates are already present, or else parses synchronously.
 * GetTemplate and CreateInstance need LoadTemplate or the async task to have finished, since the
 * dictionary is null before that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

/// <summary>
/// 被动技能模板(PassiveSkillConfig，按技能 id)：和 BuffManager 一样可在 GameInitializer 的异步任务里解析，
/// 角色加被动技能时按模板复制一份(CreateInstance)。
/// </summary>
public class PassiveSkillManager : Singleton<PassiveSkillManager> {
    Dictionary<int, PassiveSkill> _skillTemplateDict;

    /// <summary>
    /// Holds the pending parse task, or 0 when none is pending. Writes go through Interlocked
    /// because the callback clears it on the task's thread.
    /// </summary>
    int _asyncTaskId;

    int AsyncTaskId {
        get { return _asyncTaskId; }
        set { Interlocked.Exchange(ref _asyncTaskId, value); }
    }

    public void LoadTemplateAsync() {
        string skillText = Singleton<ResourceManager>.Instance.LoadTextAsset(Global.PASSIVE_SKILL_TEMPLATE);
        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, skillText);
    }

    void LoadTemplateCallback( object threadContext ) {
        LoadTemplateFromJson(threadContext as string);

        // Cleared only after the dictionary is assigned, so a caller that sees 0 finds the
        // templates loaded.
        AsyncTaskId = 0;
    }

    void LoadTemplateFromJson( string json ) {
        JsonSerializerSettings setting = new JsonSerializerSettings();
        // With Auto type names the json can name concrete PassiveSkill subclasses, which an
        // abstract base type needs.
        setting.TypeNameHandling = TypeNameHandling.Auto;

        _skillTemplateDict = JsonConvert.DeserializeObject<Dictionary<int, PassiveSkill>>(json, setting);
        if (_skillTemplateDict == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to load passive skill template!");
            }
            // A failed parse leaves an empty dictionary, so later lookups miss instead of hitting
            // a null dictionary.
            _skillTemplateDict = new Dictionary<int, PassiveSkill>();
        }
    }

    public void LoadTemplate() {
        // If a parse task is pending, this waits for it and returns without checking the
        // dictionary.
        int prepareAsyncTask = AsyncTaskId;
        if (prepareAsyncTask != 0) {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(prepareAsyncTask);
            return;
        }

        // Templates that are already loaded are not parsed again.
        if (_skillTemplateDict != null) {
            return;
        }

        LoadTemplateFromJson(Singleton<ResourceManager>.Instance.LoadTextAsset(Global.PASSIVE_SKILL_TEMPLATE));
    }

    public PassiveSkill GetTemplate( int id ) {
        PassiveSkill skill = null;
        // An unknown id returns null and logs a warning in debug builds.
        if (!_skillTemplateDict.TryGetValue(id, out skill)) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Invalid passive skill {0}!", id));
            }
        }

        return skill;
    }

    public PassiveSkill CreateInstance( int id ) {
        PassiveSkill skill = GetTemplate(id);
        if (skill == null) {
            return null;
        }

        // Each caller gets its own copy, so per-actor state such as Level and enable state stays
        // off the template.
        return skill.DeepClone();
    }
}
