/*
 * Empty PropertyAttribute marker, applied to AnimationForProcess's progress parameter name field.
 */
using UnityEngine;

namespace Belmera.Common.AnimationBehaviours
{
    public class AnimatorParameterSelector : PropertyAttribute
    {
    }
}
