/*
 * Calls SetActive(true) on its own GameObject from Awake.
 */
using UnityEngine;

public class CollectorObject : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(true);
    }
}
