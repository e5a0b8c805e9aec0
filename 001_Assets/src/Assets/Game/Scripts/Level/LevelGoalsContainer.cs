using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    // The level's goals panel: one LevelGoalUI for each win condition of the level config.
    public class LevelGoalsContainer : MonoBehaviour
    {
        [SerializeField]
        private LevelGoalUI _goalPrefab;

        private void Start()
        {
            foreach (LevelCondition condition in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.WinConditions)
            {
                Instantiate(_goalPrefab, transform).LevelCondition = condition;
            }
        }
    }
}
