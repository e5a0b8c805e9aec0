/*
 * Finds, in a list set in the inspector, the position offset and scale at which a given UI element
 * prefab should sit over this object.
 */
namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>Where UI elements (indicators, icons) sit over this object.</summary>
    public class UIElementsPositionsComponent : MonoBehaviour
    {
        #region [ Inspector properties ]

        [SerializeField] List<UIElementPosition> _elementsPositions = new List<UIElementPosition>();

        #endregion

        public UIElementPosition GetUIElementPositionFor(GameObject element)
        {
            // Returns the first entry whose Element is the given prefab. It returns null when none
            // matches, so callers must handle a missing entry. Duplicate entries after the first
            // are never reached.
            return _elementsPositions.Find(position => position.Element == element);
        }
    }
}
