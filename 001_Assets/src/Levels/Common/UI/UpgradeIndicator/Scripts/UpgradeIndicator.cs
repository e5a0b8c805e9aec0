/*
 * Swaps an indicator image between an active and an inactive sprite for one level object, based on
 * whether the first task of the object's current state can run and a free work waypoint exists.
 * While enabled it re-evaluates on every navigation graph and resource event. SetLevelObject binds
 * the object and evaluates at once, and it must run before any such event, because the evaluation
 * reads the object without a null check.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using ContextMenu = Level.ContextMenu.ContextMenu;

namespace Level
{
	public class UpgradeIndicator : MonoBehaviour
	{
		[SerializeField]
		private Image _image;

		[SerializeField]
		private Sprite _activeSprite;

		[SerializeField]
		private Sprite _inactiveSprite;

		private LevelObject _levelObject;

		private WorkComponent _workComponent;

		private void OnEnable()
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<NavGraphEvent>(OnNavGraphEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceEvent);
		}

		private void OnDisable()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<NavGraphEvent>(OnNavGraphEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceEvent);
		}

		private void OnResourceEvent(ResourceValueEvent obj)
		{
			UpdateImage();
		}

		private void OnNavGraphEvent(NavGraphEvent obj)
		{
			UpdateImage();
		}

		public void SetLevelObject(LevelObject levelObject)
		{
			_levelObject = levelObject;
			_workComponent = _levelObject.GetComponent<WorkComponent>();
			UpdateImage();
		}

		private void UpdateImage()
		{
			// Only the first task counts; with no task the sprite is left as it was.
			Belmera.Game.TaskManagement.Task task = System.Linq.Enumerable.FirstOrDefault(_levelObject.CurrentState.Tasks);
			if (task == null)
			{
				return;
			}

			// The waypoint search is limited to the edges affected by the context menu's base
			// point.
			bool isTaskAvailable = task.IsTaskAvailable(_levelObject);
			(Belmera.Game.NavGraph.NavGraphPoint, float) nearestFreeWaypoint = _workComponent
				.GetNearestFreeWaypointWithDistance(SceneSingleton<ContextMenu.ContextMenu>.Instance.BasePoint.AffectedEdges, false);

			if (!isTaskAvailable || nearestFreeWaypoint.Item1 == null)
			{
				_image.sprite = _inactiveSprite;
				return;
			}

			_image.sprite = _activeSprite;
		}
	}
}
