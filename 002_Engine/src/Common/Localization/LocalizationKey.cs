/*
 * Empty marker attribute for fields holding a localization string key.
 */
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class LocalizationKey : PropertyAttribute
    {
    }
}
