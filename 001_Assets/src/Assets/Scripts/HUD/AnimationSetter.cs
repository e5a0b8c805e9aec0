/*
 * Sets an Animator integer parameter, named by key, to id in Awake.
 */
using UnityEngine;

public class AnimationSetter : MonoBehaviour
{
    [Range(1, 3)]
    public int id;

    public string key = "Animation";

    void Awake()
    {
        this.GetComponent<Animator>().SetInteger(key, id);
    }
}
