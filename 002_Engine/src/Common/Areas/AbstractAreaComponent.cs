/*
 * Gathers the TComponent objects lying inside the area once every component of the object has
 * activated its state. The area's center is the object's position plus the state's Center, and the
 * list is rebuilt on each completed activation. Entering or leaving a state does nothing else
 * here.
 */
namespace Belmera.Common.Areas
{
    using System.Collections.Generic;
    using Belmera.Game.LevelObject.Components;
    using UnityEngine;

    /// <summary>A level object component acting on the components of type <typeparamref name="TComponent"/> inside its area.</summary>
    public abstract class AbstractAreaComponent<TState, TComponent> : BaseComponent<TState, AbstractAreaComponentStateType>
        where TState : AbstractAreaComponentState
        where TComponent : MonoBehaviour, IComponentAffectedByArea
    {
        private readonly List<TComponent> _affectedComponents = new List<TComponent>();

        protected IReadOnlyList<TComponent> AffectedComponents => _affectedComponents;

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
            _affectedComponents.Clear();
            Vector3 center = transform.position + CurrentState.Center;
            foreach (TComponent component in FindObjectsOfType<TComponent>())
            {
                // Casting to Vector2 drops z, so distance is measured in the XY plane only. A
                // point 3 and 4 away in x and y is 5 away, which is inside a radius of 5 because
                // the test is inclusive.
                Vector2 offset = component.AffectedPoint - center;
                if (offset.magnitude <= CurrentState.Radius)
                {
                    _affectedComponents.Add(component);
                }
            }
        }

        protected override void DeactivateCurrentState()
        {
        }
    }
}
