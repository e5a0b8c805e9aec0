/*
 * On entering a state, plays that state's sound through the scene's AudioManager and keeps the
 * source it returns. On leaving the state, it stops that source only when the sound is marked Loop
 * or Interruptable, so other sounds play to their end. Without an AudioManager or a sound, nothing
 * plays.
 */
namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    using System.Collections.Generic;
    using Belmera.Common.Audio;
    using Belmera.Utils.Singleton;
    using UnityEngine;

    /// <summary>Plays the sound of the level object's current state from the object's own audio sources.</summary>
    public class AudioComponent : BaseComponent<AudioComponentState, AudioComponentStateType>
    {
        private readonly List<AudioSource> _audioSources = new List<AudioSource>();
        private AudioSource _playing;

        public List<AudioSource> AudioSources => _audioSources;

        protected override void ActivateCurrentState()
        {
            if (CurrentState.Sound != null && SceneSingleton<AudioManager>.Instance != null)
            {
                _playing = SceneSingleton<AudioManager>.Instance.PlaySound(this, CurrentState.Sound);
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // _playing is set only when the state had a sound, so Sound is non-null whenever this
            // check reaches it.
            if (_playing != null && (CurrentState.Sound.Loop || CurrentState.Sound.Interruptable))
            {
                SceneSingleton<AudioManager>.Instance?.StopSound(_playing);
            }
            _playing = null;
        }
    }
}
