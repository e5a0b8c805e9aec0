/*
 * Sets the resource's second sprite on this Image. The icon is shown only while the profile count
 * stored under the resource name plus lvlNum is below targetCount.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectIcon : MonoBehaviour
{
	public void CheckHobsCount(Resource resource, int targetCount, string lvlNum)
	{
		GetComponent<Image>().sprite = resource.Sprite[1];

		bool isShow = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
			.GetPersistentResourcesCount(resource.name + lvlNum) < targetCount;

		gameObject.SetActive(isShow);
	}
}
