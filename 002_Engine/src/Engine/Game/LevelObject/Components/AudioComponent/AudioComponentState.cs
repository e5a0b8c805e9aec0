/*
 * Audio settings for one state of the level object: the sound to play on entering it, or none when
 * left empty.
 */
namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    using System;
    using Belmera.Common.Audio;
    using UnityEngine;

    [Serializable]
    public class AudioComponentState : BaseComponentState<AudioComponentStateType>
    {
        #region [ Inspector properties ]

        [SerializeField] AudioData _sound;

        #endregion

        public AudioData Sound => _sound;
    }

    public enum AudioComponentStateType
    {
        Default
    }
}
