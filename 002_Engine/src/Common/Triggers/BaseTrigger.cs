using UnityEngine;

namespace Belmera.Common.Triggers
{
    /// <summary>A trigger asset: its handlers count fitting events until <see cref="NeededCount"/> is reached.</summary>
    public abstract class BaseTrigger : ScriptableObject
    {
        [SerializeField]
        private int _neededCount = 1;

        public int NeededCount => _neededCount;

        public abstract ITriggerHandler GetHandler();
    }
}
