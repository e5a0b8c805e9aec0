/*
 * Manages a modal window stack shared by every Window. Show pushes the open window, scales it out
 * and scales itself in. Close scales out and then brings back the most recently pushed window.
 * CurrentWindow and the stack are static, and Escape closes a window only after its show tween has
 * finished.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class Window : MonoBehaviour {
    /// <summary>
    /// Created lazily by the first Show that finds another window already open.
    /// </summary>
    private static Stack<Window> _windowsStack;
    [SerializeField] protected GameObject _window;

    public static Window CurrentWindow;

    private bool _animationComplete;

    public virtual void Show() {
        if (CurrentWindow != null) {
            _windowsStack ??= new();
            _windowsStack.Push(CurrentWindow);
            // Passing false keeps the hidden window on the stack instead of popping and showing
            // the next one.
            CurrentWindow.AnimatedHide(false);
        }

        CurrentWindow = this;
        AnimatedShow();
    }

    protected virtual void OnDestroy() {
        // Only a window that is current or stacked resets the shared state, and doing so empties
        // the whole stack.
        if (CurrentWindow != this && _windowsStack?.Contains(this) != true) {
            return;
        }

        _windowsStack?.Clear();
        CurrentWindow = null;
    }

    public virtual void Close() {
        AnimatedHide(true);
    }

    private void AnimatedShow() {
        _animationComplete = false;
        _window.SetActive(true);
        
        Sequence sequence = DOTween.Sequence();
        _window.transform.localScale = Vector3.zero;
        sequence.Append(_window.transform.DOScale(1, 0.1f));
        sequence.AppendCallback(() => { _animationComplete = true; });
        sequence.Play();
    }

    protected void Update() {
        if (_window.activeInHierarchy && _animationComplete) {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                Close();
            }
        }
    }

    private void AnimatedHide(bool nextFromStack) {
        _animationComplete = false;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(_window.transform.DOScale(0, 0.1f));
        sequence.AppendCallback(() => {
            _window.SetActive(false);

            if (!nextFromStack) {
                return;
            }

            CurrentWindow = null;

            if (_windowsStack != null && _windowsStack.Count > 0) {
                CurrentWindow = _windowsStack.Pop();
                CurrentWindow.AnimatedShow();
            }
        });
        
        sequence.Play();
    }
}
