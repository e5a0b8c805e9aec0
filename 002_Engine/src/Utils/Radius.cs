using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>Editor: draws the field as a radius around the point held in the named field.</summary>
    public class Radius : PropertyAttribute
    {
        public readonly string CenterField;

        public Radius(string centerField)
        {
            CenterField = centerField;
        }
    }
}
