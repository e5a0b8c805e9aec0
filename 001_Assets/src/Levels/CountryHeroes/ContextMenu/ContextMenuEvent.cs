/*
 * Event naming the task a context-menu click concerns, matched by ContextMenuTrigger.
 */
using Belmera.Common.Events;
using Belmera.Game.TaskManagement;

namespace Level.ContextMenu
{
	public class ContextMenuEvent : BaseEvent<ContextMenuEventType, Task>
	{
		public ContextMenuEvent(ContextMenuEventType eventType, Task target)
		{
			EventSubtype = eventType;
			Target = target;
		}
	}
}
