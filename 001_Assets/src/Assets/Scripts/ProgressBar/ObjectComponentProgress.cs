/*
 * Wraps one Image whose fillAmount shows a producer's progress; ProgressDrawer resets and fills
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectComponentProgress : MonoBehaviour
{
    [SerializeField] private Image imageFilling;
    public Image ImageFilling => imageFilling;

    public void Filling(float fillingNormalize)
    {
        imageFilling.fillAmount = fillingNormalize;
    }
}
