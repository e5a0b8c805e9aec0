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
                    _level2 = Config("level_2", "2", 2, LevelTypes.level, new[] { 0f, 0.5f }, new[] { 90f, 120f, 180f }, 4200, ("Heroes", 0f), ("Food", 3f), ("Sword", 0f), ("Gold", 0f));
                    // as the siege tower rolls up, the tutorial points at the gates it will break
                    var siegeRolls = ScriptableObject.CreateInstance<GizbornMechanismTrigger>();
                    siegeRolls.name = "SiegeTowerRolls";
                    Set(siegeRolls, "_eventType", GizbornMechanismEventType.Processing);
                    Set(_level2, "_tutorials", new List<Tutorial> { Hint(siegeRolls, "level_2_siege", "Gate") });
                    Set(_level2, "_levelEndTrigger", StateTrigger("Level2End", "Chest", 1, "Opened"));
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

        /// <summary>A level's config as its asset starts: its number, hidden objects' number, type, heroes' arrival times, star times, developer score and resources; no goals, dialogs or tutorials.</summary>
        private static CountryHeroesLevelConfig Config(string name, string number, int hobs, LevelTypes type, float[] arrivals, float[] starTimes, int bestScore, params (string name, float count)[] resources)
        {
            var config = ScriptableObject.CreateInstance<CountryHeroesLevelConfig>();
            config.name = name;
            Set(config, "_resources", new List<ResourceValue>(System.Array.ConvertAll(resources, resource => new ResourceValue { Resource = Resource(resource.name), Count = resource.count })));
            Set(config, "_heroTimeOfArrival", arrivals);
            Set(config, "_restrictedHeroes", new GameObject[0]);
            Set(config, "_levelPrefixKey", "UI_level");
            Set(config, "_levelNum", number);
            Set(config, "_threeStarsTime", starTimes[0]);
            Set(config, "_twoStarsTime", starTimes[1]);
            Set(config, "_oneStarTime", starTimes[2]);
            Set(config, "_bestScore", bestScore);
            Set(config, "_numForHobs", hobs);
            Set(config, "_winConditions", new List<LevelGoal>());
            Set(config, "_dialogs", new List<Dialog>());
            Set(config, "_tutorials", new List<Tutorial>());
            config.Chapter = 1;
            config.LevelType = type;
            config.SettingType = SettingTypes.sherwood;
            return config;
        }

        private static CountryHeroesLevelConfig BuildBonus1()
        {
            CountryHeroesLevelConfig config = Config("bonus_1", "1", 1, LevelTypes.looting, new[] { 0f, 0.5f }, new[] { 60f, 90f, 120f }, 2500, ("Heroes", 0f), ("Gold", 0f));
            Set(config, "_isBonus", true);
            config.GoldOnLevel = 100;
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
            CountryHeroesLevelConfig config = Config("level_1", "1", 1, LevelTypes.level, new[] { 0f, 3f }, new[] { 60f, 90f, 120f }, 3000, ("Heroes", 0f), ("Wood", 0f), ("Food", 0f), ("Gold", 0f));
            Set(config, "maxValueGoodDeeds", 10f);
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
            Set(config, "_tutorials", new List<Tutorial> { Hint(dialogClosed, "level_1_tutorial", "Tree") });
            return config;
        }

        /// <summary>A tutorial hint: when the trigger fires, its text and arrows at the tagged objects.</summary>
        private static Tutorial Hint(BaseTrigger trigger, string text, string tag)
        {
            var tutorial = new Tutorial();
            Set(tutorial, "_trigger", trigger);
            Set(tutorial, "_text", text);
            Set(tutorial, "_tagCollection", Tags(tag));
            return tutorial;
        }
    }
}
