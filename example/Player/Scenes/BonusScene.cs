/*
 * Builds the bonus level's scene in code. A Level root holds the level config, a task manager
 * whose worker resource is Heroes, and a four-point nav graph; a World root holds the heroes'
 * start, their base and two chests; a UI root holds hero bonuses, selection, tooltips, the
 * tutorial and windows. An opened chest goes to Looted and produces gold once. The camera comes
 * last and is passed with the three roots to Activate.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using Level.Bonuses;
using UnityEngine;
using static RobinHood.Player.Scenes.LevelScene;
using static RobinHood.Player.Scenes.SceneBuilder;
using Task = Belmera.Game.TaskManagement.Task;

namespace RobinHood.Player.Scenes
{
    /// <summary>Bonus level 1, a looting level: the heroes open the sheriff's two chests, each pays its gold into the level; the gold found is the player's once the level is won.</summary>
    public static class BonusScene
    {
        public static void Build()
        {
            Resource heroes = LevelConfigs.Resource("Heroes");
            GameObject prefabs = Root("Prefabs");

            GameObject level = Root("Level");
            Set(level.AddComponent<CountryHeroesLevel>(), "_levelConfig", LevelConfigs.Bonus1);
            Set(level.AddComponent<TaskManager>(), "_workerResource", heroes);
            var navGraph = level.AddComponent<NavGraph>();
            // Four points on y = -2 chained by three edges 0-1, 1-2, 2-3, so x runs -8 → -5 → 0 →
            // 5: start, base, then one point below each chest.
            Set(navGraph, "_points", new List<Vector2> { new Vector2(-8, -2), new Vector2(-5, -2), new Vector2(0, -2), new Vector2(5, -2) });
            Set(navGraph, "_edges", new List<NavGraphEdge> { new NavGraphEdge(0, 1), new NavGraphEdge(1, 2), new NavGraphEdge(2, 3) });

            GameObject world = Root("World");
            Point("HeroesStart", world, new Vector2(-8, -2)).tag = "HeroesStart";
            Point("Base", world, new Vector2(-5, -2)).tag = "HeroesFlag";
            // Costs one Heroes, the same resource the task manager got as its worker resource.
            Task open = LevelScene.Task("Open", "task_open", (heroes, 1f));
            foreach ((string name, float x) in new[] { ("Chest1", 0f), ("Chest2", 5f) })
            {
                // Closed offers Open and leads to Looted, which offers nothing, so each chest is
                // opened once.
                LevelObject chest = Thing(name, world, new Vector2(x, -1), "Loot", new Vector2(0f, -1f), "Closed", State("Closed", open, "Looted"), State("Looted"));
                // Working Closed takes time 1 and gives no resource.
                Work(chest, ("Closed", 1f, null));
                // Looted produces 50 gold once after 0.5, so both chests give 100 gold in all.
                Set(chest.gameObject.AddComponent<ResourceValueProducerComponent>(), "_states", new List<ResourceValueProducerComponentState>
                {
                    Make<ResourceValueProducerComponentState>(("_stateName", "Looted"), ("_stateType", BaseProducerComponentStateType.OneTimeProducing), ("_time", 0.5f),
                        ("_resourceValues", new List<ResourceValue> { new ResourceValue { Resource = LevelConfigs.Resource("Gold"), Count = 50f } }))
                });
            }

            GameObject[] heroPrefabs = Array.ConvertAll(HeroNames, name => Hero(name, prefabs));
            Bonus work = Bonus<Bonus>("JohnWorkBonus", 10f, null);
            GameObject ui = Root("UI");
            var bonuses = Child("Abilities", ui).AddComponent<BonusesContainer>();
            Set(bonuses, "_bonusButtonPrefab", BonusButtonPrefab(prefabs));
            // Every hero is paired with the same work bonus.
            Set(bonuses, "_heroBonuses", Array.ConvertAll(heroPrefabs, hero => HeroBonus(hero, work, 30f)));
            // Empty, so no bonus is tied to resources.
            Set(bonuses.gameObject.AddComponent<BonusActivator>(), "_bonusByResources", new BonusActivator.BonusByResource[0]);
            HeroesSelection(ui, heroPrefabs, bonuses);
            TooltipAndContextMenu(ui);
            Tutorial(ui);
            Windows(ui);

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // Created inactive, so Unity defers its components' Awake until the object is
            // activated.
            camera.SetActive(false);
            camera.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            Activate(camera, level, world, ui);
        }
    }
}
