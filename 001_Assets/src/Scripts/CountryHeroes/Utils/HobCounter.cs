/*
 * Writes the profile's persistent count for one resource, followed by postfix, into the
 * TextMeshPro text on this object. The value is read only once, in Start.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class HobCounter : MonoBehaviour
{
	[SerializeField] private Resource resource;
	[SerializeField] private string postfix;

	private TextMeshProUGUI text;

	private void Start()
	{
		text = GetComponent<TextMeshProUGUI>();
		UpdateResources();
	}

	private void UpdateResources()
	{
		int count = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
				.GetPersistentResourcesCount(resource.name);

		text.SetText(count + postfix);
	}
}
