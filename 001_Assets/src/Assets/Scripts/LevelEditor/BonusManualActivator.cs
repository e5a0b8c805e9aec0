/*
 * Waits until the level reports Started, then asks the scene's BonusesContainer to show a bonus
 * for each hero in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Level.Bonuses
{
    public class BonusManualActivator : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> heroes;
        private CountryHeroesLevel _countryHeroes;

        void Start()
        {
            StartCoroutine(CheckStartLvl());
        }

        private IEnumerator CheckStartLvl()
        {
            // WaitUntil checks the condition once per frame, so the bonuses appear on the first
            // frame after the level starts.
            yield return new WaitUntil(() => Belmera.Utils.Singleton.SceneSingleton<Belmera.Game.Level.Level>.Instance.Started);
            BonusesContainer bonusesContainer = FindObjectOfType<BonusesContainer>();
            foreach(var hero in heroes)
            {
                bonusesContainer.ShowBonus(hero);
            }
        }
    }
}
