/*
 * Shows the persistent count of one resource from the active profile in a Text on this object. It
 * refreshes on each enable and whenever UpdateResource is called.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;


public class BonusUpgradeResourceIndicator : MonoBehaviour
{
    [SerializeField] private Resource resource;
    private Text text;


    private void OnEnable()
    {
        // text must be assigned before UpdateResource runs, because UpdateResource writes to it.
        this.text = GetComponent<Text>();
        UpdateResource();
    }


    public void UpdateResource()
    {
        int countRes = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(this.resource.name);

        this.text.text = countRes.ToString();

    }


    
   
}
