using System.Collections.Generic;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.Resources;
using Belmera.Utils.Tags;
using Level;
using Level.Dialogs;
using Level.Gizborn;
using Level.Tutorial;
using UnityEngine;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The level assets (configs, resources, triggers) the level scenes and the map share, made once per world.</summary>
    public static class LevelConfigs
    {
        private static GameObject _world;
        private static CountryHeroesLevelConfig _level1;
        private static readonly Dictionary<string, Resource> _resources = new Dictionary<string, Resource>();

        /// <summary>The config of level_1: the bridge to mend with wood from the tree.</summary>
        public static CountryHeroesLevelConfig Level1
        {
            get
            {
                Fresh();
                return _level1 != null ? _level1 : _level1 = BuildLevel1();
            }
        }

        private static CountryHeroesLevelConfig _level2;
        private static GameObject _level2World;

        /// <summary>The config of level_2: the siege and the sentinels; it ends when the chest beyond the bridge is opened.</summary>
        public static CountryHeroesLevelConfig Level2
        {
            get
            {
                Fresh();
                if (_level2 == null || _level2World != _world)
                {
                    _level2World = _world;
                    _level2 = ScriptableObject.CreateInstance<CountryHeroesLevelConfig>();
                    _level2.name = "level_2";
                    Set(_level2, "_resources", new List<ResourceValue> { new ResourceValue { Resource = Resource("Heroes"), Count = 0f }, new ResourceValue { Resource = Resource("Food"), Count = 3f }, new ResourceValue { Resource = Resource("Sword"), Count = 0f }, new ResourceValue { Resource = Resource("Gold"), Count = 0f } });
                    Set(_level2, "_heroTimeOfArrival", new[] { 0f, 0.5f });
                    Set(_level2, "_restrictedHeroes", new GameObject[0]);
                    Set(_level2, "_levelPrefixKey", "UI_level");
                    Set(_level2, "_levelNum", "2");
                    Set(_level2, "_threeStarsTime", 90f);
                    Set(_level2, "_twoStarsTime", 120f);
                    Set(_level2, "_oneStarTime", 180f);
                    Set(_level2, "_bestScore", 4200);
                    Set(_level2, "_numForHobs", 2);
                    _level2.Chapter = 1;
                    _level2.SettingType = SettingTypes.sherwood;
                    Set(_level2, "_winConditions", new List<LevelGoal>());
                    Set(_level2, "_dialogs", new List<Dialog>());
                    // as the siege tower rolls up, the tutorial points at the gates it will break
                    var siegeRolls = ScriptableObject.CreateInstance<GizbornMechanismTrigger>();
                    siegeRolls.name = "SiegeTowerRolls";
                    Set(siegeRolls, "_eventType", GizbornMechanismEventType.Processing);
                    var siegeHint = new Tutorial();
                    Set(siegeHint, "_trigger", siegeRolls);
                    Set(siegeHint, "_text", "level_2_siege");
                    Set(siegeHint, "_tagCollection", Tags("Gate"));
                    Set(_level2, "_tutorials", new List<Tutorial> { siegeHint });
                    Set(_level2, "_levelEndTrigger", StateTrigger("Level2End", "Chest", 1, "Opened"));
                    _level2.LevelType = LevelTypes.level;
                    _level2.HobResource = Resource("HOB");
                }
                return _level2;
            }
        }

        private static CountryHeroesLevelConfig _bonus1;

        /// <summary>The config of bonus_1, a looting level: the heroes open the sheriff's two chests for their gold; it ends when both have paid.</summary>
        public static CountryHeroesLevelConfig Bonus1
        {
            get
            {
                Fresh();
                return _bonus1 != null ? _bonus1 : _bonus1 = BuildBonus1();
            }
        }

        /// <summary>A resource by its name (Heroes, Wood, Food, Gold, HOB, Robin_upgrade...), the same object wherever it is used.</summary>
        public static Resource Resource(string name)
        {
            Fresh();
            if (!_resources.TryGetValue(name, out Resource resource))
            {
                // the heroes are the workers the tasks cost
                resource = name == "Heroes" ? ScriptableObject.CreateInstance<WorkerResource>() : ScriptableObject.CreateInstance<Resource>();
                resource.name = name;
                Set(resource, "_sprite", new[] { Sprite(name), Sprite(name + "_empty") });
                // the profile keeps the heroes' upgrades (bought on Meta) and the gold
                Set(resource, "_persistent", name.EndsWith("_upgrade") || name.StartsWith("Persistent_"));
                _resources[name] = resource;
            }
            return resource;
        }

        /// <summary>Tags of an object, as set in its inspector.</summary>
        public static TagCollection Tags(params string[] tags)
        {
            var collection = new TagCollection();
            Set(collection, "_tags", new List<string>(tags));
            return collection;
        }

        /// <summary>A trigger counting state changes of the tagged objects into one of the states, fulfilled at <paramref name="count"/>.</summary>
        public static LevelObjectStateTrigger StateTrigger(string name, string tag, int count, params string[] states)
        {
            var trigger = ScriptableObject.CreateInstance<LevelObjectStateTrigger>();
            trigger.name = name;
            Set(trigger, "_neededCount", count);
            Set(trigger, "_eventType", LevelObjectEventType.StateChanged);
            Set(trigger, "_levelObjectTags", Tags(tag));
            var list = new LevelObjectStatesList();
            Set(list, "_states", new List<string>(states));
            Set(trigger, "_states", list);
            return trigger;
        }

        /// <summary>Reset makes a new world: the assets of the old one (listeners, counts) are not carried over.</summary>
        private static void Fresh()
        {
            if (_world != null)
            {
                return;
            }
            _world = new GameObject("LevelConfigs");
            Object.DontDestroyOnLoad(_world);
            _level1 = _bonus1 = null;
            _resources.Clear();
        }

        private static CountryHeroesLevelConfig BuildBonus1()
        {
            var config = ScriptableObject.CreateInstance<CountryHeroesLevelConfig>();
            config.name = "bonus_1";
            Set(config, "_resources", new List<ResourceValue> { new ResourceValue { Resource = Resource("Heroes"), Count = 0f }, new ResourceValue { Resource = Resource("Gold"), Count = 0f } });
            Set(config, "_heroTimeOfArrival", new[] { 0f, 0.5f });
            Set(config, "_restrictedHeroes", new GameObject[0]);
            Set(config, "_levelPrefixKey", "UI_level");
            Set(config, "_levelNum", "1");
            Set(config, "_threeStarsTime", 60f);
            Set(config, "_twoStarsTime", 90f);
            Set(config, "_oneStarTime", 120f);
            Set(config, "_bestScore", 2500);
            Set(config, "_numForHobs", 1);
            Set(config, "_isBonus", true);
            config.GoldOnLevel = 100;
            config.Chapter = 1;
            config.LevelType = LevelTypes.looting;
            config.SettingType = SettingTypes.sherwood;
            Set(config, "_winConditions", new List<LevelGoal>());
            Set(config, "_dialogs", new List<Dialog>());
            Set(config, "_tutorials", new List<Tutorial>());
            var looted = ScriptableObject.CreateInstance<ResourceValueProducerComponentTrigger>();
            looted.name = "Bonus1End";
            Set(looted, "_neededCount", 2);
            Set(looted, "_eventType", ResourceValueProducerComponentEventType.Produced);
            Set(looted, "_levelObjectTags", Tags("Loot"));
            Set(config, "_levelEndTrigger", looted);
            return config;
        }

        private static CountryHeroesLevelConfig BuildLevel1()
        {
            var config = ScriptableObject.CreateInstance<CountryHeroesLevelConfig>();
            config.name = "level_1";
            Set(config, "_resources", new List<ResourceValue>
            {
                new ResourceValue { Resource = Resource("Heroes"), Count = 0f },
                new ResourceValue { Resource = Resource("Wood"), Count = 0f },
                new ResourceValue { Resource = Resource("Food"), Count = 0f },
                new ResourceValue { Resource = Resource("Gold"), Count = 0f }
            });
            Set(config, "_heroTimeOfArrival", new[] { 0f, 3f });
            Set(config, "_restrictedHeroes", new GameObject[0]);
            Set(config, "_levelPrefixKey", "UI_level");
            Set(config, "_levelNum", "1");
            Set(config, "_threeStarsTime", 60f);
            Set(config, "_twoStarsTime", 90f);
            Set(config, "_oneStarTime", 120f);
            Set(config, "_bestScore", 3000);
            Set(config, "maxValueGoodDeeds", 10f);
            Set(config, "_numForHobs", 1);
            config.Chapter = 1;
            config.LevelType = LevelTypes.level;
            config.SettingType = SettingTypes.sherwood;
            config.HobResource = Resource("HOB");

            var goal = new LevelGoal();
            Set(goal, "_trigger", StateTrigger("GoalsDone", "Goal", 2, "Repaired", "Opened"));
            Set(goal, "_goalDescription", "level_1_goal");
            Set(config, "_winConditions", new List<LevelGoal> { goal });
            // the level ends when the bridge is mended and the chest beyond it opened, as its goal asks
            Set(config, "_levelEndTrigger", StateTrigger("LevelEnd", "Goal", 2, "Repaired", "Opened"));

            var dialog = new Dialog();
            Set(dialog, "_text", "Walkthrough_1");
            Set(dialog, "_image", Sprite("Robin"));
            // the second when the bridge is mended: it holds the level until it is read
            var bridgeDialog = new Dialog();
            Set(bridgeDialog, "_trigger", StateTrigger("BridgeRepaired", "Bridge", 1, "Repaired"));
            Set(bridgeDialog, "_text", "level_1_bridge");
            Set(bridgeDialog, "_image", Sprite("John"));
            Set(config, "_dialogs", new List<Dialog> { dialog, bridgeDialog });

            // the tutorial shows the tree once the first dialog is closed
            var dialogClosed = ScriptableObject.CreateInstance<DialogTrigger>();
            dialogClosed.name = "Dialog0Hidden";
            Set(dialogClosed, "_eventType", DialogEventType.Hide);
            var tutorial = new Tutorial();
            Set(tutorial, "_trigger", dialogClosed);
            Set(tutorial, "_text", "level_1_tutorial");
            Set(tutorial, "_tagCollection", Tags("Tree"));
            Set(config, "_tutorials", new List<Tutorial> { tutorial });
            return config;
        }
    }
}
