using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>Editor: the point can be dragged in the scene view.</summary>
    public class DraggablePoint : PropertyAttribute
    {
        public readonly bool Local;
        public readonly float HandleSize;

        public DraggablePoint(bool local, float handleSize)
        {
            Local = local;
            HandleSize = handleSize;
        }
    }
}
