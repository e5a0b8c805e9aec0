/*
 * Plays music on one dedicated looping source and sound effects on pooled AudioSources, scaling
 * each by the active profile's music or sound volume. A sound source is reused when it is not
 * playing, or else created on demand, either on the given AudioComponent's object or on the
 * manager's own. _volumesBySounds keeps each sound source's base volume so SetSoundVolume can
 * rescale every tracked source later. A music change runs as a coroutine that can fade out and
 * back in, and starting a new change stops the one in progress. Init must run first because it
 * creates the collections and the music source.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Audio
{
    public class AudioManager : ApplicationSingleton<AudioManager>
    {
        /// <summary>
        /// Base volume of each sound source before profile scaling; StopSound removes entries, and
        /// a newly created source starts at 1.
        /// </summary>
        private Dictionary<AudioSource, float> _volumesBySounds;

        private List<AudioSource> _audioSources;

        private AudioSource _musicAudioSource;

        /// <summary>
        /// Per-track music volume from PlayMusic; the music source plays at _profileMusicVolume *
        /// _musicVolume.
        /// </summary>
        private float _musicVolume;

        private float _profileMusicVolume;

        private float _profileSoundVolume;

        private Coroutine _switchMusicCoroutine;

        protected override void Init()
        {
            // Needs an active profile: GetActiveProfile returns null when none is set, and reading
            // MusicVolume from it then throws.
            _profileMusicVolume = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>().MusicVolume;
            _profileSoundVolume = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>().SoundVolume;
            _volumesBySounds = new Dictionary<AudioSource, float>();
            _audioSources = new List<AudioSource>();
            _musicAudioSource = gameObject.AddComponent<AudioSource>();
            _musicAudioSource.ignoreListenerPause = true;
            // A spatial blend of 1 makes the music source fully 3D, so its loudness depends on
            // distance from the listener.
            _musicAudioSource.spatialBlend = 1f;
            _musicAudioSource.loop = true;
            _musicAudioSource.ignoreListenerPause = true;
        }

        public void SetSoundVolume(float volume)
        {
            _profileSoundVolume = volume;
            // Rescales every tracked source; for example, base 0.5 with profile volume 0.8 gives
            // 0.4. Sources released through StopSound are no longer in the dictionary and are
            // skipped.
            foreach (AudioSource key in _volumesBySounds.Keys)
            {
                key.volume = _volumesBySounds[key] * _profileSoundVolume;
            }
        }

        public void SetMusicVolume(float volume)
        {
            _profileMusicVolume = volume;
            // Takes effect at once. A running fade keeps the target volume it computed when it
            // started.
            _musicAudioSource.volume = _profileMusicVolume * _musicVolume;
        }

        public void PlayMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume = 1f)
        {
            // Requesting the clip that is already assigned changes nothing, so the same track
            // keeps playing without restarting.
            if (_musicAudioSource == null || _musicAudioSource.clip != music)
            {
                if (_switchMusicCoroutine != null)
                {
                    // Stopping the previous switch first keeps two coroutines from stepping the
                    // same source's volume at once.
                    StopCoroutine(_switchMusicCoroutine);
                }
                _switchMusicCoroutine = StartCoroutine(SwitchMusic(music, musicSwitchType, volume));
            }
        }

        private IEnumerator SwitchMusic(AudioClip music, MusicSwitchType musicSwitchType, float volume)
        {
            if (musicSwitchType == MusicSwitchType.Fade)
            {
                // Steps down 0.02 every 0.02 s, so a fade from full volume 1.0 takes about 50
                // steps, roughly one second.
                while (_musicAudioSource.volume > 0f)
                {
                    yield return new WaitForSeconds(0.02f);
                    _musicAudioSource.volume -= 0.02f;
                }
            }
            _musicVolume = volume;
            float newVolume = _profileMusicVolume * _musicVolume;
            _musicAudioSource.clip = music;
            _musicAudioSource.Play();
            if (musicSwitchType == MusicSwitchType.Fade)
            {
                _musicAudioSource.volume = 0f;
                // Fades up in the same steps; for example, profile 0.8 × track volume 1 gives a
                // target of 0.8, reached in about 40 steps. A target of 0 skips the loop.
                while (_musicAudioSource.volume < newVolume)
                {
                    yield return new WaitForSeconds(0.02f);
                    _musicAudioSource.volume += 0.02f;
                }
            }
            // Sets the exact target, which corrects any overshoot from the 0.02 steps. For a
            // non-fade switch, this is the only volume change.
            _musicAudioSource.volume = newVolume;
        }

        public AudioSource PlaySound(AudioComponent audioComponent, AudioData audioData)
        {
            AudioSource audioSource = GetAudioSource(audioComponent);
            // The indexer is used instead of Add because a reused source may already have an
            // entry, or may have lost it in StopSound.
            _volumesBySounds[audioSource] = audioData.Volume;
            audioSource.volume = _profileSoundVolume * audioData.Volume;
            audioSource.clip = audioData.Sound;
            audioSource.loop = audioData.Loop;
            audioSource.Play();
            return audioSource;
        }

        public void StopAllSounds()
        {
            // Stops only the manager's own pool; sources kept in AudioComponent lists are not in
            // _audioSources.
            foreach (AudioSource audioSource in _audioSources)
            {
                audioSource.Stop();
            }
        }

        public void StopSound(AudioSource source)
        {
            if (source != null)
            {
                // Clearing the clip and dropping the volume entry also takes the source out of
                // SetSoundVolume's rescaling.
                source.Stop();
                source.clip = null;
                _volumesBySounds.Remove(source);
            }
        }

        private AudioSource GetAudioSource(AudioComponent audioComponent = null)
        {
            // Searches the component's list when a component is given, otherwise the manager's
            // pool, and returns the first source that is not playing.
            List<AudioSource> audioSources = _audioSources;
            if (audioComponent != null)
            {
                audioSources = audioComponent.AudioSources;
            }
            foreach (AudioSource audioSource in audioSources)
            {
                if (!audioSource.isPlaying)
                {
                    return audioSource;
                }
            }
            AudioSource newAudioSource = audioComponent != null ? audioComponent.gameObject.AddComponent<AudioSource>() : gameObject.AddComponent<AudioSource>();
            if (audioComponent == null)
            {
                // Only manager-owned sources keep playing while the AudioListener is paused.
                newAudioSource.ignoreListenerPause = true;
            }
            newAudioSource.playOnAwake = false;
            newAudioSource.spatialBlend = 1f;
            // The new source goes into whichever list was searched, so it is found and reused next
            // time.
            audioSources.Add(newAudioSource);
            newAudioSource.Stop();
            // A freshly created source never has an entry, so Add cannot collide. PlaySound then
            // overwrites the placeholder 1 with the clip's volume.
            _volumesBySounds.Add(newAudioSource, 1f);
            return newAudioSource;
        }
    }
}
