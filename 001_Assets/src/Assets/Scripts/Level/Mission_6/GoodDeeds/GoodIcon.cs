using UnityEngine;

public class GoodIcon : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Removes its own GameObject one second after it starts.
        Destroy(gameObject, 1f);
    }
}
