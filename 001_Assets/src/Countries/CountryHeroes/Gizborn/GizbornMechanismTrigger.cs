using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using UnityEngine;

namespace Level.Gizborn
{
	/// <summary>
	/// GizbornMechanismTrigger is listening for GizbornMechanism event and executing action assigned on event happened
	/// </summary>
	[CreateAssetMenu(menuName = "CountryHeroes/Triggers/" + nameof(GizbornMechanismTrigger))]
	public class GizbornMechanismTrigger : Trigger<GizbornMechanismEvent, GizbornMechanismEventType, LevelObject>
	{
		/// <summary>
		/// Adds no condition of its own, neither on the target nor on the subtype, so every gizborn
		/// event passes this check.
		/// </summary>
		public override bool EventFitsConditions(GizbornMechanismEvent triggerEvent,
			TriggerHandler<GizbornMechanismEvent, GizbornMechanismEventType, LevelObject> triggerHandler)
		{
			return true;
		}
	}
}
