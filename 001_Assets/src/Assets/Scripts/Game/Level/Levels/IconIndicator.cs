/*
 * Plays a half-second scale pulse on the icon sprite, shaped by the curve, each time IsIndicator
 * is set to true, then waits for the next request.
 */
using System.Collections;
using UnityEngine;

public class IconIndicator : MonoBehaviour
{
    [SerializeField] 
    private SpriteRenderer spriteIcon;

    [SerializeField]
    private AnimationCurve curve;

    private bool _isIndicator;

    public bool IsIndicator
    {
        set => _isIndicator = value;
    }

    private void Start()
    {
        StartCoroutine(StartIndicator());
    }
    
    private IEnumerator StartIndicator()
    {
        yield return new WaitUntil(() => _isIndicator);

        float time = 0f;
        float t = 0f;
        
        while (time < 0.5f)
        {
            time += Time.deltaTime;
            t = time / 0.5f;
            
            spriteIcon.transform.localScale = Vector3.one * curve.Evaluate(t);
            
            yield return null;
        }

        // Clearing the flag makes the restarted coroutine wait until the next request.
        _isIndicator = false;

        StartCoroutine(StartIndicator());
    }
}
