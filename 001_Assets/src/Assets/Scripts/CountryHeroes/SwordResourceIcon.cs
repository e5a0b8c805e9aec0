/*
 * Shows this object only while the market holds at least one unit of the configured resource, and
 * rechecks on each value-changed event for that same resource.
 */
using Belmera.Common.Events;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class SwordResourceIcon : MonoBehaviour
{
    [SerializeField] private Resource resouce;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceChanged);
        // Called with no event so that visibility is set once before any change arrives.
        OnResourceChanged();
    }

    private void OnResourceChanged(ResourceValueEvent resourceValueEvent = null)
    {
        if (resourceValueEvent != null)
        {
            if (resourceValueEvent.EventSubtype != ResourceValueEventType.ValueChanged) return;
            if(resourceValueEvent.Target.Resource != resouce) return;
        }
        
        var haveResource = ResourceMarket.HaveResource(resouce, 1);
        gameObject.SetActive(haveResource);
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceChanged);
    }
}
