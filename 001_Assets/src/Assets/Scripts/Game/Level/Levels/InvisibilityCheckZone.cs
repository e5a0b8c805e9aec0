/*
 * Tells whether a target lies within radiusZoneEntry of any descendant entry point; with no
 * descendants every target passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InvisibilityCheckZone : MonoBehaviour
{
    [SerializeField]
    private float radiusZoneEntry;
    [SerializeField]
    private Color colorDisk;

    private List<Transform> _listPointEntry = new List<Transform>();
    private void Start()
    {
        // The first element is this object's own transform, which is removed below so only
        // descendants count as entry points.
        _listPointEntry = this.GetComponentsInChildren<Transform>().ToList();
        if (_listPointEntry.Count < 2)
        {
            _listPointEntry.Clear();
            
            return;
        }
        
        _listPointEntry.RemoveAt(0);
    }

    public bool CheckZone(Transform target)
    {
        if (_listPointEntry.Count == 0) return true;
        
        for (int i = 0; i < _listPointEntry.Count; i++)
        {
            // Inclusive: with radius 2, a target exactly 2 away passes.
            if (Vector3.Distance(_listPointEntry[i].position, target.position) <= radiusZoneEntry) return true;
        }

        return false;
    }
}
