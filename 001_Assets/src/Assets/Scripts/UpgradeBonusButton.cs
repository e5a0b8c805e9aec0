/*
 * Buys levels of one persistent bonus with a persistent currency, at 3 per level. Start works out
 * the spendable currency as the stored total minus levels already bought times the price; for
 * example, 10 with 2 levels gives 4. Upgrade raises the level and saves only the level, so buying
 * at 4 leaves 1 and the next purchase is refused.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

    public class UpgradeBonusButton : MonoBehaviour
    {
        [SerializeField] private string currencyString;
        [SerializeField] private Resource upgrade;

        private int currency = 0;
        private int price = 3;
        private int bonusState = 0;

        private void Start()
        {
            this.currency = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(currencyString);
            this.bonusState = (int) SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(upgrade.name);
            this.currency -= this.bonusState * this.price;
        }

        public void Upgrade()
        {
            if (this.currency >= this.price)
            {
                this.bonusState++;
                this.currency -= this.price;
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount(upgrade.name, this.bonusState);
            }
        }
    }
