/*
 * Serializable, read-only pairing of an array of comic frames with a level name stored as
 * ShowAfterLevel.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Map {
    [Serializable]
    public class Comics {
        [SerializeField] private ComicsFrame[] _comicsFrames;
        [SerializeField] private string _showAfterLevel;

        public ComicsFrame[] ComicsFrames => _comicsFrames;

        public string ShowAfterLevel => _showAfterLevel;
    }
}
