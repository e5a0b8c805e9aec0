namespace Profile
{
    // Values of CountryHeroesPlayerProfile.GameMode, an int: Difficulty sets 0 for easy and 1 for normal.
    public static class E_GameMode
    {
        public const int NormalMode = 1;
    }

    // The same mode under the name the results use: the level's time does not count and it always gives three stars,
    // as WinMenu shows for E_GameMode.NormalMode.
    public static class GameMode
    {
        public const int Bonuses = E_GameMode.NormalMode;
    }
}
