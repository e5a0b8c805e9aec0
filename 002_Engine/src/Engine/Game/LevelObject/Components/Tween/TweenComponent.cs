/*
 * Plays the current state's tween sequence when the state becomes active and kills it when the
 * state is left, keeping the running sequence in _sequence between the two calls.
 */
namespace Belmera.Game.LevelObject.Components.Tween
{
    using DG.Tweening;

    /// <summary>Plays the tween of the level object's current state.</summary>
    public class TweenComponent : BaseComponent<TweenComponentState, TweenComponentStateType>
    {
        private Sequence _sequence;

        protected override void ActivateCurrentState()
        {
            // A state with no tween asset plays nothing and leaves _sequence null.
            if (CurrentState.Tween == null)
            {
                return;
            }
            _sequence = CurrentState.Tween.GetTweenSequenceFor(this);
            _sequence.Play();
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // The null check covers states that had no tween. Clearing the field stops a later
            // deactivation from killing the same sequence twice.
            _sequence?.Kill();
            _sequence = null;
        }
    }
}
