using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>Editor: the tag collection picks from the core tags.</summary>
    public class CoreTag : PropertyAttribute
    {
    }
}
