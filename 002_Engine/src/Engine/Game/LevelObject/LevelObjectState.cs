/*
 * One named state of a level object. It lists the tasks available in that state and, by matching
 * index, the state each task leads to.
 */
namespace Belmera.Game.LevelObject
{
    using System;
    using System.Collections.Generic;
    using TaskManagement;
    using UnityEngine;

    [Serializable]
    public class LevelObjectState
    {
        #region [ Inspector properties ]

        [SerializeField] string _name;
        [SerializeField] List<Task> _tasks = new List<Task>();
        // state taken when the task of the same index is done
        [SerializeField] List<string> _statesAfterTasks = new List<string>();

        #endregion

        public string Name => _name;
        public List<Task> Tasks => _tasks;

        public string GetStateNameAfterTask(Task task)
        {
            // The two lists are parallel by index. Example: with tasks [A, B] and states ["Cut"],
            // A gives "Cut". B gives null because index 1 is not below Count 1, and an unlisted
            // task gives -1, which is null. With duplicate tasks, IndexOf takes the first.
            int index = _tasks.IndexOf(task);
            return index >= 0 && index < _statesAfterTasks.Count ? _statesAfterTasks[index] : null;
        }
    }
}
