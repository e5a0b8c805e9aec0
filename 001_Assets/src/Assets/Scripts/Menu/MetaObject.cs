/*
 * Places a per-level collectible. On start it picks from metaResources the resource whose name
 * suffix matches the current level number, and removes itself if the level already holds that
 * resource. When its level object reaches the AddResource state, it adds one unit of that resource
 * to the level and destroys itself.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class MetaObject : MonoBehaviour
{
    public static Action<int> HiddenObjectFoundHandler;

    [SerializeField] 
    private string resourceName;

    private Resource objectResource;
    
    [SerializeField] 
    private List<Resource> metaResources;

    private LevelObject levelObject;

    private int levelNum;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == levelObject)
        {
            if (levelObject.CurrentStateName == "AddResource")
            {
                var resourceValue = new ResourceValue();

                // Only the resource matched in Start is added, one unit per state change.
                resourceValue.Resource = objectResource;
                resourceValue.Count = 1;

                SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceValue);
                Destroy(gameObject);
            }
        }
    }

    private void Start()
    {
        // The level config must be a CountryHeroesLevelConfig with a numeric LevelNum; otherwise
        // this line throws.
        levelNum = int.Parse((Belmera.Utils.Singleton.SceneSingleton<
            Belmera.Game.Level.Level>.Instance.LevelConfig as Level.CountryHeroesLevelConfig).LevelNum);

        var resourceLevelNum = 0;

        foreach (var metaResource in metaResources)
        {
            // Removing resourceName leaves the number; for example, resourceName Hob and resource
            // Hob4 give 4. A non-numeric remainder throws a FormatException.
            resourceLevelNum = int.Parse(metaResource.name.Replace(resourceName, string.Empty));

            if (levelNum == resourceLevelNum)
            {
                objectResource = metaResource;
                break;
            }
        }

        if (objectResource != null && SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(objectResource) > 0)
            Destroy(gameObject);
    }

    private void OnDisable()
    {
        SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
