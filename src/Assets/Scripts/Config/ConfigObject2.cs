/*
 * Asset holding the skill and monster tables. It forwards Unity's serialization callbacks to both,
 * and a null skillConfig makes the load callback skip them.
 */
using UnityEngine;

public class ConfigObject2 : ScriptableObject, ISerializationCallbackReceiver
{
    public SkillConfigs skillConfig;
    public MonsterConfigs monsterConfig;

    public void OnAfterDeserialize()
    {
        if (skillConfig == null)
            return;

        skillConfig.OnAfterDeserialize();
        monsterConfig.OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
        skillConfig.OnBeforeSerialize();
        monsterConfig.OnBeforeSerialize();
    }
}
