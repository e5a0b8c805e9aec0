/*
 * Serializable pair of a sprite and an optional localization key, describing one comic frame so it
 * can be edited in the inspector.
 */
using Belmera.Common.Localization;
using System;
using UnityEngine;

namespace Map
{
    [Serializable]
    public class ComicsFrame
    {
        [SerializeField]
        private Sprite _sprite;
        [SerializeField, LocalizationKey]
        private string _localizationKey;

        public Sprite Sprite => _sprite;
        public string LocalizationKey => _localizationKey;
    }
}
