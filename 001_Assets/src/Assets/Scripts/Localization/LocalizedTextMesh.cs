/*
 * Fills the attached TextMeshProUGUI with the string for a localization key on enable, or on
 * demand through UpdateTextInEditor. Play mode uses the scene LocalizationManager and the editor
 * uses its static lookup. An empty key or an empty result clears the text.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedTextMesh : MonoBehaviour
{
    [SerializeField]
    [LocalizationKey]
    private string _localizationKey;

    private void UpdateText()
    {
        var text = gameObject.GetComponent<TextMeshProUGUI>();

        if (string.IsNullOrEmpty(_localizationKey))
        {
            text.text = "";
            
            return;
        }
            
        var stringText = Application.isPlaying
            ? SceneSingleton<LocalizationManager>.Instance.GetString(_localizationKey)
            : LocalizationManager.GetStringInEditor(_localizationKey);

        if (stringText != "")
        {
            text.text = stringText;

            // Turns escaped \n sequences in the stored string into real line breaks.
            if (text.text != null)
                text.text = text.text.Replace("\\n", "\n");
        }
        else
            text.text = "";
    }

    void OnEnable()
    {
        UpdateText();
    }

    public void UpdateTextInEditor()
    {
        UpdateText();
    }
}
