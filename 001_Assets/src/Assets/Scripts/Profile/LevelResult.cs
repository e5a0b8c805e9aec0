/*
 * Serializable record of one level's outcome: name, completion flag, stars, chapter, score and
 * gold, exposed through plain get and set properties. CountryHeroesPlayerProfile stores lists of
 * these and filters them.
 */
using UnityEngine;

namespace Profile {
    [System.Serializable]
    public class LevelResult {
        private string _levelName;
        private bool   _complete;
        /// <summary>
        /// Profile filters compare this with a minimum, or with exactly 3.
        /// </summary>
        private int    _starsCount;
        private int    _chapter;
        private int    _score;
        private int    _gold;

        public string LevelName {
            get => _levelName;
            set => _levelName = value;
        }

        public bool Complete {
            get => _complete;
            set => _complete = value;
        }

        public int StarsCount {
            get => _starsCount;
            set => _starsCount = value;
        }

        public int Chapter {
            get => _chapter;
            set => _chapter = value;
        }

        public int Score {
            get => _score;
            set => _score = value;
        }

        public int Gold {
            get => _gold;
            set => _gold = value;
        }
    }
}
