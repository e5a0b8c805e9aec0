/*
 * A 2D trigger area: a hero carrying HeroInvisibility that enters receives the zone's forbidden
 * directions through SetInvisible, and SetVisible is called when it leaves.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Level
{
    public class InvisibleZone : MonoBehaviour
    {
        [SerializeField]
        private List<Vector2> forbiddenDirections;

        void Start()
        {
        
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // GetComponent looks only on the collider's own object, so HeroInvisibility must sit
            // next to the collider, not on a parent.
            HeroInvisibility heroInvis = collision.gameObject.GetComponent<HeroInvisibility>();
            if (heroInvis)
            {
                heroInvis.SetInvisible(forbiddenDirections);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            HeroInvisibility heroInvis = collision.gameObject.GetComponent<HeroInvisibility>();
            if (heroInvis)
            {
                heroInvis.SetVisible();
            }
        }
    }
}
