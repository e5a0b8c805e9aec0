/*
 * Serializable base for a player's settings: name, music and sound volumes, a fullscreen flag and
 * a system cursor flag. Defaults are full volume, fullscreen on and system cursor off. Subclasses
 * decide how persistent resources are stored by name, through the two abstract methods.
 */
using System;

namespace Belmera.Common.Profiles
{
    /// <summary>A player's saved settings; the game's profile adds its progress.</summary>
    [Serializable]
    public abstract class PlayerProfile
    {
        #region [ Fields ]
        private string _playerName;
        /// <summary>
        /// Volumes start at 1. The setters store any float as given, with no clamping.
        /// </summary>
        private float _musicVolume = 1f;
        private float _soundVolume = 1f;
        private bool _fullscreen = true;
        private bool _systemCursor;
        #endregion

        public string PlayerName
        {
            get => _playerName;
            set => _playerName = value;
        }

        public float MusicVolume
        {
            get => _musicVolume;
            set => _musicVolume = value;
        }

        public float SoundVolume
        {
            get => _soundVolume;
            set => _soundVolume = value;
        }

        public bool Fullscreen
        {
            get => _fullscreen;
            set => _fullscreen = value;
        }

        public bool SystemCursor
        {
            get => _systemCursor;
            set => _systemCursor = value;
        }

        public abstract float GetPersistentResourceCount(string resourceName);

        public abstract void SavePersistentResourceCount(string resourceName, float resourceCount);
    }
}
