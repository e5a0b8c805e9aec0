/*
 * Holds per-hero bonus configuration and the UI container that creates bonus buttons from it.
 * HeroBonus holds a hero's prefab and the resource whose persistent count is the hero's upgrade
 * level. It also holds per-level arrays indexed by that level, plus sprites and localization keys.
 * BonusesContainer finds a hero's entry by prefab name and spawns a BonusButton under itself,
 * which reads what it needs from that entry.
 */
using System.Linq;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level.Bonuses
{
    [System.Serializable]
    public class HeroBonus
    {
        [SerializeField] private GameObject _heroPrefab;
        [SerializeField] public Resource upgradeResource = default;
        /// <summary>
        /// Indexed by upgrade level starting at 0, so it needs one entry per reachable level; the
        /// same holds for frames and bonusLists.
        /// </summary>
        [SerializeField] private float[] _cooldowns = default;
        [SerializeField] private Sprite _normalSprite = default;
        [SerializeField] private Sprite _activeSprite = default;
        [SerializeField] private Sprite _disabledSprite;
        [SerializeField] private Sprite _hoverSprite = default;
        [SerializeField] private Sprite _pressedSprite = default;
        [SerializeField] public System.Collections.Generic.List<Sprite> frames;
        [SerializeField, Belmera.Common.Localization.LocalizationKey] private string _titleKey = default;
        [SerializeField, Belmera.Common.Localization.LocalizationKey] private string _descriptionKey = default;
        /// <summary>
        /// For each level, BonusButton activates every bonus in the list but times the active phase
        /// by the first one.
        /// </summary>
        public BonusList[] bonusLists;

        public GameObject heroPrefab => _heroPrefab;
        public float[] cooldowns => _cooldowns;
        public Sprite normalSprite => _normalSprite;
        public Sprite activeSprite => _activeSprite;
        public Sprite hoverSprite => _hoverSprite;
        public Sprite pressedSprite => _pressedSprite;
        public Sprite disabledSprite => _disabledSprite;
        public string titleKey => _titleKey;
        public string descriptionKey => _descriptionKey;
    }

    public class BonusesContainer : MonoBehaviour
    {
        [SerializeField] private GameObject _bonusButtonPrefab;
        [SerializeField] private HeroBonus[] _heroBonuses = default;


        public void ShowBonus(GameObject heroPrefab)
        {
            var icon = Instantiate(_bonusButtonPrefab, transform).GetComponent<BonusButton>();
            var heroBonus = GetHeroBonus(heroPrefab);
            var heroBonusLevel = GetHeroBonusLevel(heroPrefab);
            icon.Init(heroBonus);
        }

        public int GetHeroBonusLevel(GameObject heroPrefab)
        {
            return (int) SceneSingleton<ProfileManager>.Instance
                .GetActiveProfile<CountryHeroesPlayerProfile>()
                .GetPersistentResourceCount(GetHeroBonus(heroPrefab).upgradeResource.name);
        }


        /// <summary>
        /// Matches by name: the first entry whose prefab name equals the argument's wins, and null
        /// is returned when none does.
        /// </summary>
        public HeroBonus GetHeroBonus(GameObject heroPrefab) =>
            _heroBonuses.FirstOrDefault(hb => hb.heroPrefab.name == heroPrefab.name);
    }
}
