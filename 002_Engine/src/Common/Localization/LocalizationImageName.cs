/*
 * Empty marker attribute for fields holding a localization image name.
 */
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class LocalizationImageName : PropertyAttribute
    {
    }
}
