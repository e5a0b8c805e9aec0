using DG.Tweening;
using UnityEngine;

namespace Sylvan.Examples
{
    /// <summary>
    /// [ TOOLS :: DOTWEEN :: SEQUENCES ]
    ///  
    /// EN
    /// Basic example on how to order the animations
    /// 
    /// ES
    /// Ejemplo básico sobre cómo hacer un orden de las animaciones
    /// </summary>

    public class Sequences : MonoBehaviour
    {
        public Transform target;
        void Start()
        {
            Sequence sequence = DOTween.Sequence();

            sequence.Append(target.DOMoveY(2, 1));
            // Join starts the rotation at the same time as the Y move, so both run from 0 to 1 s.
            // The scale Append then runs from 1 to 2 s.
            sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
            sequence.Append(target.DOScaleY(0.2f, 1));

            // Duration() is read after the appends, so it is 2 s. Inserting at 0 makes the X move
            // span the whole sequence.
            sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative());
            // Four Yoyo loops play forward, back, forward, back.
            sequence.SetLoops(4, LoopType.Yoyo);
        }
    }
}
