/*
 * Gives every listed SpriteRenderer its own material from the TreeShader shader graph and writes
 * four colour-and-opacity pairs into it (multiply, overlay, screen, overwrite). ExecuteInEditMode
 * makes Awake run in the editor as well, so the look applies without entering play mode.
 */
using UnityEngine;

namespace Level
{
    [ExecuteInEditMode]
    public class TreeShader : MonoBehaviour
    {
        /// <summary>
        /// Property IDs are looked up once per class and reused, which avoids hashing the names on
        /// every Set call.
        /// </summary>
        static int _multiplyColorProperty = Shader.PropertyToID("_multiplyColor");
        static int _multiplyOpacityProperty = Shader.PropertyToID("_multiplyOpacity");

        static int _overlayColorProperty = Shader.PropertyToID("_overlayColor");
        static int _overlayOpacityProperty = Shader.PropertyToID("_overlayOpacity");

        static int _screenColorProperty = Shader.PropertyToID("_screenColor");
        static int _screenOpacityProperty = Shader.PropertyToID("_screenOpacity");

        static int _overwriteColorProperty = Shader.PropertyToID("_overwriteColor");
        static int _overwriteOpacityProperty = Shader.PropertyToID("_overwriteOpacity");

        /// <summary>
        /// Multiply defaults to white; the other colours default to transparent black and every
        /// opacity starts at 0.
        /// </summary>
        [SerializeField]
        private Color _multiplyColor = Color.white;
        [SerializeField, Range(0f, 1f)]
        private float _multiplyOpacity;

        [SerializeField]
        private Color _overlayColor;
        [SerializeField, Range(0f, 1f)]
        private float _overlayOpacity;

        [SerializeField]
        private Color _screenColor;
        [SerializeField, Range(0f, 1f)]
        private float _screenOpacity;

        [SerializeField]
        private Color _overwriteColor;
        [SerializeField, Range(0f, 1f)]
        private float _overwriteOpacity;

        [SerializeField]
        private SpriteRenderer[] arraySpriteRenderer;
        
        void Awake()
        {
            SetPropertiesForMaterial();
        }

        /// <summary>
        /// Public, so it can be called again after the fields change; each call builds and assigns
        /// new materials.
        /// </summary>
        public void SetPropertiesForMaterial()
        {
            // An unassigned array stops here with a log; an empty array just skips the loop.
            if (arraySpriteRenderer == null)
            {
                Debug.Log("Not SpriteRenderer " + gameObject.name);
                return;
            }

            for (int i = 0; i < arraySpriteRenderer.Length; i++)
            {
                // A separate material per renderer keeps the parameters from being shared.
                // Shader.Find locates the shader by name, so it must be included in builds for
                // this to work at runtime.
                Material material = new Material(Shader.Find("Shader Graphs/TreeShader"));
                arraySpriteRenderer[i].material = material;

                material.SetColor(_multiplyColorProperty, _multiplyColor);
                material.SetColor(_overlayColorProperty, _overlayColor);
                material.SetColor(_screenColorProperty, _screenColor);
                material.SetColor(_overwriteColorProperty, _overwriteColor);

                material.SetFloat(_multiplyOpacityProperty, _multiplyOpacity);
                material.SetFloat(_overlayOpacityProperty, _overlayOpacity);
                material.SetFloat(_screenOpacityProperty, _screenOpacity);
                material.SetFloat(_overwriteOpacityProperty, _overwriteOpacity);
            }
        }
    }
}
