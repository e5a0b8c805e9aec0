/*
 * A clickable collectible. Each one builds a key from its resource name, the level's NumForHobs
 * and num, and destroys itself at Start if that key is already stored. On click it stores the key,
 * spawns particles, raises the static found handler and destroys itself.
 */
using System;
using Belmera.Game.Resources;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

public class HiddenObject : MonoBehaviour
{
    public static Action<Resource> HiddenObjectFoundHandler;

    [SerializeField] private Resource objectResource;
    [SerializeField] private GameObject particles;
    [SerializeField] private HobNum num;

    private string resourceName => objectResource.name;

    private string levelNum;
    private string fullName;
    
    private int count;

    private void OnMouseDown()
    {
        Belmera.Game.Level.Level level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
        // Clicks are ignored unless the level has started and is neither paused nor stopped.
        if (!level.Started || level.Paused || level.Stopped)
        {
            return;
        }

        ResourceMarket.SavePersistentResource(fullName, 1);

        Instantiate(particles, transform.position, Quaternion.identity);
        HiddenObjectFoundHandler?.Invoke(objectResource);
        Destroy(gameObject);
    }

    private void Start()
    {

        levelNum = (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as Level.CountryHeroesLevelConfig).NumForHobs;
        // The key is the resource name, NumForHobs and the string form of num, joined in that
        // order with no separator.
        fullName = resourceName + levelNum+ num;

        if(ResourceMarket.HavePersistentResource(fullName, 1)) {
            Destroy(gameObject);
        }
    }
}
