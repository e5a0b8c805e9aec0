/*
 * Shows the level config's dialogs one at a time in a popup window. Dialogs without a trigger are
 * scheduled in Awake. Triggered ones start listening and are shown when a LevelConditionEvent
 * targets them. A queue keeps only its head on screen; while a dialog is open, the level is paused
 * and mouse input is ignored. Hide removes the head and then either shows the next queued dialog
 * or closes the window and restarts the level if it can start. Two image and text slots are used
 * alternately for consecutive dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Level.Gizborn;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Level.Dialogs
{
	/// <summary>
	/// Dialogs to the player
	/// </summary>
	public class DialogsUI : MonoBehaviour
	{
		[SerializeField] private List<Image> _dialogImages;
		[SerializeField] private List<TextMeshProUGUI> _dialogTexts;
		[SerializeField] private GameObject _window;
		[SerializeField] private AudioData _sound;
		private Queue<Dialog> _dialogsQueue;
		private List<Dialog> _showedDialogs;
		private int _dialogIndex;
		private int _currentImage;

		private void Awake()
		{
			_window.SetActive(false);
			foreach (var image in _dialogImages)
			{
				image.gameObject.SetActive(false);
			}

			_dialogsQueue = new Queue<Dialog>();
			_showedDialogs = new List<Dialog>();

			EventManager.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);

			foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
			{
				if (dialog.Trigger == null)
				{
					// _dialogIndex changes only inside ShowDialog, and the coroutine stops at its
					// wait before reaching it, so during Awake it stays 0 and each untriggered
					// dialog goes through the one-second delay.
					if (_dialogIndex == 0)
					{
						StartCoroutine(Show(dialog));
					}
					else
					{
						ShowDialog(dialog);
					}
				}
				else
				{
					if (dialog.Trigger.name.Contains("HeroesStartArrived"))
					{
						// Mouse input is blocked ahead of this trigger; Hide re-enables it once a
						// dialog is closed.
						SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = true;
					}
					
					
					dialog.StartListen();
				}
			}
		}

		private void OnDestroy()
		{
			EventManager.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
		}

		private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
		{
			if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
			{
				return;
			}

			foreach (Dialog dialog in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs)
			{
				// A dialog already shown or already waiting is not scheduled again, and only the
				// first match is handled.
				if (levelConditionEvent.Target == dialog &&
				    !_showedDialogs.Contains(dialog) &&
				    !_dialogsQueue.Contains(dialog))
				{
					_dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList()
						.IndexOf(dialog);
					// The first dialog of the config waits one second in real time, which is
					// unaffected by time scale.
					if (_dialogIndex == 0)
					{
						StartCoroutine(Show(dialog));
					}
					else
					{
						ShowDialog(dialog);
					}

					break;
				}
			}
		}

		private IEnumerator Show(Dialog dialog)
		{
			yield return new WaitForSecondsRealtime(1f);
			ShowDialog(dialog);
		}

		private void ShowDialog(Dialog dialog)
		{
			
			if (_showedDialogs.Contains(dialog) && _dialogsQueue.Contains(dialog))
			{
				return;
			}

			_dialogsQueue.Enqueue(dialog);
			// If another dialog is already on screen, this one only waits in the queue; Hide shows
			// it later.
			if (_dialogsQueue.Count > 1)
			{
				return;
			}
			
			_dialogIndex = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.ToList().IndexOf(dialog);

			foreach (var image in _dialogImages)
			{
				image.gameObject.SetActive(false);
			}

			SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = false;
			SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = true;
			
			// _currentImage flips between 0 and 1 below, so both lists need at least two entries.
			_dialogImages[_currentImage].sprite = dialog.Image;
			_dialogImages[_currentImage].gameObject.SetActive(true);

			_dialogTexts[_currentImage].text = SceneSingleton<LocalizationManager>.Instance.GetString(dialog.Text);
			
			_window.SetActive(true);
			var sequence = DOTween.Sequence();
			// Pop-in animation: scale 0 to 1.2 in 0.1 s, then settle to 1 in 0.05 s.
			_window.transform.localScale = Vector3.zero;
			sequence.Append(_window.transform.DOScale(1.2f, 0.1f));
			sequence.Append(_window.transform.DOScale(1f, 0.05f));
			sequence.AppendCallback(() => { });
			sequence.Play();
			_currentImage = _currentImage == 0 ? 1 : 0;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new DialogEvent(DialogEventType.Show, _dialogIndex));
			// A dialog counts as shown when it is displayed; queued dialogs are not yet in this
			// list.
			_showedDialogs.Add(dialog);
			
			SceneSingleton<Tooltip>.Instance.Hide();
			
			SceneSingleton<AudioManager>.Instance.PlaySound(null, _sound);
		}

		public void Hide()
		{
			SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;
			
			SceneSingleton<EventManager>.Instance.DispatchEvent(new DialogEvent(DialogEventType.Hide, _dialogIndex));

			// Removes the dialog that was on screen; Queue.Dequeue throws if Hide is called with
			// nothing queued.
			_dialogsQueue.Dequeue();
			if (_dialogsQueue.Count > 0)
			{
				// the waiting dialogs queue up again in their order, the first one shows
				Dialog[] waiting = _dialogsQueue.ToArray();
				// Clearing first makes the first re-queued dialog bring the count back to 1 so
				// that it is displayed, while the later ones stop at the count check.
				_dialogsQueue.Clear();
				foreach (Dialog dialog in waiting)
				{
					ShowDialog(dialog);
				}
			}
			else
			{
				foreach (var image in _dialogImages)
				{
					image.gameObject.SetActive(false);
				}

				_window.SetActive(false);
				// Started is restored only when the level reports that it can start; otherwise it
				// stays paused.
				if (((CountryHeroesLevel)SceneSingleton<Belmera.Game.Level.Level>.Instance).CanStart)
				{
					SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;					
				}
			}
		}

		public bool IsAllDialogsShown()
		{
			// True once every config dialog has been displayed, and also true for a config with no
			// dialogs.
			return SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Dialogs.Cast<Dialog>().All(
				dialog => _showedDialogs.Contains(dialog));
		}
	}
}
