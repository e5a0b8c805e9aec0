/*
 * Listens for bonus events while enabled and branches on each phase of a bonus (Begin, Start,
 * Progress and Finish); any other subtype goes to the default case. The serialized prefabs,
 * position and scale factor are inspector settings, and scaleFactor defaults to 1.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

using Belmera.Game.Bonuses;
using UnityEngine;


public class GeneratorsBonusParticles : MonoBehaviour
{

    [SerializeField] private GameObject enableParticlesPrefab;
    [SerializeField] private GameObject disableParticlesPrefab;
    [SerializeField] private Vector3 position;
    [SerializeField] private float scaleFactor = 1;

    private GameObject enableParticles;
    private GameObject disableParticles;


	private void OnEnable()
	{
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<Belmera.Game.Bonuses.BonusEvent>(OnBonusEvent);
    }

    private void OnDisable()
    {
        // The null-conditional call copes with the EventManager singleton already being gone when
        // this is disabled.
        Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<Belmera.Game.Bonuses.BonusEvent>(OnBonusEvent);
    }

    private void OnBonusEvent(BonusEvent bonusEvent)
    {
       
        switch (bonusEvent.EventSubtype)
		{

			case BonusEventType.Begin:
				break;
			case BonusEventType.Start:

				break;
			case BonusEventType.Progress:
				break;
			case BonusEventType.Finish:
				break;
			default:
				break;
		}


	}

	
}
