/*
 * Application-wide window manager. Init holds an exclusive lock file in the profiles folder,
 * quitting if it cannot be opened, then initialises the profile and runs the screen check, which
 * afterwards switches to the first loader scene. The check applies fullscreen or windowed mode
 * from the active profile, with the aspect ratio clamped between 4:3 and 16:9, and stores it in
 * the static ratio fields. Native calls find the window by its title, which is kept in windowName.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;


public class ScreensizeManager : ApplicationSingleton<ScreensizeManager>
{
    [SerializeField] 
    private SceneField sceneLoaderOne;
    public static float FactAspectRatio = 4f / 3f;
    public static float TargetAspectRatio = 4f / 3f;
    static int windowWidth;
    static int windowHeight;
    static string windowName;

    [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
    private static extern bool SetWindowPos(
        IntPtr hwnd,
        int hWndInsertAfter,
        int x,
        int Y,
        int cx,
        int cy,
        int wFlags);

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowText(IntPtr hwnd, string lpString);

    private static Stream _stream;
    

    public void CheckScreenSize() => StartCoroutine(DoCheckScreenSize());
    public static void SetPosition(int x, int y, int resX = 0, int resY = 0)
    {
        IntPtr window = FindWindow(null, windowName);
        // A zero width or height passes flag 1, SWP_NOSIZE, so the window is only moved.
        SetWindowPos(window, 0, x, y, resX, resY, resX * resY != 0 ? 0 : 1);
    }

    public static void SetWindowTitle(string title)
    {
        SetWindowText(FindWindow(null, windowName), title);
        // windowName must follow the new title, since later FindWindow lookups search by this
        // name.
        windowName = title;
    }

    IEnumerator DoCheckScreenSize(bool next = false)
    {
        WaitForSecondsRealtime waitForSecondsRealtime = new WaitForSecondsRealtime(0.1f);
        if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen)
        {
            Screen.fullScreen = true;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            FactAspectRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f);
            // Example: a 2560x1080 display has a ratio of 2.37, clamped to 1.78, giving 1920x1080;
            // FactAspectRatio keeps the unclamped 2.37.
            Screen.SetResolution((int)(Screen.currentResolution.height * TargetAspectRatio),
                Screen.currentResolution.height, 
                FullScreenMode.FullScreenWindow);
        }
        else
        {
            Screen.fullScreen = false;
            Screen.fullScreenMode = FullScreenMode.Windowed;
            // Example: a 1920x1080 display gives an 880-high window that is 1564 wide at 16:9,
            // later centred at 178,100.
            windowHeight = Screen.currentResolution.height - 200;
            FactAspectRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f);
            FactAspectRatio = TargetAspectRatio;
            windowWidth = (int)(windowHeight * TargetAspectRatio);
            Screen.SetResolution(windowWidth, windowHeight, FullScreenMode.Windowed);
        }

        // Centring runs 0.1 s of real time after the resolution request, with zero size, so only
        // the position changes.
        yield return waitForSecondsRealtime;
        if (!SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen)
        {
            SetPosition((Screen.currentResolution.width - windowWidth)/2, (Screen.currentResolution.height-windowHeight)/2);
        }    
        if (next)
            SceneSingleton<SceneSwitcher>.Instance.SwitchScene(sceneLoaderOne);
    }
    
    protected override void Init()
    {
        string path = Path.Combine(ProfileManager.ProfilesPath, "unique.tmp");
        try
        {
            // FileShare.None makes a second running instance fail here and quit; OnDestroy closes
            // the stream and frees the file.
            _stream = File.Open(path, FileMode.OpenOrCreate,  FileAccess.ReadWrite, FileShare.None);
            if (!_stream.CanWrite)
            {
                Application.Quit();
            }
        }
        catch (Exception)
        {
            Application.Quit();
        }
        CountryHeroesPlayerProfile.Initialize();
        windowName =Application.productName;
        
        StartCoroutine(DoCheckScreenSize(true));
        SetWindowTitle(SceneSingleton<LocalizationManager>.Instance.GetString("application_name"));
    }

    protected override void OnDestroy()
    {
        _stream?.Close();
    }
}
