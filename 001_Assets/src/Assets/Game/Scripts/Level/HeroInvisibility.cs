/*
 * Hides a set of game objects while the level object is in a configured state, and shows them
 * again when it leaves that state, checking on each triggered event. SetInvisible can also be
 * called directly with directions that cancel the hiding.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;

namespace Level
{
    public class HeroInvisibility : TriggeredLevelObject
    {
        [SerializeField]
        private GameObject[] arrayGameObject;
        
        [SerializeField]
        private string tagInvisibility;
        
        [SerializeField]
        private string invisibleState;
        
        private RunnerComponent runner;
        /// <summary>
        /// Records that the state check hid the objects, so SetVisible runs once on leaving the
        /// state rather than on every event outside it.
        /// </summary>
        private bool inInvisibleState;

        protected override void Start()
        {
            base.Start();
            runner = GetComponent<RunnerComponent>();
        }

        protected override void TriggeredEvent(LevelObjectEvent obj)
        {
            base.TriggeredEvent(obj);

            if (levelObject.CurrentStateName == invisibleState)
            {
                SetInvisible();
                inInvisibleState = true;
            }
            else if (inInvisibleState)
            {
                SetVisible();
                inInvisibleState = false;
            }
        }

        /// <summary>
        /// Hiding is skipped when the runner's current speed points within 15 degrees of any
        /// forbidden direction; with no list given, it always hides.
        /// </summary>
        public void SetInvisible(List<Vector2> forbiddenDirections = null)
        {
            if (forbiddenDirections != null)
            {
                var currentDir = new Vector2(runner.SpeedX, runner.SpeedY);
                foreach (var forbiddenDir in forbiddenDirections)
                {
                    // Vector2.Angle is unsigned and in degrees: moving (1, 0) against a forbidden
                    // (1, 0.2) gives about 11.3, which is under 15, so nothing is hidden. A zero
                    // speed gives an angle of 0 and also cancels.
                    if (Vector2.Angle(currentDir, forbiddenDir) < 15f)
                    {
                        return;
                    }
                }
            }
            
            arrayGameObject.ToList().ForEach(o =>
            {
                o.SetActive(false);
                return;
            });
        }
        
        public void SetVisible()
        {
            arrayGameObject.ToList().ForEach(o =>
            {
                o.SetActive(true);
                return;
            });
        }
    }
}
