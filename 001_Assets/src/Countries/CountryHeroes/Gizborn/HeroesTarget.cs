/*
 * Hero target for the gizborn: when caught, its circle collider grows to radius 0.75 and any task
 * its worker is running is cancelled through the TaskManager. When the caught state changes, the
 * radius drops back to 0.1.
 */
using Belmera.Game.LevelObject;
using UnityEngine;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Utils.Singleton;
using Belmera.Game.TaskManagement;

namespace Level.Gizborn
{
	public class HeroesTarget : BaseGizbornTarget
	{
		private WorkerComponent _workerComponent;
		private CircleCollider2D _collider2D;
		
		protected override void Start()
		{
			base.Start();
			// Both components are read in Start, so SelectStateCatched and ChangeCatched rely on
			// Start having run.
			_collider2D = GetComponent<CircleCollider2D>();
			_workerComponent = GetComponent<WorkerComponent>();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void SelectStateCatched()
		{
			base.SelectStateCatched();
			_collider2D.radius = 0.75f;
			if (_workerComponent.CurrentTask != null) 
			{
				// Cancelling stops the caught hero from carrying on with its assigned work.
				SceneSingleton<TaskManager>.Instance.CancelTask(_workerComponent.CurrentTask);
			}
		}

		protected override void ChangeCatched()
		{
			base.ChangeCatched();
			_collider2D.radius = 0.1f;
		}
	}
}
