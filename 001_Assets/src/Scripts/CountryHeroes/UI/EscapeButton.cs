/*
 * Clicks the Button on this object when Escape is released, but only while Window.CurrentWindow is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscapeButton : MonoBehaviour
{
    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && Window.CurrentWindow == null)
        {
            _button.onClick.Invoke();
        }
    }
}
