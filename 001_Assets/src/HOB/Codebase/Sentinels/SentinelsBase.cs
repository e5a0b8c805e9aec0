/*
 * Shared base for sentinels. It finds the level objects inside a circular sector in front of the
 * sentinel and leaves RewardAction and UndoAction to subclasses. GetLevelObject refreshes
 * _levelObjectsEntersZone, which subclasses read right after calling it. An object counts only
 * when three things hold: its collider overlaps the radiusArc circle, its direction lies within
 * angleArc degrees of the look direction, and its name contains the name of one of the
 * arrayLevelObjectToAction entries.
 */
using Belmera.Game.LevelObject;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentinels {

	public class SentinelsBase : MonoBehaviour {

		[SerializeField] ForwardLook look;
		[SerializeField, StatesListSelector] protected LevelObjectStatesList levelObjectStateToWork;
		[SerializeField, StatesListSelector] protected LevelObjectStatesList levelObjectStateUndoAction;
		[SerializeField] private Color colorArc;
		[SerializeField] private float radiusArc;
		[SerializeField, Range(0, 180)] private float angleArc;
		[SerializeField] private LevelObject[] arrayLevelObjectToAction;

		protected LevelObject[] _levelObjectsEntersZone;

		protected LevelObject _levelObject;
		protected IconIndicator _iconIndicator;

		/// <summary>
		/// Static, so it is shared by every sentinel. SentinelsBan subscribes in Start and
		/// unsubscribes in OnDestroy.
		/// </summary>
		public static Action onUpdate;

		protected virtual void Start() {
			this._levelObject = GetComponent<LevelObject>();
			this._iconIndicator = GetComponent<IconIndicator>();
		}
		protected virtual void OnDestroy() {
		}

		protected virtual void RewardAction() { }

		protected virtual void UndoAction() { }

		protected void GetLevelObject() {
			this._levelObjectsEntersZone = GetLevelObjectsEntryZone();
		}

		protected bool IsOverview(Transform other) {
			// The offset is normalized and then reduced to x and y. For example, with look up, a
			// target straight to the right gives acos(0) = 90 degrees, which is inside the sector
			// only when angleArc is at least 90. A target at the sentinel's exact position
			// produces a zero vector and also measures 90 degrees.
			double radians = Math.Acos(Vector2.Dot(GetLook(look), (other.position - transform.position).normalized));
			double angle = radians * (180f / Mathf.PI);
			return angle <= angleArc;
		}
		protected LevelObject[] GetLevelObjectsEntryZone() {
			var hits = Physics2D.OverlapCircleAll(transform.position, radiusArc);
			LevelObject[] levelObject = new LevelObject[hits.Length];
			
			for (int i = 0; i < hits.Length; i++) {
				if (IsOverview(hits[i].transform)) {
					LevelObject target = hits[i].GetComponent<LevelObject>();
					if (target == null)
						continue;
					if (!IsCheckLevelObject(target))
						continue;
					
					// Each accepted target goes into the last slot, and the array grows by one
					// when that slot is already taken. For example, three hits with two accepted
					// give [null, null, A, B]; removing the nulls leaves [A, B].
					if (levelObject[levelObject.Length - 1] != null)
						Array.Resize(ref levelObject, levelObject.Length + 1);
					levelObject[levelObject.Length - 1] = target;
				}
			}

			List<LevelObject> targets = levelObject.ToList();
			for (int i = targets.Count - 1; i >= 0; i--) {
				if (targets[i] == null)
					targets.Remove(targets[i]);
			}

			return targets.ToArray();
		}

		private bool IsCheckLevelObject(LevelObject levelObject) {
			for (int i = 0; i < arrayLevelObjectToAction.Length; i++) {
				string name = levelObject.name;
				if (name.Contains(arrayLevelObjectToAction[i].name)) {
					return true;
				}
			}

			return false;
		}

		private Vector2 GetLook(ForwardLook look) {
			switch (look) {
				case ForwardLook.lookUp:
					return Vector2.up;
				case ForwardLook.lookDown:
					return Vector2.down;
				case ForwardLook.lookRight:
					return Vector2.right;
				case ForwardLook.lookLeft:
					return Vector2.left;
				default:
					return Vector2.zero;
			}
		}
	}
}
