/*
 * Cross-fades a sprite renderer when its sprite changes. A child "FadeEffect" renderer is shown
 * with the previous sprite, and while _transitionProgress is below 1, the original's alpha is set
 * to the progress and the child's alpha to its complement. A coroutine checks at the end of each
 * frame, so sprite swaps made during the frame are seen. Enabling resyncs the tracked sprite, and
 * disabling stops the coroutine, restores the original's colour and hides the child.
 */
using System.Collections;
using UnityEngine;

namespace Belmera.Common.Effects
{
    public class SpriteFadeEffect : MonoBehaviour
    {
        private SpriteRenderer _originalRenderer;

        private SpriteRenderer _effectRenderer;

        private Sprite _targetSprite;

        /// <summary>
        /// A value of 1 means no transition is blending; Awake starts it there.
        /// </summary>
        private float _transitionProgress;

        private Animator _animator;

        private Coroutine _effectCoroutine;

        private void Awake()
        {
            _animator = GetComponentInParent<Animator>();
            _originalRenderer = GetComponent<SpriteRenderer>();
            _transitionProgress = 1f;
            GameObject effectObject = new GameObject("FadeEffect");
            // Parented without keeping world position, then placed at the owner's position, so the
            // child sits exactly on the original.
            effectObject.transform.SetParent(transform, worldPositionStays: false);
            effectObject.transform.position = transform.position;
            effectObject.SetActive(value: false);
            _effectRenderer = effectObject.AddComponent<SpriteRenderer>();
            // Copying the sorting layer and order makes the child draw at the same depth as the
            // original.
            _effectRenderer.sortingLayerName = _originalRenderer.sortingLayerName;
            _effectRenderer.sortingOrder = _originalRenderer.sortingOrder;
        }

        private void OnEnable()
        {
            _effectRenderer.gameObject.SetActive(value: false);
            // Starts from the current sprite, so a swap made while disabled is not treated as a
            // new change.
            _effectRenderer.sprite = _originalRenderer.sprite;
            _targetSprite = _originalRenderer.sprite;
            _effectCoroutine = StartCoroutine(UpdateEffect());
        }

        private void OnDisable()
        {
            StopCoroutine(_effectCoroutine);
            // Restores full opacity in case the object was disabled mid-blend.
            _originalRenderer.color = Color.white;
            _effectRenderer.gameObject.SetActive(value: false);
        }

        private IEnumerator UpdateEffect()
        {
            // One cached yield instruction is reused on every iteration instead of allocating a
            // new one each frame.
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            while (true)
            {
                yield return wait;
                bool needToReset = false;
                // On a change, the child shows the sprite that was tracked until now, and the
                // tracked sprite advances to the new one.
                if (_targetSprite != _originalRenderer.sprite)
                {
                    _effectRenderer.sprite = _targetSprite;
                    _targetSprite = _originalRenderer.sprite;
                    _effectRenderer.gameObject.SetActive(value: true);
                    needToReset = true;
                }
                // Blends only while progress is below 1; for example, progress 0.25 gives the
                // original alpha 0.25 and the child 0.75.
                if (!(_transitionProgress >= 1f))
                {
                    // Re-copies the sorting order in case the original's order changed since
                    // Awake.
                    _effectRenderer.sortingOrder = _originalRenderer.sortingOrder;
                    Color color = _originalRenderer.color;
                    color.a = _transitionProgress;
                    _originalRenderer.color = color;
                    color = _effectRenderer.color;
                    color.a = 1f - _transitionProgress;
                    _effectRenderer.color = color;
                }
                // Hides the child once progress is full, except on the frame a change was just
                // picked up.
                if (!needToReset && _transitionProgress >= 1f)
                {
                    _effectRenderer.gameObject.SetActive(value: false);
                }
            }
        }
    }
}
