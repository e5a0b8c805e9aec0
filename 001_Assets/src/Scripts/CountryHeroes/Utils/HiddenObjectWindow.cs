/*
 * A sliding notice for found hidden objects, subscribed to HiddenObject.HiddenObjectFoundHandler
 * in Start. Each find sets the icon and a count out of 3. The panel then slides right until its
 * anchored x reaches -1, holds for delay seconds of real time and slides back to -200.
 */
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectWindow : MonoBehaviour
{
	[Header("Ключ локализации")]
	[SerializeField] private string msgKey;

	[SerializeField] private Image icon;
	[SerializeField] private TMPro.TextMeshProUGUI msgText;
	[SerializeField] private TMPro.TextMeshProUGUI countText;
	private RectTransform rectTransform;
	[SerializeField, Range(0.1f, 3)] private float delay = 1f;
	[SerializeField] private float speed;

	private void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		HiddenObject.HiddenObjectFoundHandler += OnObjectFound;

		if (!string.IsNullOrEmpty(msgKey))
		{
			msgText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(msgKey));
		}
	}

	private void OnObjectFound(Resource resource)
	{
		icon.sprite = resource.Sprite[0];
		int count = 
			SceneSingleton<ProfileManager>.Instance.GetActiveProfile<Profile.CountryHeroesPlayerProfile>().GetPersistentResourcesCount((resource.name + (Belmera.Utils.Singleton.SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as Level.CountryHeroesLevelConfig).NumForHobs));

		countText.SetText(count + "/3");
		// Stopping all coroutines cancels any Show or Hide in progress, so a new find restarts the
		// slide from the current position.
		StopAllCoroutines();
		StartCoroutine(Show());
	}

	private void OnDestroy()
	{
		HiddenObject.HiddenObjectFoundHandler -= OnObjectFound;
	}

	private IEnumerator Show()
	{
		while (rectTransform.anchoredPosition.x < -1)
		{
			// speed is in anchored units per second and must be positive for either loop to end.
			rectTransform.anchoredPosition += Vector2.right * speed * Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSecondsRealtime(delay);

		StartCoroutine(Hide());
	}

	private IEnumerator Hide()
	{
		while (rectTransform.anchoredPosition.x > -200)
		{
			rectTransform.anchoredPosition -= Vector2.right * speed * Time.deltaTime;
			yield return null;
		}
	}
}
