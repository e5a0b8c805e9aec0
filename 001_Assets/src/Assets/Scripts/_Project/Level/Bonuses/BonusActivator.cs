/*
 * Applies stored bonuses when the scene loads. In Awake, the persistent count of each configured
 * resource in the active player profile picks one bonus from that resource's list, and that bonus
 * is added to the level singleton. A count of zero adds nothing.
 */
using System;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Bonuses
{
    public class BonusActivator : MonoBehaviour
    {
        [SerializeField] private BonusByResource[] _bonusByResources;
        
        private void Awake()
        {
            foreach (var bonusByResource in _bonusByResources)
            {
                // The profile count is cast to int, dropping any fraction.
                var persistentResources = (int) SceneSingleton<ProfileManager>
                    .Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                    .GetPersistentResourceCount(bonusByResource.Resource.name);
                if (persistentResources != 0)
                {
                    // Counts are 1-based: a count of 2 adds Bonuses[1], so each list needs at
                    // least as many entries as the highest stored count.
                    SceneSingleton<global::Belmera.Game.Level.Level>.Instance.AddBonus(bonusByResource.Bonuses[persistentResources - 1]);
                }
            }
        }

        [Serializable]
        public class BonusByResource
        {
            [SerializeField] private Resource _resource = default;
            [SerializeField] private Bonus[] _bonuses = default;

            public Resource Resource => _resource;
            public Bonus[] Bonuses => _bonuses;
        }
    }
}
