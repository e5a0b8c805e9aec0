using System;
using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>A scene reference set in the inspector, used as the scene's name.</summary>
    [Serializable]
    public class SceneField
    {
        [SerializeField]
        private string _sceneName = "";

        public static implicit operator string(SceneField sceneField) => sceneField?._sceneName ?? string.Empty;
    }
}
