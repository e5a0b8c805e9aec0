/*
 * A serializable wrapper that holds a list of Bonus, so the list can be used as one serialized
 * field.
 */
using System.Collections.Generic;
using Belmera.Game.Bonuses;

[System.Serializable]
public class BonusList
{
    public List<Bonus> bonuses;
}
