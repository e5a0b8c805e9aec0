/*
 * Asset holding one sound clip with its base volume, loop flag and interruptable flag;
 * AudioManager.PlaySound reads the clip, volume and loop flag.
 */
using UnityEngine;

namespace Belmera.Common.Audio
{
    [CreateAssetMenu(menuName = "Belmera/Audio/Audio Data", fileName = "AudioData")]
    public class AudioData : ScriptableObject
    {
        [SerializeField]
        private AudioClip _sound;

        /// <summary>
        /// Base volume; AudioManager multiplies it by the profile sound volume.
        /// </summary>
        [SerializeField]
        private float _volume;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private bool _interruptable;

        public AudioClip Sound => _sound;

        public float Volume => _volume;

        public bool Loop => _loop;

        public bool Interruptable => _interruptable;
    }
}
