/*
 * Empty bonus type that BonusButton recognises by type to finish its cooldown.
 */
using Belmera.Game.Bonuses;
using UnityEngine;

namespace Level.Bonuses
{
    [CreateAssetMenu(menuName = "CountryHeroes/ReduceBonusCooldownBonus" , fileName = "ReduceBonusCooldownBonus")]
    public class ReduceBonusCooldownBonus : Bonus
    {
    }
}
