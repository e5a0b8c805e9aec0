/*
 * On entering a state, switches off every GameObject that state lists. Leaving the state does not
 * switch them back on.
 */
namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    using UnityEngine;

    public class StatedGameObjectsComponent : BaseComponent<StatedGameObjectsComponentState, StatedGameObjectsComponentStateType>
    {
        protected override void ActivateCurrentState()
        {
            foreach (GameObject gameObject in CurrentState.GameObjects)
            {
                gameObject.SetActive(false);
            }
        }
        
        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
        }
    }
}
