// Stand-in for Master Audio (DarkTonic.MasterAudio): plays nothing; it keeps which sound groups
// the DynamicSoundGroupCreator objects have made and the volumes set through
// PersistentAudioSettings.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        static readonly HashSet<string> _soundGroups = new HashSet<string>();

        public static bool SoundGroupExists(string soundGroupName)
        {
            return _soundGroups.Contains(soundGroupName);
        }

        internal static void AddSoundGroup(string soundGroupName) { _soundGroups.Add(soundGroupName); }
        internal static void RemoveSoundGroup(string soundGroupName) { _soundGroups.Remove(soundGroupName); }
    }

    /// <summary>A sound-group prefab: while it lives, the group named as the prefab exists.</summary>
    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        [SerializeField]
        private string _groupName;

        void Awake()
        {
            _groupName = name.Replace("(Clone)", string.Empty);
            MasterAudio.AddSoundGroup(_groupName);
        }

        void OnDestroy()
        {
            MasterAudio.RemoveSoundGroup(_groupName);
        }
    }

    public static class PersistentAudioSettings
    {
        public static float MusicVolume { get; set; } = 1f;
        public static float MixerVolume { get; set; } = 1f;
    }

    /// <summary>A group of custom audio events that an ICustomEventReceiver listens to.</summary>
    public class AudioEventGroup
    {
    }
}
