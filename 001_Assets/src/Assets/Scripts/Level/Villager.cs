/*
 * Shortens the cooldown of every BonusButton in the scene by deltaTime when this object's
 * LevelObject reports an event in the target state, except for entering that state.
 */
using DG.Tweening;
using Level.Bonuses;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Villager : MonoBehaviour
{
    private LevelObject levelObject;
    [SerializeField] private float deltaTime = 10f;
    [SerializeField] private string targetStateName = "Thanks";
    
    private void OnEnable()
    {
        // Cached here because the listener compares instance IDs against it.
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Events from every level object arrive here, so all but this object's own are dropped.
        if (levelObjectEvent.Target.GetInstanceID() != levelObject.GetInstanceID()) return;

        if (levelObjectEvent.Target.CurrentStateName == targetStateName)
        {
            // Entering the state is ignored; any other subtype reported while in that state
            // triggers the reduction.
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.State_Enter) return;
            DecreaseBonusesCooldown();
        }
    }

    private void DecreaseBonusesCooldown()
    {
        var bonusButtons = FindObjectsOfType<BonusButton>();
        foreach (var bonusButton in bonusButtons)
        {
            bonusButton.DecreaseCooldown(deltaTime);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
