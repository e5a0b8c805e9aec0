/*
 * Drives a single on-screen progress bar for one tracked level object, filling it from that
 * object's work progress or producer progress. The bar appears when the pointer enters an object
 * with an active work or producer component, or when a queued task is invoked on an object whose
 * work lasts at least one second. It disappears on pointer exit, when the tracked task finishes,
 * or on a work or producer state change. Hiding deactivates the game object, so listeners are
 * added in Start and removed in OnDestroy rather than on enable and disable.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
	public class WorkProgressDrawer : MonoBehaviour
	{
		[SerializeField]
		private GameObject _workProgress;

		[SerializeField]
		private Image _bar;

		private LevelObject _currentLevelObject;

		private void Start()
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(
				OnTaskEvent);

			// The bar starts hidden, and the listeners registered above keep receiving events
			// while it is inactive.
			gameObject.SetActive(false);
		}

		private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
		{
			
			if (taskInQueueEvent.EventSubtype == TaskManagerEventType.EventInvoked)
			{
                // The coroutine runs on the level singleton because this object may be inactive,
                // and Unity does not start coroutines on an inactive game object.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.StartCoroutine(DelayedTaskShow(taskInQueueEvent.Target));
			}
			else if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskFinished && taskInQueueEvent.Target.Target == _currentLevelObject)
			{
				Hide();
			}
		}

	    private IEnumerator DelayedTaskShow(TaskInQueue taskInQueue)
	    {
            // Wait for Hide command to finish due to previous task
	        yield return new WaitForEndOfFrame();

	        WorkComponent taskInQueueTargetWorkComponent = taskInQueue.Target.GetComponent<WorkComponent>();
	        if (taskInQueueTargetWorkComponent != null
	            && taskInQueueTargetWorkComponent.WorkTime >= 1.0f)
	        {
	            Show(taskInQueue.Target);
            }
        }

        private void OnDestroy()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
		}

		private void OnProducerComponentEvent(ObjectProducerEvent objectProducerEvent)
		{
			// Events from any object other than the tracked one are ignored; after Hide nothing is
			// tracked, so every event is ignored.
			if (objectProducerEvent.Target.LevelObject != _currentLevelObject)
			{
				return;
			}

			if (objectProducerEvent.EventSubtype == ObjectProducerEventType.ProducerStateChange)
			{
                // При снятии с производства не показываем прогресс
				Hide();
			}
			else
			{
				UpdateProducerComponent(objectProducerEvent.Target);
			}
		}

		private void OnWorkComponentEvent(WorkComponentEvent workComponentEvent)
		{
			if (workComponentEvent.Target.LevelObject != _currentLevelObject)
			{
				return;
			}

			if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkStateChange)
			{
			    // При снятии с производства не показываем прогресс.
				Hide();
			}
			else
			{
				UpdateWorkComponent(workComponentEvent.Target);
			}
		}

		private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
		{
			// Enter is handled only while the bar is hidden and exit only while it is shown, so
			// moving between objects needs an exit before the next enter takes effect.
			if (!isActiveAndEnabled && levelMouseEvent.EventSubtype == LevelMouseEventType.MouseEnter)
			{
				LevelObject levelObject = levelMouseEvent.Target as LevelObject;
				if (levelObject == null)
				{
					return;
				}

				WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
				ObjectProducerComponent producerComponent = levelObject.GetComponent<ObjectProducerComponent>();

				// The bar shows if either component exists and is active; both update calls below
				// skip a missing or inactive component.
				if (workComponent == null || !workComponent.Active)
				{
					if (producerComponent == null || !producerComponent.Active)
					{
						return;
					}
				}

				Show(levelObject);
				UpdateWorkComponent(workComponent);
				UpdateProducerComponent(producerComponent);
			}
			else if (isActiveAndEnabled
			         && levelMouseEvent.EventSubtype == LevelMouseEventType.MouseExit)
			{
				Hide();
			}
		}

		private void Show(LevelObject levelObject)
		{
			_bar.fillAmount = 0.0f;
			gameObject.SetActive(true);
			_currentLevelObject = levelObject;

			WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
			// Only the x and y of the workpoint centre are added to its position; an object
			// without work is anchored at its own position.
			NavGraphPoint workpoint = workComponent != null ? workComponent.GetWorkpoint() : null;
			// a producer without work is shown at the object itself
			Vector3 position = workpoint != null ? workpoint.transform.position + new Vector3(workpoint.Center.x, workpoint.Center.y) : levelObject.transform.position;

			Debug.Log(position);
			// The anchor is lowered 0.4 world units before projection to screen space.
			transform.position = Camera.main.WorldToScreenPoint(position + Vector3.down * 0.4f);

			// constrain progress bar on screen
			RectTransform progressTransform = transform as RectTransform;
			RectTransform parentTransform = transform.parent.transform as RectTransform;
			Vector3 rPos = progressTransform.localPosition;
			Vector3 minPosition = parentTransform.rect.min - progressTransform.rect.min;
			Vector3 maxPosition = parentTransform.rect.max - progressTransform.rect.max;
			// Only y is clamped, between the parent's bottom edge and 150 local units below its
			// top. For example, a parent spanning y -540..540 and a bar spanning -20..20 allow y
			// from -520 to 370.
			rPos.y = Mathf.Clamp(progressTransform.localPosition.y, minPosition.y, maxPosition.y - 150);
			progressTransform.localPosition = rPos;
		}

		private void UpdateWorkComponent(WorkComponent workComponent)
		{
			if (workComponent == null || !workComponent.Active)
			{
				return;
			}

			// Work shorter than one second hides the bar instead of filling it.
			if (workComponent.WorkTime < 1.0)
			{
				Hide();
				return;
			}

			_bar.fillAmount = workComponent.WorkProgress;
		}

		private void UpdateProducerComponent(ObjectProducerComponent producerComponent)
		{
			if (producerComponent == null || !producerComponent.Active)
			{
				return;
			}

			_bar.fillAmount = producerComponent.Progress;
		}

		private void Hide()
		{
			// Clearing the tracked object makes every later work and producer event fail the
			// ownership check until the next Show.
			_currentLevelObject = null;
			gameObject.SetActive(false);
		}
	}
}
