/*
 * Shows one scene-wide tooltip panel with localized text, resource costs and rewards, placed over
 * a level object or UI element and kept inside its parent rectangle. Mouse-over events choose the
 * content from the hovered object's state, resource changes rebuild the current task tooltip in
 * place, and a level win hides it. Every text path ends in the Show overload that takes a
 * LevelObject and a string. That overload picks a background sprite by line count, cancels any
 * pending timed hide and, unless only refreshing, repositions the panel through a coroutine. The
 * last object, task and target shown are stored for later refreshes and for Hide.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Tooltip;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
	public class Tooltip : SceneSingleton<Tooltip>
	{
		/// <summary>
		/// Hex colours without the leading '#'. They are inserted after '#' in TextMeshPro colour
		/// tags, and ResourceValueDrawerItem matches them to choose a sign.
		/// </summary>
		public const string GREEN_COLOR = "2B8E05";
		public const string NORMAL_COLOR = "45240c";
		public const string RED_COLOR = "C81200";

		private TextMeshProUGUI _text;
		private Image _image;
		[SerializeField] private Sprite[] _sprites;
		private Coroutine _hideCoroutine;
		
		// for refresh
		private LevelObject _levelObject;
		private Task _task;
		private Transform _targetTransform;
		/// <summary>
		/// Selects which task overload OnResourceValueEvent rebuilds: the shortage view when true,
		/// the cost view otherwise.
		/// </summary>
		private bool _isNoResources;
		private Coroutine showing;

		/// <summary>
		/// The panel starts hidden, and its listeners stay registered until OnDestroy removes them.
		/// </summary>
		protected override void Init()
		{
			_text = GetComponentInChildren<TextMeshProUGUI>();
			_image = GetComponent<Image>();
			gameObject.SetActive(false);

			SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
		}

		private void OnLevelEvent(LevelEvent levelEvent)
		{
			if (levelEvent.EventSubtype == LevelEventType.LevelWon)
			{
				Hide();
			}
		}

		void OnDestroy()
		{
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
		}

		/// <summary>
		/// Unlike Hide, this ignores a pending timed hide and keeps the stored object and task.
		/// Resource events therefore still rewrite the text while the panel is hidden.
		/// </summary>
		internal void ForceHide()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Hover delay in seconds, used for mouse-over events. Inside the private Show below, a
		/// parameter of the same name hides this field.
		/// </summary>
		[SerializeField]
		private float delayMouseOver = 1;
		/// <summary>
		/// Picks the content from the object's current state. One unrestricted task gives the full
		/// task tooltip, and one restricted task gives only the TooltipComponent text. No task or
		/// several tasks fall through to the guard or attractor hints, and a state matching none of
		/// these shows nothing.
		/// </summary>
		private void Show(LevelObject levelObject, float delayMouseOver = 0)
		{
			var currentState = levelObject.CurrentState;
			if (currentState == null)
			{
				return;
			}
			if (currentState.Tasks != null && currentState.Tasks.Count == 1 && !SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(currentState.Tasks[0]))
			{
				Show(levelObject, currentState.Tasks[0], delayMouseOver: delayMouseOver);
			}
			else if (currentState.Tasks != null && currentState.Tasks.Count == 1)
			{
				var tooltipComponent = levelObject.GetComponent<TooltipComponent>();
				string textToShow = "";
				textToShow += tooltipComponent == null || tooltipComponent.GetCurrentState() == null ? "" : SceneSingleton<LocalizationManager>.Instance.GetString(tooltipComponent.GetCurrentState().TooltipText);
				if (string.IsNullOrEmpty(textToShow))
				{
					return;
				}
				// Localized strings may hold a literal backslash-n pair; here and in the other
				// text paths it is turned into a real line break.
				textToShow = textToShow.Replace("\\n", "\n");
				Show(levelObject, textToShow);
			}
			else
			{
				var trap = levelObject.GetComponent<AttractorGuardTrapHighlight>();
				if (trap == null)
				{
					return;
				}
				// A guard gets its hint only while its state name contains "Idle", and the
				// attractor only in the state "WaitForActivation".
				if (trap.Guards.Contains(levelObject) && levelObject.CurrentStateName.Contains("Idle"))
				{
					Show(levelObject, SceneSingleton<LocalizationManager>.Instance.GetString("guard_tooltip"));
				}
				else if (trap.Attractor == levelObject && levelObject.CurrentStateName == "WaitForActivation")
				{
					Show(levelObject, SceneSingleton<LocalizationManager>.Instance.GetString("attractor_tooltip"));
				}
			}
				
		}

		/// <summary>
		/// Shows raw text at the object's position plus offset, without changing the background
		/// sprite or starting a hide timer.
		/// </summary>
		public void Show(string msg, GameObject obj, Vector3 offset)
		{
			if (_hideCoroutine != null)
			{
				StopCoroutine(_hideCoroutine);
				_hideCoroutine = null;
			}
			_text.SetText(msg);
			this.gameObject.transform.position = obj.transform.position + offset;
			this.gameObject.SetActive(true);
		}

		public void Show(string msg, GameObject obj, Vector3 offset, bool isMultiline)
		{
			msg = msg.Replace("\\n", "\n");
			if (!isMultiline)
			{
				Show(msg, obj, offset);
				return;
			}
			if (_hideCoroutine != null)
			{
				StopCoroutine(_hideCoroutine);
				_hideCoroutine = null;
			}
			// The line count picks the background: three lines use _sprites[2], so the array needs
			// one sprite for each possible line count.
			int rows = msg.Split(new[] { "\n" }, System.StringSplitOptions.None).Length;
			_image.sprite = _sprites[rows - 1];
			_image.SetNativeSize();
			this.gameObject.transform.position = obj.transform.position + offset;
			_text.SetText(msg);
			this.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// Shows the achievement's localized title above its localized description, one unit up and
		/// one unit right of the object. Both strings are looked up by the enum name, and by the
		/// name plus "descr" for the description.
		/// </summary>
		public void Show(Achievements achievement, GameObject obj)
		{
			if (_hideCoroutine != null)
			{
				StopCoroutine(_hideCoroutine);
				_hideCoroutine = null;
			}
			_text.text = SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString());
			_text.text += "\n";
			_text.text += SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString() + "descr");
			int rows = _text.text.Split(new[] { "\n" }, System.StringSplitOptions.None).Length;
			this.gameObject.transform.position = obj.transform.position + Vector3.up + Vector3.right;
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// Input is ignored until the level has started. A mouse-over shows a tooltip unless a
		/// collider under the cursor is tagged "Roof"; a click leaves the tooltip as it is, and
		/// every other subtype hides it.
		/// </summary>
		private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
		{
			if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
			{
				return;
			}

			var levelObject = levelMouseEvent.Target as LevelObject;
			if (levelObject == null)
			{
				return;
			}

			if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOver && levelObject != null)
			{
				// RaycastAll with a zero direction returns every 2D collider that overlaps the
				// cursor's world point.
				foreach (RaycastHit2D hit in Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero))
				{
					if (hit.transform.tag == "Roof")
					{
						return;
					}
				}
				
				Show(levelObject, delayMouseOver);
				return;
			}
			
			if (levelMouseEvent.EventSubtype != LevelMouseEventType.MouseClick || levelObject == null)
			{
				Hide();
			}
		}

		/// <summary>
		/// Rebuilds the tooltip for the stored object and task whenever a resource value changes.
		/// refreshOnly is set, so the panel keeps its place; once Hide has cleared the stored task,
		/// nothing happens.
		/// </summary>
		private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
		{
			if (_levelObject == null || _task == null)
			{
				return;
			}
			if (_isNoResources)
			{
				Show(_levelObject, _task, true, _targetTransform, true);
				return;
			}
			Show(_levelObject, _task, _targetTransform, true);
		}

		/// <summary>
		/// A positive delay schedules a hide after that many seconds, while the default of -1 keeps
		/// the panel until Hide is called. Each call first cancels any pending timed hide, so every
		/// call restarts the timer.
		/// </summary>
		public void Show(LevelObject levelObject, string text, Transform targetTransform = null, float delay = -1, bool refreshOnly = false, float delayMouseOver = 0)
		{
			if (_hideCoroutine != null)
			{
				StopCoroutine(_hideCoroutine);
				_hideCoroutine = null;
			}
			int rows = text.Split(new[] { "\n" }, System.StringSplitOptions.None).Length;
			_image.sprite = _sprites[rows - 1];
			_image.SetNativeSize();
			_text.text = text;
			if (!refreshOnly)
			{
				// чтобы не было дерганий меняем позицию не сразу, а после показа окна. Тогда при рекомпоновке отобразится корректное место
				gameObject.SetActive(true);
				// The panel is first parked at the screen projection of a point 1100 units up;
				// DelayedShow then moves it to its real place.
				gameObject.transform.position = Camera.main.WorldToScreenPoint(Vector3.up * 1000 + Vector3.up * 100);
				StartCoroutine(DelayedShow(levelObject, targetTransform, delayMouseOver));
			}
			if (delay > 0)
			{
				_hideCoroutine = StartCoroutine(DelayedHide(delay));
			}
		}
		
		/// <summary>
		/// Waits in unscaled time, so the hover delay still runs while the game's time scale is
		/// zero. Targets that are RectTransforms use their position as given; world targets are
		/// projected through the main camera, one unit above the target.
		/// </summary>
		private IEnumerator DelayedShow(LevelObject levelObject, Transform targetTransform = null, float delayMouseOver = 0)
		{
			yield return new WaitForSecondsRealtime(delayMouseOver);
			if (targetTransform == null)
			{
				gameObject.transform.position = Camera.main.WorldToScreenPoint(levelObject.transform.position + Vector3.up);
			}
			else
			{
				gameObject.transform.position = 
					targetTransform is RectTransform 
						? targetTransform.position + Vector3.up 
						: Camera.main.WorldToScreenPoint(targetTransform.position + Vector3.up);
			}
			RectTransform rect = transform as RectTransform;
			rect.ForceUpdateRectTransforms();
			RectTransform parent = transform.parent.transform as RectTransform;
			Vector3 pos = rect.localPosition;
			// These are the offsets at which the panel's rect would touch its parent's edges, and
			// the clamp below keeps it a further 100 units inside. With a parent min x of -960 and
			// a panel rect min x of -150, x is held at or above -710.
			Vector3 minPosition = parent.rect.min - rect.rect.min;
			Vector3 maxPosition = parent.rect.max - rect.rect.max;
			pos.x = Mathf.Clamp(rect.localPosition.x, minPosition.x + 100, maxPosition.x - 100);
			pos.y = Mathf.Clamp(rect.localPosition.y, minPosition.y + 100, maxPosition.y - 100);
			rect.localPosition = pos;
		}

		/// <summary>
		/// Uses scaled time, unlike DelayedShow. The field is cleared before Hide because Hide does
		/// nothing while a hide coroutine is recorded.
		/// </summary>
		private IEnumerator DelayedHide(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			_hideCoroutine = null;
			Hide();
		}

		/// <summary>
		/// Builds the text in up to three parts. First comes the localized task description; if
		/// that is empty, the TooltipComponent text or the task name is used instead. Next comes
		/// each non-worker cost as its icon and count, in red when unavailable. Last, on a new line
		/// after "+", come in green the rewards the worker component gives for the state the task
		/// leads to. The object, task and target are stored for refreshes.
		/// </summary>
		public void Show(LevelObject levelObject, Task task, Transform targetTransform = null, bool refreshOnly = false, float delayMouseOver = 0)
		{
			_levelObject = levelObject;
			_task = task;
			_targetTransform = targetTransform;
			_isNoResources = false;
			string resourceString = "";
			if (string.IsNullOrEmpty(task.TaskDescription))
			{
				var tooltipComponent = levelObject.GetComponent<TooltipComponent>();
				resourceString += tooltipComponent == null || tooltipComponent.GetCurrentState() == null ? task.name ?? "" : SceneSingleton<LocalizationManager>.Instance.GetString(tooltipComponent.GetCurrentState().TooltipText);
			}
			else
			{
				resourceString += SceneSingleton<LocalizationManager>.Instance.GetString(task.TaskDescription);
			}
			resourceString = resourceString.Replace("\\n", "\n");
			resourceString += "\n";
			// Worker costs add nothing here; the other costs form one line of icons after the
			// description.
			resourceString = task.GetCurrentCosts(levelObject).Aggregate(resourceString, (current, cost) =>
				current + (cost.Resource is WorkerResource ? "" : $"<sprite=\"{cost.Resource.name}\" index=0><color=#{GetCostColor(cost)}>{cost.ResourceCount}</color>"));
			
			// Trim removes the trailing newline when no cost is visible.
			resourceString = resourceString.Trim();
			if (task != null)
			{
				var workComponent = levelObject.GetComponent<WorkComponent>();
				if (workComponent != null)
				{
					var resources = workComponent.GetResourcesForWorker(levelObject.GetStateNameAfterTask(task: task));
					if (resources != null && resources.Count() > 0)
					{
						resourceString += "\n+";
						resourceString = resources.Aggregate(resourceString,
							(current, resource) =>
								current + $"<sprite=\"{resource.Resource.name}\" index=0><color=#{GREEN_COLOR}>{resource.Count}</color>");
					}
				}
			}
			resourceString = resourceString.Trim();

			Show(levelObject, resourceString, targetTransform, refreshOnly: refreshOnly, delayMouseOver: delayMouseOver);
		}

		/// <summary>
		/// Shortage view. It shows a "no_resources" header when the task has a description, adds
		/// worker icons on that same line, then lists only the resources the level lacks. A
		/// one-second delay is always passed, so the panel hides itself one second after each build
		/// or refresh.
		/// </summary>
		public void Show(LevelObject levelObject, Task task, bool isNoResources, Transform targetTransform = null, bool refreshOnly = false)
		{
			_levelObject = levelObject;
			_task = task;
			_targetTransform = targetTransform;
			_isNoResources = isNoResources;
			string resourceString = "";
			if (string.IsNullOrEmpty(task.TaskDescription))
			{
				var tooltipComponent = levelObject.GetComponent<TooltipComponent>();
                resourceString += tooltipComponent == null || tooltipComponent.GetCurrentState() == null ? task.name ?? "" : SceneSingleton<LocalizationManager>.Instance.GetString(tooltipComponent.GetCurrentState().TooltipText);
			}
			else
			{
				resourceString += SceneSingleton<LocalizationManager>.Instance.GetString("no_resources");
			}

			resourceString = resourceString.Replace("\\n", "\n");
			resourceString = task.GetCurrentCosts(levelObject).Aggregate(resourceString, (current, cost) =>
				current + (cost.Resource is WorkerResource ? " <sprite=\"" + cost.Resource.name + "\" index=0>" : ""));
			resourceString += "\n";
			// The missing amount is shown as a positive number: with 3 owned and 5 required, the
			// level count minus the cost is -2, shown as 2. Costs that are covered add nothing.
			resourceString = task.GetCurrentCosts(levelObject).Aggregate(resourceString, (current, cost) =>
				current + (cost.Resource is WorkerResource || SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(cost.Resource) - cost.ResourceCount >= 0 ? "" : $"<sprite=\"{cost.Resource.name}\" index=0><color=#{GetCostColor(cost)}>{(SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(cost.Resource) - cost.ResourceCount) * -1}</color>"));
			
			resourceString = resourceString.Trim();

			Show(levelObject, resourceString, targetTransform, 1, refreshOnly: refreshOnly);
		}

		/// <summary>
		/// While a timed hide is pending this returns without effect, so a tooltip on a timer
		/// outlives mouse-out events until DelayedHide runs.
		/// </summary>
		public void Hide()
		{
			if (_hideCoroutine != null)
			{
				return;
			}

			_levelObject = null;
			_task = null;
			_targetTransform = null;
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Red when the cost cannot currently be paid; otherwise the normal text colour.
		/// </summary>
		private string GetCostColor(TaskCost taskCost)
		{
			if (!taskCost.IsAvailable())
			{
				return RED_COLOR;
			}
			return NORMAL_COLOR;
		}
	}
}
