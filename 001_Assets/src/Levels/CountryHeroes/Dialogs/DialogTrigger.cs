using Belmera.Common.Triggers;
using Belmera.Game.Level;
using UnityEngine;

namespace Level.Dialogs
{
	/// <summary>
	/// DialogTrigger is listening for Dialog event and executing action assigned on event happened
	/// </summary>
	[CreateAssetMenu(menuName = "CountryHeroes/Triggers/Dialog", fileName = nameof(DialogTrigger))]
	public class DialogTrigger : Trigger<DialogEvent, DialogEventType, int>
	{
		[SerializeField] private int _dialogIndex;

		public override bool EventFitsConditions(DialogEvent triggerEvent,
			TriggerHandler<DialogEvent, DialogEventType, int> triggerHandler)
		{
			// Only Show and Hide events for the dialog at _dialogIndex in the level config match.
			if (triggerEvent.Target == _dialogIndex)
			{
				return true;
			}
			return false;
		}
	}
}
