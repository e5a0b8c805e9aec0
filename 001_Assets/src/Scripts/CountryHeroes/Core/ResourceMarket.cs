/*
 * Static helpers for reading and writing resource counts, split by each Resource's Persistent
 * flag. Persistent resources live in the active CountryHeroesPlayerProfile from ProfileManager,
 * and the rest live in the current Level scene singleton. HaveResource, GetResource, SaveResource
 * and Convert all use this split. Convert reads both sides, checks the source, writes both new
 * totals through SaveResource and then dispatches a ResourceValueEvent.
 */
using Profile;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

using Object = UnityEngine.Object;

public class ResourceMarket : MonoBehaviour
{
    /// <summary>
    /// True when the current count reaches value; with the default of 1 it asks whether at least
    /// one exists.
    /// </summary>
    public static bool HaveResource(Resource resource, int value = 1)
    {
        int count = 0;

        if (resource.Persistent)
        {
            count = GetPersistentResource(resource);
        }
        else
        {
            count = GetResourceInGame(resource);
        }

        return count >= value;
    }

    public static bool HavePersistentResource(string resourceName, int value = 1)
    {
        return GetPersistentResource(resourceName) >= value;
    }

    public static int GetPersistentResource(Resource resource)
    {
        return GetPersistentResource(resource.name);
    }

    public static int GetResource(Resource resource)
    {
        int count = 0;

        if (resource.Persistent)
        {
            count = GetPersistentResource(resource);
        }
        else
        {
            count = GetResourceInGame(resource);
        }

        return count;
    }

    /// <summary>
    /// Calls the profile's plural GetPersistentResourcesCount, which is a different profile method
    /// from the singular one used by GetPersistentResource.
    /// </summary>
    public static int GetPersistentResources(string resourceName)
    {
        return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetPersistentResourcesCount(resourceName);
    }

    public static int GetPersistentResource(string resourceName)
    {
        // The profile's count is explicitly cast to int.
        return (int) SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetPersistentResourceCount(resourceName);
    }

    public static int GetResourceInGame(Resource resource)
    {
        // With no Level in the scene the in-game count reads as 0, so a non-persistent resource
        // then fails HaveResource for any value of 1 or more.
        if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
        {
            return 0; //For Test
        }

        return (int) SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource);
    }

    public static int GetResourceInGame(string resourceName)
    {
        if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
        {
            return 0; //For Test
        }

        // First throws InvalidOperationException when no entry in OnLevelResources has a matching
        // name; names are compared exactly.
        var resource =
            (SceneSingleton<Belmera.Game.Level.Level>.Instance.OnLevelResources.First(x => x.Resource.name == resourceName)).Resource;
        return (int)SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource);
    }

    public static void SavePersistentResource(string resourceName, int value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .SavePersistentResourceCount(resourceName, value);
    }

    public static void SaveResource(Resource resource, int value)
    {
        // Persistent values are stored by resource name in the profile. Non-persistent values go
        // to Level.ModifyResourceCount with the same value, and that path needs a Level instance.
        if (resource.Persistent)
        {
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .SavePersistentResourceCount(resource.name, value);
        }
        else
        {
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resource, value);
        }
    }

    /// <summary>
    /// Example: A has 10 with aValue 3, and B has 5 with bValue 2; the check passes and both A and
    /// B are saved as 7. If A had only 2, the method returns false and nothing is written or
    /// dispatched.
    /// </summary>
    public static bool Convert(Resource resourceA, int aValue, Resource resourceB, int bValue)
    {
        int resourceACount = 0;
        int resourceBCount = 0;


        if (resourceA.Persistent)
        {
            resourceACount = GetPersistentResource(resourceA);
        }
        else
        {
            resourceACount = GetResourceInGame(resourceA);
        }

        if (resourceB.Persistent)
        {
            resourceBCount = GetPersistentResource(resourceB);
        }
        else
        {
            resourceBCount = GetResourceInGame(resourceB);
        }

        if (resourceACount < aValue)
        {
            return false;
        }

        resourceACount -= aValue;
        resourceBCount += bValue;

        SaveResource(resourceA, resourceACount);
        SaveResource(resourceB, resourceBCount);

        // A single ValueChange event with an empty ResourceValue follows every successful
        // conversion, after both writes.
        SceneSingleton<EventManager>.Instance.DispatchEvent(
            new ResourceValueEvent(ResourceValueEventType.ValueChange, new ResourceValue()));
        return true;
    }
}
