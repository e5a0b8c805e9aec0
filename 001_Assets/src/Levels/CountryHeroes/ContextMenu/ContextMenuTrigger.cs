using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Level.ContextMenu
{
	/// <summary>
	/// ContextMenuTrigger is listening for ContextMenu event and executing action assigned on event happened
	/// </summary>
	[CreateAssetMenu(menuName = "CountryHeroes/Triggers/ContextMenu", fileName = nameof(ContextMenuTrigger))]
	public class ContextMenuTrigger : Trigger<ContextMenuEvent, ContextMenuEventType, Task>
	{
		[SerializeField] private Task _task;
		public override bool EventFitsConditions(ContextMenuEvent triggerEvent,
			TriggerHandler<ContextMenuEvent, ContextMenuEventType, Task> triggerHandler)
		{
			// Only events for the task set on this asset match, compared by reference.
			if (triggerEvent.Target == _task)
			{
				return true;
			}
			return false;
		}
	}
}
