/*
 * Shows screen-space progress bars for long work jobs and long object production, driven by events
 * from the scene's event manager. Start subscribes to both event types and builds three hidden
 * bars of each kind. A start event takes the first hidden bar, growing the pool by one when none
 * is free, and maps the target component to it. Update events copy the target's progress into that
 * bar's fill. Finish or cancel events hide the bar and drop the mapping. The two dictionaries tie
 * each live component to one bar, and the hidden bars in the arrays are the free pool.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Work;
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using WorkComponentEventType = Belmera.Game.LevelObject.Components.Work.WorkComponentEventType;

namespace DevHelper
{
    public class ProgressDrawer : MonoBehaviour
    {
        /// <summary>
        /// Minimum WorkTime a work target needs to get a bar. The check is strictly less-than, so
        /// with the default 0.5 a 0.3 job gets none and a 0.5 job gets one.
        /// </summary>
        [SerializeField] private float workTimeNotProgressBar = 0.5f;
        /// <summary>
        /// Same threshold, applied to the producer state's Time when production starts.
        /// </summary>
        [SerializeField] private float objectTimeNotProgressBar = 0.5f;
        [SerializeField] private WorkComponentProgress workComponentProgressPrefab;
        [SerializeField] private ObjectComponentProgress objectComponentProgressPrefab;

        /// <summary>
        /// Work bar pool. A bar whose GameObject is inactive is free; an active one belongs to an
        /// entry in the work dictionary.
        /// </summary>
        private WorkComponentProgress[] _arrayWorkProgressBar;
        /// <summary>
        /// Maps each work component that has a live bar to that bar. An entry lives from a
        /// qualifying start until a finish or cancel event.
        /// </summary>
        private Dictionary<WorkComponent, WorkComponentProgress> _dictionaryWorkComponent;
        /// <summary>
        /// Producer bar pool, with the same rule that an inactive bar is free.
        /// </summary>
        private ObjectComponentProgress[] _arrayObjectProgressBar;
        private Dictionary<ObjectProducerComponent, ObjectComponentProgress> _dictionaryObjectComponent;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);

            _dictionaryWorkComponent = new Dictionary<WorkComponent, WorkComponentProgress>();
            _dictionaryObjectComponent = new Dictionary<ObjectProducerComponent, ObjectComponentProgress>();
            
            // Each pool starts with three hidden bars and grows one at a time when all of them are
            // in use.
            PoolWorkerComponentProgressBar(3);
            PoolObjectComponentProgressBar(3);
        }

        private void OnDestroy()
        {
            // Null-conditional calls skip the removal when the event manager instance is already
            // null at teardown.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
        }

        /// <summary>
        /// Handles producer events in three phases: a start takes a bar, a state update refreshes
        /// its fill, and a finish or cancel releases it. Components that never got a bar are
        /// ignored in every phase.
        /// </summary>
        private void OnProducerComponentEvent(ObjectProducerEvent objectProducerEvent)
        {
            //Если тип события - начали создавать объект.
            if (objectProducerEvent.EventSubtype == ObjectProducerEventType.ProductStarted)
            {
                //Если время создания объекта меньше чем objectTimeNotProgressBar, то ничего не делаем.
                if (objectProducerEvent.Target.ComponentState.Time < objectTimeNotProgressBar)
                {
                    // Short productions stop here before any bar or dictionary entry is created,
                    // so their later events find nothing.
                    return;
                }

                //Если словарь уже содержит такой компонент, то ничего не делаем.
                if (_dictionaryObjectComponent.ContainsKey(objectProducerEvent.Target))
                {
                    // A repeated start for a component that already owns a bar keeps that bar
                    // rather than taking a second one.
                    return;
                }

                //Итерируемся по массиву ProgressBar и находим первый свободный.
                ObjectComponentProgress objectComponentProgress = null;
                for (int i = 0; i < _arrayObjectProgressBar.Length; i++)
                {
                    // isActiveAndEnabled is false for hidden bars, so the first hidden one in
                    // array order is reused.
                    if (!_arrayObjectProgressBar[i].isActiveAndEnabled)
                    {
                        objectComponentProgress = _arrayObjectProgressBar[i];
                        break;
                    }
                }

                //Если не нашли свободный, то увеличиваем массив ProgressBar.
                if (objectComponentProgress == null)
                {
                    // Grows the pool by exactly one new hidden bar at the last index. For example,
                    // with all 3 bars busy the array becomes 4 long and index 3 is taken.
                    PoolObjectComponentProgressBar(_arrayObjectProgressBar.Length + 1);
                    objectComponentProgress = _arrayObjectProgressBar[_arrayObjectProgressBar.Length - 1];
                }

                //Добавляем в словарь компонент и ProgressBar.
                _dictionaryObjectComponent.Add(objectProducerEvent.Target, objectComponentProgress);
                //Включаем ProgressBar.
                objectComponentProgress.gameObject.SetActive(true);
                //Устанавливаем значение заполнения.
                objectComponentProgress.ImageFilling.fillAmount = 0f;
                //Устанавливаем позицию ProgressBar.
                objectComponentProgress.transform.position = Camera.main.WorldToScreenPoint(objectProducerEvent.Target.transform.position + Vector3.up * 0.2f);
                return;
            }

            //Если тип события - пообновляли состояние компонента.
            if (objectProducerEvent.EventSubtype == ObjectProducerEventType.StateUpdated)
            {
                //Если словарь содержит такой компонент.
                if (_dictionaryObjectComponent.ContainsKey(objectProducerEvent.Target))
                {
                    // Progress goes straight into the Image fillAmount, which Unity clamps to the
                    // range 0 to 1.
                    _dictionaryObjectComponent[objectProducerEvent.Target].Filling(objectProducerEvent.Target.Progress);
                    return;
                }
            }

            //Если тип события - закончили создавать объект или отменили.
            if (objectProducerEvent.EventSubtype == ObjectProducerEventType.ProductFinished || objectProducerEvent.EventSubtype == ObjectProducerEventType.ProductCancelled)
            {
                //Если словарь содержит такой компонент.
                if (_dictionaryObjectComponent.ContainsKey(objectProducerEvent.Target))
                {
                    //Выключаем ProgressBar.
                    _dictionaryObjectComponent[objectProducerEvent.Target].gameObject.SetActive(false);
                    //Удаляем из словаря.
                    _dictionaryObjectComponent.Remove(objectProducerEvent.Target);
                }
            }

        }

        /// <summary>
        /// Follows the same take, refresh and release flow as producer events, except that every
        /// subtype other than start and update releases the bar.
        /// </summary>
        private void OnWorkComponentEvent(WorkComponentEvent workComponentEvent)
        {
            //Если тип события - "Начали работать с целью".
            if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkStarted)
            {
                //Проверка на то, что компонент встречался уже или его время меньше, чем
                //workTimeNotProgressBar.
                if (workComponentEvent.Target.WorkTime < workTimeNotProgressBar || _dictionaryWorkComponent.ContainsKey(workComponentEvent.Target))
                {
                    return;
                }

                //Перебираем все ProgressBar - ы и находим первый свободный.
                WorkComponentProgress workComponentProgress = null;
                for (int i = 0; i < _arrayWorkProgressBar.Length; i++)
                {
                    if (!_arrayWorkProgressBar[i].isActiveAndEnabled)
                    {
                        workComponentProgress = _arrayWorkProgressBar[i];
                        break;
                    }
                }

                //Если не нашли свободный - увеличиваем массив.
                if (workComponentProgress == null)
                {
                    PoolWorkerComponentProgressBar(_arrayWorkProgressBar.Length + 1);
                    workComponentProgress = _arrayWorkProgressBar[_arrayWorkProgressBar.Length - 1];
                }

                //Заносим в словарь и выставляем параметры ProgressBar.
                _dictionaryWorkComponent.Add(workComponentEvent.Target, workComponentProgress);
                workComponentProgress.gameObject.SetActive(true);
                workComponentProgress.ImageFilling.fillAmount = 0f;
                // The bar is placed once, at the main camera's screen point 0.2 world units above
                // the target. This class does not move it again while the job runs.
                workComponentProgress.transform.position = Camera.main.WorldToScreenPoint(workComponentEvent.Target.transform.position + Vector3.up * 0.2f);
                return;
            }

            //Если тип события - "Обновлен прогресс WorkComponent".
            if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkUpdated)
            {
                if (_dictionaryWorkComponent.ContainsKey(workComponentEvent.Target))
                {
                    _dictionaryWorkComponent[workComponentEvent.Target].Filling(workComponentEvent.Target.WorkProgress);
                }
                // This return is needed: without it an update would fall through to the release
                // code below and hide the bar.
                return;
            }
            
            //Если тип события - "Закончили работать с целью" или "Отменили работу с целью".
            if (_dictionaryWorkComponent.ContainsKey(workComponentEvent.Target))
            {
                // Hiding frees the bar for reuse. Removing the entry is also required, or a later
                // start for the same component would be rejected by the ContainsKey check.
                _dictionaryWorkComponent[workComponentEvent.Target].gameObject.SetActive(false);
                _dictionaryWorkComponent.Remove(workComponentEvent.Target);
            }
        }

        /// <summary>
        /// Метод создает в пуле "countProgressBar" компонентов "WorkComponentProgress"
        /// </summary>
        /// <param name="countProgressBar">Количество компонентов в пуле</param>
        private void PoolWorkerComponentProgressBar(int countProgressBar)
        {
            // Creates the array on the first call and otherwise resizes it, keeping the existing
            // bars. Then every null slot, which means only the new ones, gets a fresh instance.
            if (_arrayWorkProgressBar == null)
            {
                _arrayWorkProgressBar = new WorkComponentProgress[countProgressBar];
            }
            else
            {
                System.Array.Resize(ref _arrayWorkProgressBar, countProgressBar);
            }

            for (int i = 0; i < _arrayWorkProgressBar.Length; i++)
            {
                if (_arrayWorkProgressBar[i] == null)
                {
                    _arrayWorkProgressBar[i] = Object.Instantiate(workComponentProgressPrefab, transform);
                    // Each new bar is created under this object's transform and hidden at once, so
                    // it counts as free.
                    _arrayWorkProgressBar[i].gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Uses the same create-or-resize-then-fill logic as the work pool, for producer bars.
        /// </summary>
        private void PoolObjectComponentProgressBar(int countProgressBar)
        {
            if (_arrayObjectProgressBar == null)
            {
                _arrayObjectProgressBar = new ObjectComponentProgress[countProgressBar];
            }
            else
            {
                System.Array.Resize(ref _arrayObjectProgressBar, countProgressBar);
            }

            for (int i = 0; i < _arrayObjectProgressBar.Length; i++)
            {
                if (_arrayObjectProgressBar[i] == null)
                {
                    _arrayObjectProgressBar[i] = Object.Instantiate(objectComponentProgressPrefab, transform);
                    _arrayObjectProgressBar[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
