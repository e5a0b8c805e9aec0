/*
 * Holds one tooltip setting for each state of the tooltip component, and gives that component a
 * single state type, Default.
 */
namespace Belmera.Game.LevelObject.Components.Tooltip
{
    using System;
    using Belmera.Common.Localization;
    using UnityEngine;

    [Serializable]
    public class TooltipComponentState : BaseComponentState<TooltipComponentStateType>
    {
        #region [ Inspector properties ]

        /// <summary>
        /// This holds a localization key, not display text, so whoever shows it must look up the
        /// translated string first.
        /// </summary>
        [SerializeField] [LocalizationKey] string _tooltipText;

        #endregion

        public string TooltipText => _tooltipText;
    }

    public enum TooltipComponentStateType
    {
        Default
    }
}
