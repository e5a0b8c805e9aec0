/*
 * Serializable set of six flags, one per hero name listed in Heroes.
 */
namespace Main
{
    [System.Serializable]
	public struct BoolHeroes {
        public bool isRobin, isJohn, isWill, isTuck, isMary, isIvanhoe;
    }
}
