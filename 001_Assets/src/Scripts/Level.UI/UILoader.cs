/*
 * At start, creates the UI prefab as a sibling of this object and points its root Canvas at the
 * main camera.
 */
using UnityEngine;

namespace Level
{
    public class UILoader : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefabForUi;

        private GameObject _ui;
        void Start()
        {
            _ui = Instantiate(_prefabForUi);
            _ui.transform.SetParent(transform.parent);
            _ui.GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }
}
