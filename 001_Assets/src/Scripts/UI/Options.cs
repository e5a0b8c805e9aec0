/*
 * Options window that edits the active profile live. Show snapshots the sound, music, fullscreen,
 * tutorial and cursor settings and loads them into the controls. Each handler writes one setting,
 * sets the active profile again by its own PlayerName and applies the change; Discard restores the
 * snapshot and closes. The cursor toggle is inverted, so on means SystemCursor is false, and the
 * tutorial flag lives in the profile as the persistent resource named tutorial.
 */
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class Options : Window
{
    [SerializeField]
    private Slider _soundSlider;
    [SerializeField]
    private Slider _musicSlider;
    [SerializeField]
    private Toggle _fullscreenToggle;
    [SerializeField]
    private Toggle _tutorialToggle;
    [SerializeField]
    private Toggle _cursorToggle;
    /// <summary>
    /// Values captured by Show, which Discard restores.
    /// </summary>
    private bool _initialFullscreen;
    private bool _initialTutorial;
    private bool _initialCursor;
    private float _initialSound;
    private float _initialMusic;

    public override void Show()
    {
        base.Show();
        CountryHeroesPlayerProfile activeProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        _initialMusic = activeProfile.MusicVolume;
        _initialSound = activeProfile.SoundVolume;
        _initialFullscreen = activeProfile.Fullscreen;
        _initialCursor = activeProfile.SystemCursor;
        // The tutorial flag is stored as a float, so any value above float.Epsilon counts as on.
        _initialTutorial = activeProfile.GetPersistentResourceCount("tutorial") > float.Epsilon;
        _soundSlider.value = _initialSound;
        _musicSlider.value = _initialMusic;
        _fullscreenToggle.isOn = _initialFullscreen;
        _tutorialToggle.isOn = _initialTutorial;
        // Toggle on means SystemCursor is false; OnCursorChange negates the toggle back when
        // saving.
        _cursorToggle.isOn = !_initialCursor;
    }

    public void OnSoundChange(float value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SoundVolume = value;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(value);
    }

    public void OnMusicChange(float value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().MusicVolume = value;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(value);
    }

    public void OnFullscreenChange()
    {
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        // The stored value is read before it is overwritten, so the screen is rebuilt only when
        // the toggle differs from the saved setting.
        bool fullscreenChanged = !(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen == _fullscreenToggle.isOn);
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen = _fullscreenToggle.isOn;
        if (!fullscreenChanged)
        {
            return;
        }
        // CheckScreenSize starts the resize coroutine with next false, so no scene switch follows.
        SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
    }

    public void OnTutorialChange()
    {
        // Stored as 1 or 0 to match the epsilon check in Show.
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("tutorial", _tutorialToggle.isOn ? 1f : 0f);
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
    }

    public void OnCursorChange()
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor = !_cursorToggle.isOn;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();
    }
    public void Discard()
    {
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        profile.SoundVolume = _initialSound;
        profile.MusicVolume = _initialMusic;
        profile.SystemCursor = _initialCursor;
        profile.SavePersistentResourceCount("tutorial", _initialTutorial ? 1 : 0);
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(_initialSound);
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(_initialMusic);
        SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();
        // Compared before the write below, so the screen is re-applied only when fullscreen was
        // changed while the window was open.
        if (_initialFullscreen != SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen)
        {
            profile.Fullscreen = _initialFullscreen;
            SceneSingleton<ScreensizeManager>.Instance.CheckScreenSize();
        }
        // The sliders and toggles are not reset here; the next Show loads them from the restored
        // profile.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        Close();
    }

}
