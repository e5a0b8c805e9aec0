/*
 * Plays a click sound through AudioManager. When a Button is present the sound comes from the
 * Button's onClick; otherwise it comes from pointer click handling.
 */
using Belmera.Common.Audio;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour, IPointerClickHandler
{
  [SerializeField] private AudioData _audioData;
  private Button btn;

  private void Start()
  {
    btn = GetComponent<Button>();
    if (btn)
    {
      btn.onClick.AddListener(OnClick);
    }
  }
  

  public void OnPointerClick(PointerEventData eventData)
  {
    // With a Button, the onClick listener already plays the sound, so returning here avoids
    // playing it twice.
    if (btn)
    {
      return;
    }

    SceneSingleton<AudioManager>.Instance.PlaySound(null, _audioData);

  }


  public void OnClick()
  {
    SceneSingleton<AudioManager>.Instance.PlaySound(null, _audioData);
  }

  private void OnDestroy()
  {
    // Removes the listener that Start added.
    if (btn)
    {
      btn.onClick.RemoveListener(OnClick);
    }
  }
}
