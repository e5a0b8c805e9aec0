/*
 * Target subtype with no added behaviour; GizbornCatapulta collects only objects of this type.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Level.Gizborn
{
    public class BuildingTarget : BaseGizbornTarget
    {
    }
}
