using UnityEngine;
using DG.Tweening;

namespace Sylvan.Examples
{
    /// <summary>
    /// [ TOOLS :: DOTWEEN :: BASICS ]
    ///  
    /// EN
    /// Basic example using 2 different methods and what it is recommended for.
    /// 
    /// ES
    /// Ejemplo básico haciendo uso de 2 métodos distintos y en que caso es recomendable usar cada uno de ellos.
    /// </summary>

    public class Basics : MonoBehaviour
    {
        public Transform cubeA;

        public Transform cubeB;

        void Start()
        {
            //  <summary>
            //  METHOD 1: Shoutcut (cubeA.DOMove)
            //
            //  Recommended only for simple animations of a single parameter, example: transform.DOMove / transform.position
            //  </summary>


            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

            // SetRelative makes (-2, 2, 0) an offset from the cube's current position. Loops of -1
            // repeat forever, and Yoyo plays each odd cycle backwards.
            cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
     

            //  <summary>
            //  METHOD 2: Generic tween (DOTween.To)
            //
            //  Uses a getter and a setter, so any value can be animated, not only the ones that have a shortcut.
            //  </summary>


            DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
                   .SetRelative()
                   .SetLoops(-1, LoopType.Yoyo);
        }
    }
}
