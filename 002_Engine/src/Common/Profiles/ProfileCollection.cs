using System;
using System.Collections.Generic;

namespace Belmera.Common.Profiles
{
    /// <summary>The names of the saved profiles and which one is active.</summary>
    [Serializable]
    public class ProfileCollection
    {
        private string _activeProfileName;
        private List<string> _profileNames = new List<string>();

        public string ActiveProfileName
        {
            get => _activeProfileName;
            set => _activeProfileName = value;
        }

        public List<string> ProfileNames => _profileNames;
    }
}
