/*
 * Draws a check-mark image on screen over each object that starts a task, and removes it when that
 * object's task ends, driven entirely by TaskInQueueEvent. The marks come from a pool of
 * instantiated images. An active image counts as taken, and the pool grows by one whenever every
 * mark is in use. A dictionary keyed by the initiating object links each shown mark to the object
 * whose later event must clear it.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class TaskMarkDrawer : MonoBehaviour
    {
        [SerializeField]
        private Image imageCheckMark;
        
        // работа с пулом экземпляров объекта
        private Image[] _arrayPoolImageCheckMark;

        // связка объекта и его менеджера задачи
        private Dictionary<LevelObject, Image> _dictionaryLevelObjectImage;
        
        /// <summary>
        /// The pool starts with one hidden mark; further marks are created only when a task starts
        /// and none is free.
        /// </summary>
        void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            _dictionaryLevelObjectImage = new Dictionary<LevelObject, Image>();
            FillingArrayTaskMarks(1);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
        }

        /// <summary>
        /// Grows the pool to countTaskMarks. Existing images are kept, and hidden copies of the
        /// template are instantiated only for empty slots; for a pool of 2 resized to 3, one new
        /// image is made at index 2.
        /// </summary>
        private void FillingArrayTaskMarks(int countTaskMarks)
        {
            if (_arrayPoolImageCheckMark == null)
            {
                _arrayPoolImageCheckMark = new Image[countTaskMarks];
            }
            else
            {
                Array.Resize(ref _arrayPoolImageCheckMark, countTaskMarks);
            }

            for (int i = 0; i < _arrayPoolImageCheckMark.Length; i++)
            {
                if (_arrayPoolImageCheckMark[i] == null)
                {
                    _arrayPoolImageCheckMark[i] = Instantiate(imageCheckMark, transform);
                    _arrayPoolImageCheckMark[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnTaskManagerEvent(TaskInQueueEvent taskManagerEvent)
        {
            // Если объект начинает выполнять задачу, то ему назначается элемент пула чекмарок
            // и эта чекмарка компуется на позицию объекта
            // Если пул чекмарок заполнен расширяем массив на один элемент
            if (taskManagerEvent.EventSubtype == TaskManagerEventType.StarTask)
            {
                Image imageFromPool = null;
                for (int i = 0; i < _arrayPoolImageCheckMark.Length; i++)
                {
                    // A mark is free when its object is inactive. Hiding a mark in the end-of-task
                    // branch below is what returns it to the pool.
                    if (!_arrayPoolImageCheckMark[i].isActiveAndEnabled)
                    {
                        imageFromPool  = _arrayPoolImageCheckMark[i];
                        break;
                    }
                }

                if (imageFromPool  == null)
                {
                    FillingArrayTaskMarks(_arrayPoolImageCheckMark.Length + 1);
                    imageFromPool  = _arrayPoolImageCheckMark[_arrayPoolImageCheckMark.Length - 1];
                }
                
                // The position is set once, from the target's world position, when the task starts
                // and does not follow later movement. The mark is placed at Target.Target but
                // stored under Target.Initiator.
                imageFromPool.transform.position = Camera.main.WorldToScreenPoint(taskManagerEvent.Target.Target.transform.position);
                imageFromPool.gameObject.SetActive(true);
                
                // An initiator must not already hold a mark, since Dictionary.Add throws on a
                // duplicate key.
                _dictionaryLevelObjectImage.Add(taskManagerEvent.Target.Initiator, imageFromPool);
            }
            
            // Если объект заканчивает выделяем его чекмарку из словаря и деактивируем
            else
            {
                // Every subtype other than StarTask is treated as the end of a task; initiators
                // without a mark are ignored.
                if (_dictionaryLevelObjectImage.ContainsKey(taskManagerEvent.Target.Initiator))
                {
                    _dictionaryLevelObjectImage[taskManagerEvent.Target.Initiator].gameObject.SetActive(false);
                    _dictionaryLevelObjectImage.Remove(taskManagerEvent.Target.Initiator);
                }
            }
        }
    }
}
