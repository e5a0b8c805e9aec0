/*
 * On Start, asks the AudioManager to play this scene's clip with its configured volume and switch
 * type; if that clip is already assigned, it keeps playing.
 */
using UnityEngine;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Audio
{
    public class SceneMusic : MonoBehaviour
    {
        [SerializeField]
        private AudioClip _musicClip;

        [SerializeField]
        private float _musicVolume;

        [SerializeField]
        private MusicSwitchType _musicSwitchType;

        private void Start()
        {
            SceneSingleton<AudioManager>.Instance.PlayMusic(_musicClip, _musicSwitchType, _musicVolume);
        }
    }
}
