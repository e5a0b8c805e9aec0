/*
 * Drives an Animator's VelocityX and VelocityY floats from a direction, applying the inspector
 * value at Start and offering public left, right and down presets.
 */
using UnityEngine;

public class SequenceSelector : MonoBehaviour
{
    [SerializeField]
    private Vector2 direction;
    private void Start()
    {
        SetDirection(direction);
    }

    public void SetDirection(Vector2 direction)
    {
        GetComponent<Animator>().SetFloat("VelocityX", direction.x);
        GetComponent<Animator>().SetFloat("VelocityY", direction.y);
    }

    public void LookLeft()
    {
        SetDirection(Vector2.left);
    }

    public void LookRight()
    {
        SetDirection(Vector2.right);
    }

    public void LookDown()
    {
        SetDirection(Vector2.down);
    }
}
