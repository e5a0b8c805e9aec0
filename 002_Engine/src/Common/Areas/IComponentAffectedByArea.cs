namespace Belmera.Common.Areas
{
    using UnityEngine;

    /// <summary>A component that an area acts on when its point lies inside the area.</summary>
    public interface IComponentAffectedByArea
    {
        Vector3 AffectedPoint { get; }
    }
}
