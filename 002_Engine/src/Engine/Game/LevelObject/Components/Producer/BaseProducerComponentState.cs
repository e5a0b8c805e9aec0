/*
 * Adds a duration, Time, to the component state. Each producer step divides elapsed time by it, so
 * a larger value slows production.
 */
namespace Belmera.Game.LevelObject.Components.Producer
{
    using UnityEngine;

    public class BaseProducerComponentState : BaseComponentState<BaseProducerComponentStateType>
    {
        #region [ Inspector properties ]

        [SerializeField] float _time;
        #endregion

        public float Time => _time;
    }
}
