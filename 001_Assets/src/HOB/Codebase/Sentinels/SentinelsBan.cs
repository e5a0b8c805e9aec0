/*
 * A sentinel that bans work in its zone. This happens when its own object enters a work state, and
 * again 0.1 seconds after each SentinelsBase.onUpdate. It cancels unstarted tasks of objects in
 * the zone and moves any object whose current state has tasks into the "Ban" state. _dictionary
 * keeps each affected object's previous state name so that an undo state can put it back. Events
 * raised by the bridge or production building trigger handlers switch the icon indicator on.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Belmera.Game.LevelObject.Components.Work;

namespace Sentinels {
	public class SentinelsBan : SentinelsBase {
		[SerializeField]
		private BaseTrigger triggerBridges;

		[SerializeField]
		private BaseTrigger triggerProductionBuilding;

		private ITriggerHandler _triggerHandlerBridge;
		private ITriggerHandler _triggerHandlerProductionBuilding;
		private Dictionary<LevelObject, string> _dictionary;

		protected override void Start() {
			SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandler);
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(CurrentEventLevelObject);
			this._triggerHandlerBridge = this.triggerBridges.GetHandler();
			this._triggerHandlerBridge.Start();
			this._triggerHandlerProductionBuilding = this.triggerProductionBuilding.GetHandler();
			this._triggerHandlerProductionBuilding.Start();
			if (_dictionary == null)
				_dictionary = new Dictionary<LevelObject, string>();
			SentinelsBase.onUpdate += Check;
			base.Start();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandler);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(CurrentEventLevelObject);
			SentinelsBase.onUpdate -= Check;
		}

		private void OnTriggerHandler(TriggerHandlerEvent handlerEvent) {
			if (handlerEvent.Target == _triggerHandlerBridge || handlerEvent.Target == this._triggerHandlerProductionBuilding) {
				this._iconIndicator.IsIndicator = true;
				// Only the bridge handler is restarted, whichever of the two handlers raised the
				// event.
				this._triggerHandlerBridge.Start();
			}
		}

		private void CurrentEventLevelObject(LevelObjectEvent levelObjectEvent) {
			if (levelObjectEvent.Target != this._levelObject) {
				return;
			}

			if (this.levelObjectStateToWork.Contains(levelObjectEvent.Target.CurrentStateName)) {
				this.GetLevelObject();
				this.RewardAction();
				return;
			}

			if (this.levelObjectStateUndoAction.Contains(levelObjectEvent.Target.CurrentStateName)) {
				this.UndoAction();
				return;
			}
		}

		private void Check() {
			// Each onUpdate call starts its own delayed pass, so several calls within 0.1 seconds
			// produce several passes. Objects recorded by an earlier pass are skipped.
			this.StartCoroutine(Delay());
		}

		private IEnumerator Delay()
		{
			yield return new WaitForSeconds(0.1f);
			this.GetLevelObject();
			this.RewardAction();
		}

		protected override void RewardAction() {
			if (_dictionary == null)
				_dictionary = new Dictionary<LevelObject, string>();

			for (int i = 0; i < this._levelObjectsEntersZone.Length; i++) {
				// An object that is already recorded keeps the state saved the first time, so
				// later passes never overwrite it with "Ban".
				if (this._dictionary.ContainsKey(this._levelObjectsEntersZone[i])) {
					continue;
				}

				WorkComponent workComponent = this._levelObjectsEntersZone[i].GetComponent<WorkComponent>();
				if (workComponent != null) {
					// Objects whose work has already begun are left alone and not recorded, so
					// undo does not touch them either.
					if (workComponent.WorkStarted) {
						continue;
					}

					SceneSingleton<TaskManager>.Instance.CancelTask(workComponent.CurrentTask);
				}

				// The previous state is recorded even for an object without tasks, which stays in
				// its state; undo then simply writes the same name back.
				this._dictionary.Add(this._levelObjectsEntersZone[i], this._levelObjectsEntersZone[i].CurrentStateName);
				if (this._levelObjectsEntersZone[i].CurrentState != null &&
					this._levelObjectsEntersZone[i].CurrentState.Tasks.Count > 0) {
					this._levelObjectsEntersZone[i].CurrentStateName = "Ban";
				}
			}
		}

		protected override void UndoAction() {
			if (this._dictionary.Count == 0) {
				return;
			}

			// Only objects still in the zone are restored. Entries for objects that have left
			// remain recorded until a later undo finds them back in the zone.
			for (int i = 0; i < this._levelObjectsEntersZone.Length; i++) {
				if (!this._dictionary.ContainsKey(this._levelObjectsEntersZone[i])) {
					continue;
				}

				WorkComponent workComponent = this._levelObjectsEntersZone[i].GetComponent<WorkComponent>();
				if (workComponent != null) {
					if (workComponent.WorkStarted) {
						continue;
					}

					SceneSingleton<TaskManager>.Instance.CancelTask(workComponent.CurrentTask);
				}

				this._levelObjectsEntersZone[i].CurrentStateName = this._dictionary[this._levelObjectsEntersZone[i]];
				this._dictionary.Remove(this._levelObjectsEntersZone[i]);
			}
		}
	}
}
