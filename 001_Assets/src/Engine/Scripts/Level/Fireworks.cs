/*
 * Plays a fireworks effect once a level is finished and every dialog has been shown. Awake moves
 * the hidden effect child under the level. A LevelFinished event then starts a coroutine that
 * polls DialogsUI, and once that returns true the sound plays and the effect is activated.
 * OnDestroy stops the sound and the coroutine and unsubscribes.
 */
using System.Collections;
using Level.Dialogs;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class Fireworks : MonoBehaviour
    {
        [SerializeField] private AudioData _fireworksSound;

        private AudioSource _fireworksAudioSource;

        [SerializeField] private DialogsUI _dialogs;

        private Coroutine _coroutine;

        private Transform _firework;

        private void Awake()
        {
            _firework = transform.GetChild(0);
            // Passing worldPositionStays false keeps the child's local position, rotation and
            // scale, now relative to the level; after this it is no longer a child of this object.
            _firework.SetParent(SceneSingleton<Belmera.Game.Level.Level>.Instance.transform, false);
            _firework.gameObject.SetActive(false);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
        }

        private void OnDestroy()
        {
            if (_fireworksAudioSource != null)
            {
                SceneSingleton<AudioManager>.Instance.StopSound(_fireworksAudioSource);
            }
            
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
        }

        private void OnLevelEvent(LevelEvent levelEvent)
        {
            if (levelEvent.EventSubtype == LevelEventType.LevelFinished)
            {
                _coroutine = StartCoroutine(WaitForShow());
            }
        }
        

        /// <summary>
        /// Polls every 0.1 s after a first 0.1 s delay, reusing one WaitForSeconds instance. If the
        /// dialogs never all show, the effect never starts.
        /// </summary>
        private IEnumerator WaitForShow()
        {
            var wait = new WaitForSeconds(.1f);

            yield return wait;

            while (!_dialogs.IsAllDialogsShown())
            {
                yield return wait;
            }

            _fireworksAudioSource = SceneSingleton<AudioManager>.Instance.PlaySound(null, _fireworksSound);
            _firework.gameObject.SetActive(true);
        }
    }
}
