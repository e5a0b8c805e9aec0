/*
 * Sets up a Country Heroes level and reports when it is complete. Init picks the camera zoom from
 * the screen aspect, turns cheats on in the editor, subscribes to trigger events and starts the
 * handler of the end trigger named in the level config. When that exact handler reports
 * fulfilment, the star count from LevelResultCalculator is passed to the static
 * LevelCompletedHandler. OnDestroy removes the subscription.
 */
using System;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class CountryHeroesLevel : Belmera.Game.Level.Level
    {
        public bool CanStart { get; set; } = false;

        /// <summary>
        /// Being static, its subscribers belong to the type rather than to one level and stay
        /// attached after this level is destroyed; the null-conditional invoke makes having no
        /// subscriber harmless.
        /// </summary>
        public static Action<int> LevelCompletedHandler;

        private ITriggerHandler _endTrigger;

        protected override void Init()
        {
            base.Init();
            float screenRatio = (float)Screen.width / Screen.height;

            // Wider screens get a smaller orthographic size: 1920x1080 gives a ratio of 1.78 and a
            // size of 5.4, while 1024x768 gives 1.33 and 6.4.
            if (screenRatio > 1.5f)
            {
                Camera.main.orthographicSize = 5.4f; 
            }
            else if(screenRatio <= 1.5f)
            {
                Camera.main.orthographicSize = 6.4f;
            }

            if (Application.isEditor)
            {
                Cheats.Enabled = true;
            }


            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            // The cast requires LevelConfig to be a CountryHeroesLevelConfig. The listener is
            // added before the handler starts, so any event raised after Start already reaches
            // OnTriggerHandlerEvent.
            _endTrigger = ((CountryHeroesLevelConfig) LevelConfig).LevelEndTrigger.GetHandler();
            _endTrigger.Start();
            
        }
        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerFullFilled) return;
            
            // Other handlers raise the same event type, so only the handler started in Init counts
            // as level completion.
            if (triggerHandlerEvent.Target != _endTrigger) return;
            
            int starsCount = LevelResultCalculator.CalculateStarsCount();
            
            LevelCompletedHandler?.Invoke(starsCount);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null-conditional covers the case where the EventManager singleton no longer
            // exists during teardown.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        }
    }
}
