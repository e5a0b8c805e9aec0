/*
 * Loads the Meta scene by name and replaces the current one; the scene must be included in the
 * build.
 */
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetaLoader : MonoBehaviour
{
    public void LoadMeta()
    {
        SceneManager.LoadScene("Meta");
    }
}
