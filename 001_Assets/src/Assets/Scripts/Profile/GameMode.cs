namespace Profile
{
    // Values of CountryHeroesPlayerProfile.GameMode, an int: Difficulty sets 0 for easy and 1 for normal.
    public static class E_GameMode
    {
        public const int NormalMode = 1;
    }

    public static class GameMode
    {
        // A mode beside easy and normal: the level's time does not count and it always gives three stars.
        public const int Bonuses = 2;
    }
}
