/*
 * Turns two particle objects on this worker on and off in response to global bonus and worker
 * events. Bonus events are told apart by whether the target's name contains "Robin" or "John". The
 * Robin bonus simply shows its particles between Start and Finish. The John bonus sets
 * isWorkBonus, so the John particles appear only while this worker is busy during the bonus.
 * Listeners are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;

using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.LevelObject.Components.Work;

public class BonusParticles : MonoBehaviour 
{

    [SerializeField] private GameObject robinParticles;
    [SerializeField] private GameObject johnParticles;

    private WorkerComponent workerComponent;
    /// <summary>
    /// Set between the Start and Finish of a bonus whose target name contains "John"; it gates the
    /// busy-worker particles.
    /// </summary>
    private bool isWorkBonus;

    private void OnEnable()
    {
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<Belmera.Game.Bonuses.BonusEvent>(OnBonusEvent);
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<Belmera.Game.LevelObject.Components.Worker.WorkerComponentEvent>(OnWorkerEvent);

        workerComponent = GetComponent<WorkerComponent>();
    }

    private void OnWorkerEvent(Belmera.Game.LevelObject.Components.Worker.WorkerComponentEvent workerEvent)
    {
        // Worker events arrive for every worker in the scene, so only this object's own
        // WorkerComponent is handled.
        if (workerEvent.Target != this.workerComponent)
            return;

        if (this.isWorkBonus && workerEvent.EventSubtype == WorkerComponentEventType.WorkerBusy)
        {
            this.johnParticles.SetActive(true);
        }

        if (workerEvent.EventSubtype == WorkerComponentEventType.WorkerFree)
        {
            this.johnParticles.SetActive(false);
        }
    }

    private void OnBonusEvent(BonusEvent bonusEvent)
    {
        // Begin returns early, and Progress or any other subtype matches no branch below, so only
        // Start and Finish change anything.
        if (bonusEvent.EventSubtype == BonusEventType.Begin)
            return;

        if (bonusEvent.EventSubtype == BonusEventType.Start && bonusEvent.Target.name.Contains("Robin"))
        {
            robinParticles.SetActive(true);
        }

        if (bonusEvent.EventSubtype == BonusEventType.Finish && bonusEvent.Target.name.Contains("Robin"))
        {
            robinParticles.SetActive(false);
        }

        if (bonusEvent.EventSubtype == BonusEventType.Start && bonusEvent.Target.name.Contains("John"))
        {
            this.isWorkBonus = true;
            // Particles show at once if the worker already has a task whose initiator's
            // WorkComponent progress is above 0.01. Otherwise they wait for a WorkerBusy event.
            var task = workerComponent.CurrentTask;
            if(task != null)
            {
                if (task.Initiator.GetComponent<WorkComponent>().WorkProgress > 0.01f) 
                {
                    this.johnParticles.SetActive(true);
                }
            }
        }

        if (bonusEvent.EventSubtype == BonusEventType.Finish && bonusEvent.Target.name.Contains("John"))
        {
            this.isWorkBonus = false;
            this.johnParticles.SetActive(false);
        }


    }

    private void OnDisable()
    {
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<Belmera.Game.Bonuses.BonusEvent>(OnBonusEvent);
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<Belmera.Game.LevelObject.Components.Worker.WorkerComponentEvent>(OnWorkerEvent);
    }

}
