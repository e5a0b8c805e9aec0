/*
 * Stores player profiles in files under ProfilesPath, one "<name>.profile" per profile and a
 * "profiles.collection" file listing the names and the active name, all read and written with
 * BinaryFormatter. Init loads the collection, reconciles it with the profile files on disk, and
 * loads the active profile. Switching, renaming and deleting update the files at once, and
 * OnDestroy saves both the active profile and the collection. Every load goes through
 * VersionDeserializationBinder, which resolves types against the running assembly first and
 * rejects types outside its allowed set. An unreadable profile is deleted and reported through the
 * static corruption fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Profiles
{
    public class ProfileManager : ApplicationSingleton<ProfileManager>
    {
        /// <summary>
        /// Set by LoadActiveProfile when a profile file cannot be read; this class never clears it.
        /// </summary>
        public static bool CurrentProfileCorrupted;

        public static string CorruptedProfileName;

        /// <summary>
        /// Static, so it can be assigned before the instance exists. Init combines it with the
        /// collection file name, so it must be set first, because Path.Combine throws on null.
        /// </summary>
        private static string _profilesPath;

        private string _profileCollectionPath;

        private ProfileCollection _profileCollection;

        private PlayerProfile _activeProfile;

        public string ActiveProfileName => _profileCollection.ActiveProfileName;

        public static string ProfilesPath
        {
            get
            {
                return _profilesPath;
            }
            set
            {
                _profilesPath = value;
            }
        }

        protected override void Init()
        {
            _profileCollectionPath = Path.Combine(_profilesPath, "profiles.collection");
            LoadProfileCollection();
        }

        /// <summary>
        /// Saves the active profile, if any, and then the collection.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_activeProfile != null)
            {
                SaveActiveProfile();
            }
            SaveProfileCollection();
        }

        /// <summary>
        /// Returns the collection's own list, not a copy, so changes by callers alter the saved
        /// collection.
        /// </summary>
        public List<string> GetProfileNames()
        {
            return _profileCollection.ProfileNames;
        }

        /// <summary>
        /// Saves the outgoing profile before switching. ActiveProfileName must be set before
        /// LoadActiveProfile, which builds the file path from it. The collection is saved on every
        /// call.
        /// </summary>
        public void SetActiveProfile<TPlayerProfile>(string profileName) where TPlayerProfile : PlayerProfile, new()
        {
            if (_activeProfile != null)
            {
                SaveActiveProfile();
            }
            _profileCollection.ActiveProfileName = profileName;
            if (!_profileCollection.ProfileNames.Contains(profileName))
            {
                // An unknown name creates a fresh profile in memory only; its file is first
                // written at the next save, such as a switch, a rename or OnDestroy.
                TPlayerProfile profile = new TPlayerProfile();
                profile.PlayerName = profileName;
                _activeProfile = profile;
                _profileCollection.ProfileNames.Add(profileName);
            }
            else
            {
                LoadActiveProfile();
            }
            SaveProfileCollection();
        }

        /// <summary>
        /// Returns null when no profile is active or the active one is not of the requested type.
        /// </summary>
        public TPlayerProfile GetActiveProfile<TPlayerProfile>() where TPlayerProfile : PlayerProfile
        {
            return _activeProfile as TPlayerProfile;
        }

        public void RenameActiveProfile(string profileName)
        {
            // Needs an active profile whose name is in the list. For "Ann" to "Bob": Ann.profile
            // is deleted while PlayerName is still "Ann", the list slot keeps its position with
            // "Bob", and Bob.profile is written.
            File.Delete(Path.Combine(_profilesPath, _activeProfile.PlayerName + ".profile"));
            _profileCollection.ProfileNames[_profileCollection.ProfileNames.IndexOf(_activeProfile.PlayerName)] = profileName;
            _activeProfile.PlayerName = profileName;
            _profileCollection.ActiveProfileName = profileName;
            SaveActiveProfile();
            SaveProfileCollection();
        }

        public void DeleteProfile<TPlayerProfile>(string profileName) where TPlayerProfile : PlayerProfile, new()
        {
            _profileCollection.ProfileNames.Remove(profileName);
            if (_profileCollection.ActiveProfileName == profileName)
            {
                // Switches to the first remaining name. When none remain, "" is passed, which
                // SetActiveProfile treats as a new profile with an empty name.
                SetActiveProfile<TPlayerProfile>(_profileCollection.ProfileNames.Count > 0 ? _profileCollection.ProfileNames[0] : "");
            }
            // Deleted after the switch, because SetActiveProfile first saves the outgoing profile
            // and would otherwise write this file again.
            File.Delete(Path.Combine(_profilesPath, profileName + ".profile"));
        }

        private void LoadActiveProfile()
        {
            string profilePath = Path.Combine(_profilesPath, _profileCollection.ActiveProfileName + ".profile");
            FileStream fileStream = File.Open(profilePath, FileMode.Open);
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new VersionDeserializationBinder();
                // A file holding another type gives null here without an exception.
                _activeProfile = binaryFormatter.Deserialize(fileStream) as PlayerProfile;
                fileStream.Close();
            }
            catch (Exception)
            {
                // On a read failure, the file and its name are dropped, and the flag lets other
                // code report the loss.
                CorruptedProfileName = _profileCollection.ActiveProfileName;
                fileStream.Close();
                File.Delete(profilePath);
                _profileCollection.ProfileNames.Remove(_profileCollection.ActiveProfileName);
                _activeProfile = null;
                CurrentProfileCorrupted = true;
            }
        }

        private void SaveActiveProfile()
        {
            // FileMode.Create overwrites any existing file. The file name comes from PlayerName,
            // not ActiveProfileName.
            Stream stream = File.Open(Path.Combine(_profilesPath, _activeProfile.PlayerName + ".profile"), FileMode.Create);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new VersionDeserializationBinder();
            binaryFormatter.Serialize(stream, _activeProfile);
            stream.Close();
        }

        private void SaveProfileCollection()
        {
            Stream stream = null;
            try
            {
                stream = File.Open(_profileCollectionPath, FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new VersionDeserializationBinder();
                binaryFormatter.Serialize(stream, _profileCollection);
                stream.Close();
            }
            catch (Exception exception)
            {
                // Write errors are logged rather than thrown, so a failed save does not interrupt
                // shutdown or a profile switch.
                stream?.Close();
                UnityEngine.Debug.LogException(exception);
            }
        }

        private void LoadProfileCollection()
        {
            if (!Directory.Exists(_profilesPath))
            {
                // A new directory means a fresh, empty collection.
                Directory.CreateDirectory(_profilesPath);
            }
            else if (File.Exists(_profileCollectionPath))
            {
                FileStream fileStream = File.Open(_profileCollectionPath, FileMode.Open);
                try
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Binder = new VersionDeserializationBinder();
                    _profileCollection = binaryFormatter.Deserialize(fileStream) as ProfileCollection;
                    fileStream.Close();
                }
                catch (Exception)
                {
                    fileStream.Close();
                    // An unreadable collection is deleted and replaced by an empty one below.
                    File.Delete(_profileCollectionPath);
                }
            }
            if (_profileCollection == null)
            {
                // A freshly created collection starts empty and is not matched against any
                // .profile files already present.
                _profileCollection = new ProfileCollection();
            }
            else
            {
                // Matches the list to the files: for a collection of [A, B] with files A and C, B
                // is dropped and C appended, giving [A, C].
                List<string> profileFiles = Directory.GetFiles(_profilesPath, "*.profile").Select(Path.GetFileNameWithoutExtension).ToList();
                _profileCollection.ProfileNames.RemoveAll((string p) => !profileFiles.Contains(p));
                _profileCollection.ProfileNames.AddRange(from p in profileFiles
                                                         where !_profileCollection.ProfileNames.Contains(p)
                                                         select p);
                if (!_profileCollection.ProfileNames.Contains(_profileCollection.ActiveProfileName))
                {
                    // Falls back to the first listed name, or to null when the list is empty.
                    _profileCollection.ActiveProfileName = ((_profileCollection.ProfileNames.Count > 0) ? _profileCollection.ProfileNames[0] : null);
                }
            }
            // Loads a profile only when there is a name to load.
            if (!string.IsNullOrEmpty(_profileCollection.ActiveProfileName))
            {
                LoadActiveProfile();
            }
        }

        private sealed class VersionDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(typeName))
                {
                    // Data without an assembly or type name is rejected outright.
                    throw new SerializationException("Missing type information in profile data.");
                }
                // Tries the running assembly's full name first, so a type stored under another
                // assembly version still binds. The stored assembly name is the fallback.
                Type type = Type.GetType(typeName + ", " + Assembly.GetExecutingAssembly().FullName) ?? Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsPermittedType(type))
                {
                    throw new SerializationException("Unexpected type in profile data: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by element type, and delegates are always refused. Generic types
            /// need every argument permitted, and pass at once if their definition is
            /// Nullable&lt;&gt; or comes from System.Collections.Generic. Otherwise, types from the
            /// running assembly pass, and other types pass only if they are primitives, enums,
            /// string, decimal, DateTime, TimeSpan or Guid. For example, List&lt;string&gt; passes,
            /// int[] passes, Dictionary&lt;string, Action&gt; fails on the delegate, and
            /// Tuple&lt;int&gt; fails because it is neither a collection type nor local.
            /// </summary>
            private static bool IsPermittedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsPermittedType(type.GetElementType());
                }
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsPermittedType(argument))
                        {
                            return false;
                        }
                    }
                    Type definition = type.GetGenericTypeDefinition();
                    if (definition == typeof(Nullable<>) || definition.Namespace == "System.Collections.Generic")
                    {
                        return true;
                    }
                }
                if (type.Assembly == Assembly.GetExecutingAssembly())
                {
                    return true;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }
    }
}
