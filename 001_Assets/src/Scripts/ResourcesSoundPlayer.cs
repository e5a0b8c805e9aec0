/*
 * Plays a configured sound whenever a tracked resource's level count rises. Start snapshots each
 * listed resource's current count and sound, then subscribes. Each later change is compared
 * against the stored count, which is updated on every change, so only increases are audible.
 */
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;

public class ResourcesSoundPlayer : MonoBehaviour
{
    [SerializeField]
    private List<ResourceSound> soundList;
    private Dictionary<Resource, float> resourceCount;
    private Dictionary<Resource, AudioData> sounds;
    private void Start()
    {
        resourceCount = new Dictionary<Resource, float>();
        sounds = new Dictionary<Resource, AudioData>();
        foreach (var soundItem in soundList)
        {
            // Dictionary.Add throws if the same resource is listed twice in soundList.
            resourceCount.Add(soundItem.resource, SceneSingleton<global::Belmera.Game.Level.Level>.Instance
                .GetResourceCount(soundItem.resource));
            sounds.Add(soundItem.resource, soundItem.sound);
        }
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnEnable()
    {
        // On the first enable, Start has not run yet and does the subscribing itself; later
        // re-enables subscribe here.
        if (resourceCount != null)
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResources);
    }

    private void OnResources(ResourceValueEvent resourceValueEvent)
    {
        if (resourceValueEvent.EventSubtype == ResourceValueEventType.valueChanged)
        {
            var res = resourceValueEvent.Target.Resource;
            if (SceneSingleton<global::Belmera.Game.Level.Level>.Instance == null)
                return;

            var currentResources =
                SceneSingleton<global::Belmera.Game.Level.Level>.Instance.GetResourceCount(res);
            // Example: with 5 stored, a new count of 7 plays the sound and stores 7; a drop to 4
            // is stored silently, so a later 5 plays again. Unlisted resources are ignored.
            if (resourceCount.ContainsKey(res) && resourceCount[res] < currentResources)
            {
                resourceCount[res] = currentResources;
                SceneSingleton<AudioManager>.Instance.PlaySound(null,sounds[res]);
            }
            else if (resourceCount.ContainsKey(res))
            {
                resourceCount[res] = currentResources;
            }
        }
        
    }
}

/// <summary>
/// Inspector pair linking a resource to the sound played when its count grows.
/// </summary>
[System.Serializable]
public class ResourceSound
{
    public Resource resource;
    public AudioData sound;
}
