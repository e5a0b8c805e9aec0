/*
 * Once activation completes, applies its state's additional task costs to every
 * TaskCostModifierComponent the area affects, then dispatches Modified. On deactivation it removes
 * those same cost entries again.
 */
namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    using Common.Areas;
    using Belmera.Utils.Singleton;
    using TaskCostModifier;
    using TaskManagement;

    public class TaskCostModifierAreaComponent : AbstractAreaComponent<TaskCostModifierAreaComponentState, TaskCostModifierComponent>
    {
        protected override void OnActivationComplete()
        {
            base.OnActivationComplete();

            foreach (TaskCostModifierComponent modifierComponent in AffectedComponents)
            {
                modifierComponent.Modify(CurrentState.AdditionalCosts);
            }
            
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType.Modified, this));
        }

        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();

            foreach (TaskCostModifierComponent modifierComponent in AffectedComponents)
            {
                // List.Remove drops only the first equal entry per call, so a cost added twice,
                // for example by two activations, leaves one copy behind.
                foreach (TaskCost additionalCost in CurrentState.AdditionalCosts)
                {
                    modifierComponent.AdditionalTaskCosts.Remove(additionalCost);
                }
            }
        }
    }
}
