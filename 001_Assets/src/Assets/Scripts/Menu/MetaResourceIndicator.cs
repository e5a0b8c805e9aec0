/*
 * Shows how many of the listed resources the active profile holds at least one unit of; for
 * example, owning 2 of 5 listed gives 2. The count is refreshed on enable or whenever
 * UpdateResource is called.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class MetaResourceIndicator : MonoBehaviour
{
    [SerializeField] 
    private List<Resource> resources;

    private Text text;

    private void OnEnable()
    {
       text = GetComponent<Text>();
       
       UpdateResource();
    }

    public void UpdateResource()
    {
        var card = 0;
        var profile = SceneSingleton<ProfileManager>
            .Instance
            .GetActiveProfile<CountryHeroesPlayerProfile>();
        
        foreach (var resource in resources)
        {
            // The int cast truncates first, so a count below 1 is never counted.
            if ((int)profile.GetPersistentResourceCount(resource.name )> 0)
                card++;
        }
        
        text.text = card.ToString();
    }
    
    private void OnDisable()
    {
    }
}
