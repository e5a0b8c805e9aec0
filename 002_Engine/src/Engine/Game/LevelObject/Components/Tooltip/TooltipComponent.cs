namespace Belmera.Game.LevelObject.Components.Tooltip
{
    /// <summary>The tooltip text of the level object in its current state.</summary>
    public class TooltipComponent : BaseComponent<TooltipComponentState, TooltipComponentStateType>
    {
        public TooltipComponentState GetCurrentState() => CurrentState;

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
        }
    }
}
