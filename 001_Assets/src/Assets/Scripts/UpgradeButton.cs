/*
 * After one second of real time, disables the linked tooltip component if this object's Button is
 * interactable; otherwise the tooltip stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    [SerializeField] private MonoBehaviour tooltipComponent;

    private IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(1.0f);
        if (GetComponent<Button>().interactable)
        {
            tooltipComponent.enabled = false;
        }

    }
}
