/*
 * A sentinel that reacts to level object events. Any event that fits triggerKelt adds
 * taskToAttraction to that event's target. When the sentinel's own object enters a work state, it
 * checks its zone every 0.2 seconds until an undo state stops the check. Each check cancels queued
 * but unstarted tasks of objects in the zone and switches the sentinel's own object to the
 * nameListToSurprise state.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Sentinels {
	public class Ketl : SentinelsBase {
		[SerializeField, StatesListSelector]
		private string nameListToSurprise;

		[SerializeField]
		private Task taskToAttraction;

		[SerializeField]
		private LevelObjectStateTrigger triggerKelt;

		private LevelObjectStateTriggerHandler _triggerHandler;

		protected override void Start() {
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(this.CurrentEventLevelObject);

			// The needed count is copied from triggerKelt's own handler, so events are checked
			// against the same threshold.
			this._triggerHandler = new LevelObjectStateTriggerHandler(this.triggerKelt.GetHandler().NeededCount, LevelObjectEventType.STATE_CHANGED, this.triggerKelt);

			base.Start();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(this.CurrentEventLevelObject);
		}

		private void CurrentEventLevelObject(LevelObjectEvent levelObjectEvent) {
			if (this.triggerKelt.EventFitsConditions(levelObjectEvent, this._triggerHandler)) {
				SceneSingleton<TaskManager>.Instance.AddTask(levelObjectEvent.Target, this.taskToAttraction);
			}

			if (levelObjectEvent.Target != this._levelObject) {
				return;
			}

			if (this.levelObjectStateToWork.Contains(levelObjectEvent.Target.CurrentStateName)) {
				// Stops any running check before starting a new one, so only one CheckZone loop
				// runs at a time.
				this.StopAllCoroutines();
				this.StartCoroutine(this.CheckZone());
				return;
			}

			if (this.levelObjectStateUndoAction.Contains(levelObjectEvent.Target.CurrentStateName)) {
				this.StopAllCoroutines();
				return;
			}
		}

		protected override void RewardAction() {
			for (int i = 0; i < this._levelObjectsEntersZone.Length; i++) {
				TaskInQueue task = this._levelObjectsEntersZone[i].TaskInQueue;
				if (task != null && !task.IsStartedWork) {
					SceneSingleton<TaskManager>.Instance.CancelTask(task);
					this._levelObject.CurrentStateName = this.nameListToSurprise;
				}
			}
		}

		private IEnumerator CheckZone() {
			while (true) {
				GetLevelObject();
				this.RewardAction();
				yield return new WaitForSeconds(0.2f);
			}
		}
	}
}
