/*
 * Moves the object 25 units up and back down, each leg taking timeLive seconds of scaled time,
 * then deactivates it. StartAnimation restarts the sequence and sets the scale to 2.
 */
using System.Collections;
using UnityEngine;

public class ArrowGizborn : MonoBehaviour
{
    [SerializeField] private float timeLive;

    public void StartAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(AnimationArrow());
        transform.localScale = new Vector3(2f, 2f, 2f);
    }

    IEnumerator AnimationArrow()
	{
		float time = 0;
		var startPosition = transform.position;
		// The two-argument Vector3 constructor sets z to 0. Because time/timeLive can pass 1 on
		// the last frame, a leg can overshoot slightly.
		var lastPosition = new Vector3(startPosition.x, startPosition.y + 25);

		while (time < this.timeLive)
		{
			time += Time.deltaTime;
			transform.position = Vector3.LerpUnclamped(startPosition, lastPosition, time / this.timeLive);
			yield return null;
		}

		time = 0;
		// The return leg starts from wherever the first leg actually ended.
		startPosition = transform.position;
		lastPosition = new Vector3( startPosition.x, startPosition.y - 25);
		
		while (time < this.timeLive)
		{
			time += Time.deltaTime;
			transform.position = Vector3.LerpUnclamped(startPosition, lastPosition, time / this.timeLive);
			yield return null;
		}

		gameObject.SetActive(false);

	}
}
