/*
 * Turns clicks on level objects into task actions. Each click passes a series of filters: level
 * not started, roof or fog under the cursor, and restricted or tutorial-blocked tasks. Clicking an
 * object whose task is queued but not begun cancels it. Otherwise the first task of the object's
 * current state is queued when available. When it is not, the code plays a failure sound, reports
 * each missing resource through events and shows a tooltip. The fog colliders and base nav point
 * are captured once in Init and reused for every click.
 */
using System.Linq;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.ContextMenu
{
	/// <summary>
	/// The ContextMenu manager. Shows context menu on the level
	/// </summary>
	public class ContextMenu : SceneSingleton<ContextMenu>
	{
		[SerializeField] private string _baseTag;
		[SerializeField] public AudioData TaskUnavailableSound;
		[SerializeField] private AudioData _levelObjectClick;
		private NavGraphPoint _basePoint;
		private Collider2D[] _fogColliders;
		public NavGraphPoint BasePoint => _basePoint;

		protected override void Init()
		{
			// Fog colliders are cached once, so fog objects created later are not checked.
			_fogColliders = GameObject.FindGameObjectsWithTag("Fog").Select(go => go.GetComponent<Collider2D>()).ToArray();
			_basePoint = GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();
			EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
		}

		protected override void OnDestroy()
		{
			EventManager.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
			base.OnDestroy();
		}

		private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
		{
			// Clicks are ignored while the level is paused; DialogsUI sets Started to false while
			// a dialog is open.
			if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
			{
				return;
			}
			if (levelMouseEvent.EventSubtype != LevelMouseEventType.CLICK)
			{
				return;
			}

			var levelObject = levelMouseEvent.Target as LevelObject;
			if (levelObject == null)
			{
				return;
			}
			
			// A zero direction with zero distance returns every collider under the cursor's world
			// point.
			var raycast = Physics2D.RaycastAll(
				new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
					Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, 0);

			foreach (var hit2D in raycast)
			{
				// A roof over the point blocks the click entirely, even when the clicked object
				// lies beneath it.
				if (hit2D.transform.tag == "Roof")
				{
					return;
				}
			}

			if (_fogColliders.Length != 0)
			{
				var hits = Physics2D.RaycastAll(
						new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
							Camera.main.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero, 0)
					.Select(h => h.collider);
				// Any hit that is one of the cached fog colliders means the object is hidden, so
				// only the fog tooltip is shown.
				var fogs = hits.Intersect(_fogColliders);
				if (fogs.Any())
				{
					SceneSingleton<Tooltip>.Instance.Show(levelObject,
						SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString("object_under_fog"));
					return;
				}
			}

			var workComponent = levelObject.GetComponent<WorkComponent>();
			// A second click on an object whose task is still waiting for a worker cancels that
			// task.
			if (workComponent != null && workComponent.CurrentTask != null && !workComponent.WorkStarted)
			{
				TaskManager.Instance.CancelTask(workComponent.CurrentTask);
			}
			else if (levelObject.CurrentState?.Tasks != null &&
			         levelObject.CurrentState.Tasks.Count > 0 &&
			         !SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(
				         levelObject.CurrentState.Tasks[0]))
			{
				if (workComponent == null && levelObject.gameObject.tag == "Kelt")
				{
					return;
				}

				if (levelObject.gameObject.GetComponent<GOTooptipComponent>())
				{
					return;
				}
				
				// There is no path when the object has no work component, or when no free waypoint
				// is found from the base point's edges (the tuple's first item is null).
				var noPath = workComponent == null ||
					workComponent.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges, false).Item1 == null;

				if (noPath)
				{
					SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);
					SceneSingleton<Tooltip>.Instance.Show(levelObject,
						SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString("no_path"));
					SceneSingleton<BlockedPathDrawer>.Instance.Show(workComponent, _basePoint);
					return;
				}
				
				SceneSingleton<EventManager>.Instance.DispatchEvent(
					new NoResourceEvent(NoResourceEventType.STOP_BLINK, null));

				// When the tutorial lists tasks, the click proceeds only if the object's state
				// shares at least one task with that list.
				if (SceneSingleton<Tutorial.TutorialUI>.Instance.RestrictedTasks != null &&
				    SceneSingleton<Tutorial.TutorialUI>.Instance.RestrictedTasks.Length != 0 &&
				    !SceneSingleton<Tutorial.TutorialUI>.Instance.RestrictedTasks.Intersect(levelObject.CurrentState.Tasks).Any())
				{
					return;
				}

				// Availability is decided by the task itself for this object; on success, the task
				// is handed to the TaskManager.
				if (levelObject.CurrentState.Tasks[0].IsTaskAvailable(levelObject))
				{
					SceneSingleton<AudioManager>.Instance.PlaySound(null, _levelObjectClick);
					SceneSingleton<TaskManager>.Instance.AddTask(levelObject, levelObject.CurrentState.Tasks[0]);
				}
				else
				{
					var notEnoughHeroes = false;
					SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);
					// Every unmet cost is reported. For example, a cost of 3 of a resource the
					// level has 1 of sends one NO_RESOURCE context event and one NoResourceEvent
					// for that resource.
					foreach (var taskCost in levelObject.CurrentState.Tasks[0].GetCurrentCosts(levelObject))
					{
						if (SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(taskCost.Resource) <
						    taskCost.ResourceCount)
						{
							if (taskCost.Resource is WorkerResource)
							{
								notEnoughHeroes = true;
							}

							SceneSingleton<EventManager>.Instance.DispatchEvent(new ContextMenuEvent(
								ContextMenuEventType.NO_RESOURCE, levelObject.CurrentState.Tasks[0]));
							SceneSingleton<EventManager>.Instance.DispatchEvent(new NoResourceEvent(NoResourceEventType.NO_RESOURCE, taskCost.Resource));
						}
					}

					if (notEnoughHeroes)
					{
						SceneSingleton<Tooltip>.Instance.Show(levelObject, 
							SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString("no_heroes"));
					}
					else
					{
						// workComponent is non-null here because a null one already returned
						// through the no-path branch.
						SceneSingleton<Tooltip>.Instance.Show(levelObject, levelObject.CurrentState.Tasks[0], true, workComponent.transform, false);
					}

				}
			}
		}
	}
}
