/*
 * Highlights a group of objects as one: the guards, attractor and trap that share a group index
 * are found by tag, and all their sprite renderers are pooled for the base fade. Hovering any
 * member lights the whole group when the attractor or the trap has pending tasks.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level
{
    public class AttractorGuardTrapHighlight : Highlight
    {
        [SerializeField]
        private int _groupIndex;
        public LevelObject[] Guards { get;private set; }
        public LevelObject Attractor { get;private set; }
        public LevelObject Trap { get;private set; }

        protected override SpriteRenderer[] GetRenderers()
        {
            var renderers = new List<SpriteRenderer>();
            // Runs from the base Awake, so the members are resolved once at startup; for
            // _groupIndex 2 the tags are GuardGroup2, AttractorObjectGroup2 and TrapGroup2.
            Guards = GameObject.FindGameObjectsWithTag($"GuardGroup{_groupIndex}")?.Select(g => g.GetComponent<LevelObject>()).ToArray();
            Attractor = GameObject.FindGameObjectWithTag($"AttractorObjectGroup{_groupIndex}")?.GetComponent<LevelObject>();
            Trap = GameObject.FindGameObjectWithTag($"TrapGroup{_groupIndex}")?.GetComponent<LevelObject>();
            if (Guards != null && Guards.Length > 0)
            {
                renderers.AddRange(Guards.SelectMany(g => g.GetComponentsInChildren<SpriteRenderer>()));
            }
            if (Attractor != null)
            {
                renderers.AddRange(Attractor.GetComponentsInChildren<SpriteRenderer>());
            }
            if (Trap != null)
            {
                renderers.AddRange(Trap.GetComponentsInChildren<SpriteRenderer>());
            }

            return renderers.ToArray();
        }

        protected override bool NeedsHighlight(LevelObject targetLevelObject)
        {
            if (!Guards.Contains(targetLevelObject) && targetLevelObject != Attractor && targetLevelObject != Trap)
            {
                return false;
            }
            // The hovered object only has to belong to the group; whether it lights depends on the
            // attractor's or trap's tasks, not on its own.
            return Attractor?.CurrentState?.Tasks?.Count > 0 || Trap?.CurrentState?.Tasks?.Count > 0;
        }
    }
}
