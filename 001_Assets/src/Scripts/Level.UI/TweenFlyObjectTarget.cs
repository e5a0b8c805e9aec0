/*
 * Builds a flight tween for a tween component. The object is placed 1.5 units above a start point
 * and moves linearly to a destination over two seconds, while its first child spins and hops. With
 * no target, the start is the object tagged "Robin" and the destination is the object's own
 * position from before the call. With a target, the object starts above itself and flies to the
 * target.
 */
using System;
using DG.Tweening;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Tween;
using UnityEngine;

namespace Level
{
	[CreateAssetMenu(menuName = "CountryHeroes/TweenFlyObjectTarget")]
	public class TweenFlyObjectTarget : ScriptableTween
	{
		public override Sequence GetTweenSequenceFor(TweenComponent tweenComponent, Func<Transform> target = null)
		{
			var targetPosition =
				target?.Invoke().position ?? tweenComponent.transform.position;
			var carry = tweenComponent.transform.GetChild(0);
			var sequence = DOTween.Sequence();
			var gameObject = target == null ? GameObject.FindWithTag("Robin") : tweenComponent.gameObject;
			tweenComponent.transform.position = gameObject.transform.position + Vector3.up * 1.5f;
			var seq = tweenComponent.transform.DOMove(targetPosition, 2).SetEase(Ease.Linear);
			sequence.Insert(0.1f, seq);
			// Rotates by +160 degrees when the destination lies left of the start, and by -160
			// otherwise.
			seq = carry.transform.DORotate(new Vector3(0, 0, targetPosition.x < tweenComponent.transform.position.x ? 160 : -160), 2);
			seq.SetEase(Ease.Linear);
			sequence.Insert(0.1f, seq);
			// The child's hop ends at its local origin. It starts at time 0 and lasts 2.2 seconds,
			// so it outlasts the move that starts at 0.1.
			var jump = carry.transform.DOLocalJump(Vector3.zero, 6, 0, 2.2f);
			jump.SetEase(Ease.Linear);
			
			sequence.Insert(0, jump);
			sequence.SetEase(Ease.Linear);
			return sequence;
		}
	}
}
