// Plain stand-in for the MasterAudio plug-in (the audio device): it keeps the volumes and the playlist it is
// given and plays nothing.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;
        public static MasterAudio SafeInstance { get { return instance; } }
        public static bool IsWarming { get { return false; } }
        public static float MasterVolumeLevel = 1;
        public static float PlaylistMasterVolume = 1;
        public static string CurrentPlaylist;
        public static string LastSound;

        void Awake()
        {
            if (instance != null && instance != this) { Destroy(gameObject); return; }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Plays nothing and returns true, keeping only the name in LastSound, where MasterAudio
        /// plays a variation of the named sound group.
        /// </summary>
        public static bool PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f,
            string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            LastSound = sType;
            return true;
        }
        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime) { }
        public static void ChangePlaylistByName(string playlistName, bool start = true) { CurrentPlaylist = playlistName; }
        public static void ChangePlaylistByName(string controllerName, string playlistName, bool start = true) { CurrentPlaylist = playlistName; }
    }

    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        public bool removeGroupsOnSceneChange = true;
    }
}
