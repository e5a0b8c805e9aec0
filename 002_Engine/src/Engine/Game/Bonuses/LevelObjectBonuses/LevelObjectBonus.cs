namespace Belmera.Game.Bonuses.LevelObjectBonuses
{
    using Belmera.Utils.Tags;
    using LevelObject;
    using UnityEngine;

    /// <summary>A bonus acting on the level objects that carry its tags.</summary>
    public abstract class LevelObjectBonus : Bonus
    {
        #region [ Inspector properties ]

        [SerializeField] TagCollection _affectedTags = new TagCollection();
        // states of a watched object that switch the bonus on (sentinels)
        [SerializeField] [StatesListSelector] LevelObjectStatesList _activationStates = new LevelObjectStatesList();

        #endregion

        public bool IsLevelObjectAffected(LevelObject levelObject)
        {
            return levelObject != null && levelObject.TagCollection != null && levelObject.TagCollection.Contains(_affectedTags);
        }

        public bool IsCheckActivateStateLevelObject(LevelObject levelObject)
        {
            return levelObject != null && _activationStates.Contains(levelObject.CurrentStateName);
        }
    }
}
