/*
 * Ramps a "_Highlight" shader float on the sprite's own material up toward about 1.25 after
 * StartEffect and back down toward 1 after CancelEffect, stepping 0.02 at the end of each frame
 * while enabled.
 */
using System.Collections;
using UnityEngine;

namespace Belmera.Common.Effects
{
    public class SpriteHighlightEffect : MonoBehaviour
    {
        private float _currentHighlightRate;

        private bool _isRunning;

        private Material _material;

        private SpriteRenderer _renderer;

        private Coroutine _effectCoroutine;

        public void StartEffect()
        {
            _isRunning = true;
        }

        public void CancelEffect()
        {
            _isRunning = false;
        }

        private void Awake()
        {
            _currentHighlightRate = 1f;
            _renderer = GetComponent<SpriteRenderer>();
            // Reading renderer.material gives this renderer its own material copy, so OnDestroy
            // destroys that copy.
            _material = _renderer.material;
        }

        private void OnEnable()
        {
            _effectCoroutine = StartCoroutine(UpdateEffect());
        }

        private void OnDisable()
        {
            StopCoroutine(_effectCoroutine);
        }

        private void OnDestroy()
        {
            Destroy(_material);
        }

        private IEnumerator UpdateEffect()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                // Steps are not clamped: from 1, it takes 13 frames to pass 1.25 and ends near
                // 1.26. The value can likewise end slightly past either bound.
                if (_isRunning && _currentHighlightRate < 1.25f)
                {
                    _currentHighlightRate += 0.02f;
                    _material.SetFloat("_Highlight", _currentHighlightRate);
                }
                else if (!_isRunning && _currentHighlightRate > 1f)
                {
                    _currentHighlightRate -= 0.02f;
                    _material.SetFloat("_Highlight", _currentHighlightRate);
                }
            }
        }
    }
}
