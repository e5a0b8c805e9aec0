/*
 * Keeps one pooled upgrade indicator per level object whose current state offers any configured
 * task that the level config does not restrict, and returns the indicator to the cache when a
 * state change removes those tasks. An entry is first added with a null value, marking a show that
 * waits one frame. A hide during that wait removes the entry, and the coroutine then abandons the
 * show. A second show for the same object is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.UIElementsPositions;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
	public class UpgradeIndicatorDrawer : MonoBehaviour
	{
		[SerializeField]
		private GameObject _icon;
		private CachablePrefab _iconCachable;

		[SerializeField]
		private Task[] _tasks;

		/// <summary>
		/// The value is null while a show is pending and holds the indicator once it is placed.
		/// </summary>
		private Dictionary<LevelObject, GameObject> _existingIndicators;

		private void Start()
		{
			_iconCachable = _icon.GetComponent<CachablePrefab>();
			_existingIndicators = new Dictionary<LevelObject, GameObject>();

			SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
		}

		private void OnDestroy()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
		}



		private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
		{
			if (levelObjectEvent.EventSubtype != LevelObjectEventType.CurrentStateChanged)
				return;

			IEnumerable<Task> currentTasks = levelObjectEvent.Target.CurrentState.Tasks;

			// For example, if the state offers tasks A and B, _tasks holds A, and the level
			// restricts A, no task qualifies and the indicator is hidden.
			if (currentTasks.Intersect(_tasks)
				.Any(t => !SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(t)))
			{
				StartCoroutine(ShowIndicator(levelObjectEvent.Target));
			}
			else
			{
				HideIndicator(levelObjectEvent.Target);
			}
		}

		private IEnumerator ShowIndicator(LevelObject levelObject)
		{
			if (_existingIndicators.ContainsKey(levelObject))
				yield break;
			_existingIndicators.Add(levelObject, null);

			// Wait for UNSHOW animation of previous task to finish
			yield return new WaitForEndOfFrame();

			// Aborts if a hide removed the entry during the wait or the entry already holds an
			// indicator.
			if (!_existingIndicators.TryGetValue(levelObject, out GameObject pending) || pending != null)
				yield break;

			GameObject indicator = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_iconCachable);
			UpgradeIndicator upgradeIndicator = indicator.GetComponent<UpgradeIndicator>();
			upgradeIndicator.SetLevelObject(levelObject);

			indicator.transform.SetParent(transform, false);

			UIElementPosition elementPosition = null;

			UIElementsPositionsComponent uiElementsPositionsComponent = levelObject.GetComponent<UIElementsPositionsComponent>();
			Transform objectTransform = levelObject.transform;
			if (uiElementsPositionsComponent != null)
			{
				elementPosition = uiElementsPositionsComponent.GetUIElementPositionFor(_icon);
			}

			if (elementPosition == null)
			{
				// Without a configured position, the icon is projected from one unit up and one
				// unit right of the object's pivot.
				indicator.transform.position = Camera.main.WorldToScreenPoint(objectTransform.position + Vector3.up + Vector3.right);
				indicator.transform.localScale = Vector3.one;
			}
			else
			{
				// The configured offset is rotated with the object and scaled by its x scale only;
				// an offset of (0,2,0) with scale 0.5 and no rotation lands one unit above the
				// pivot.
				indicator.transform.position = Camera.main.WorldToScreenPoint(objectTransform.rotation * elementPosition.ElementPosition * objectTransform.localScale.x + objectTransform.position);
				indicator.transform.localScale = elementPosition.ElementScale;
			}

			_existingIndicators[levelObject] = indicator;
		}

		private void HideIndicator(LevelObject levelObject)
		{
			if (!_existingIndicators.ContainsKey(levelObject))
				return;

			// For a pending entry the stored value is null, and removing the key is what cancels
			// the pending show.
			SceneSingleton<PrefabsCache>.Instance?
				.FreeCachedInstance(_existingIndicators[levelObject]?.GetComponent<CachablePrefab>());

			_existingIndicators.Remove(levelObject);
		}
	}
}
