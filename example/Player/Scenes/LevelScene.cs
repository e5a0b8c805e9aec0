/*
 * Builds level 1 entirely in code. It sets up the level root with its config, a task manager and a
 * straight nav graph, plus the progress and marker drawers. A world holds the tree, bridge, chest,
 * field, bush and a hidden object, alongside the heroes, their abilities and the UI. Objects used
 * as prefabs are created under a Prefabs root that is never activated and are handed to components
 * by reference. Serialized fields are set by name through Set or Make, so each name must match the
 * component's own field. The remaining roots are activated together at the end.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Audio;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using DevHelper;
using Level;
using Level.Bonuses;
using Level.Dialogs;
using Level.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;
using Object = UnityEngine.Object;
using Task = Belmera.Game.TaskManagement.Task;

namespace RobinHood.Player.Scenes
{
    /// <summary>Level 1: heroes chop the tree for wood and mend the bridge; a field and a bush produce, a chest waits beyond the river.</summary>
    public static class LevelScene
    {
        /// <summary>
        /// The order matters everywhere: index i is the same hero in the selection slots, the hero
        /// templates and the ability pairing. Each name also becomes the hero object's name,
        /// lower-cased for sprite keys and used as the prefix of its upgrade resource, as in
        /// Robin_upgrade.
        /// </summary>
        public static readonly string[] HeroNames = { "Robin", "John", "Tuck" };

        /// <summary>The upgrade levels of an ability, as Meta sells them.</summary>
        private static readonly int[] Levels = { 0, 1, 2, 3, 4 };

        public static void Build()
        {
            // Reading Level1 first makes sure the LevelConfigs world exists. Resource then hands
            // back the same objects for the same name, so the config, the task costs and the
            // producers all share one Heroes, Wood and Food.
            CountryHeroesLevelConfig config = LevelConfigs.Level1;
            Resource heroes = LevelConfigs.Resource("Heroes");
            Resource wood = LevelConfigs.Resource("Wood");
            Resource food = LevelConfigs.Resource("Food");

            // prefabs: active objects under a root that is never activated, as assets are
            GameObject prefabs = Root("Prefabs");

            GameObject level = Root("Level");
            Set(level.AddComponent<CountryHeroesLevel>(), "_levelConfig", config);
            // The task manager draws workers from the Heroes resource, the same object every task
            // below lists in its costs.
            Set(level.AddComponent<TaskManager>(), "_workerResource", heroes);
            var navGraph = level.AddComponent<NavGraph>();
            // Six points along y = -2 from x = -8 to x = 8, with edges chaining them in order, so
            // the only route is one straight line. The HeroesStart point (-8) and the Base point
            // (-5) sit on points 0 and 1. The bridge at x = 4.5 lies between points 3 and 4.
            Set(navGraph, "_points", new List<Vector2> { new Vector2(-8, -2), new Vector2(-5, -2), new Vector2(0, -2), new Vector2(3, -2), new Vector2(6, -2), new Vector2(8, -2) });
            Set(navGraph, "_edges", new List<NavGraphEdge> { new NavGraphEdge(0, 1), new NavGraphEdge(1, 2), new NavGraphEdge(2, 3), new NavGraphEdge(3, 4), new NavGraphEdge(4, 5) });

            // Each task costs one hero. Repair also costs 3 wood, which is exactly what the tree's
            // Stump entry gives the worker, so one chopped tree pays for the bridge.
            Task chop = Task("Chop", "task_chop", (heroes, 1f));
            Task repair = Task("Repair", "task_repair", (heroes, 1f), (wood, 3f));
            Task open = Task("Open", "task_open", (heroes, 1f));

            // the drawers listen before the objects take their first states
            GameObject drawers = Root("Drawers");
            // The drawer's _workProgress is its own GameObject, so the drawer and its filled bar
            // share one object.
            GameObject workProgress = Child("WorkProgress", drawers);
            var workProgressDrawer = workProgress.AddComponent<WorkProgressDrawer>();
            Set(workProgressDrawer, "_workProgress", workProgress);
            Set(workProgressDrawer, "_bar", Filled("Bar", workProgress, "work_bar"));

            // The progress bars are templates under prefabs: WorkBar serves work components and
            // ProduceBar serves producers. Each gets a filled Fill child through Progress.
            var progress = Child("Progress", drawers).AddComponent<ProgressDrawer>();
            GameObject bar = Child("WorkBar", prefabs);
            Set(progress, "workComponentProgressPrefab", Progress<WorkComponentProgress>(bar));
            GameObject objectBar = Child("ProduceBar", prefabs);
            Set(progress, "objectComponentProgressPrefab", Progress<ObjectComponentProgress>(objectBar));

            // The task mark is an image template under the inactive prefabs root.
            Set(Child("TaskMarks", drawers).AddComponent<TaskMarkDrawer>(), "imageCheckMark", Image("TaskMark", prefabs, Sprite("task_mark")));

            var blocked = Child("BlockedPath", drawers).AddComponent<BlockedPathDrawer>();
            // The three path icons are cachable image templates under prefabs, one each for
            // blocked, cross and free.
            Set(blocked, "_blockedIcon", Cachable("Blocked", prefabs, "path_blocked"));
            Set(blocked, "_crossIcon", Cachable("Cross", prefabs, "path_cross"));
            Set(blocked, "_freeIcon", Cachable("Free", prefabs, "path_free"));

            // Cachable has already added the Image, and GetComponent fetches that same Image back
            // for the indicator's _image.
            GameObject indicator = Cachable("UpgradeIndicator", prefabs, "upgrade_active");
            var upgrade = indicator.AddComponent<UpgradeIndicator>();
            Set(upgrade, "_image", indicator.GetComponent<Image>());
            Set(upgrade, "_activeSprite", Sprite("upgrade_active"));
            Set(upgrade, "_inactiveSprite", Sprite("upgrade_inactive"));
            var upgrades = Child("UpgradeIndicators", drawers).AddComponent<UpgradeIndicatorDrawer>();
            Set(upgrades, "_icon", indicator);
            // Only the repair task is given upgrade indicators.
            Set(upgrades, "_tasks", new[] { repair });

            GameObject world = Root("World");
            // Heroes' runner states target these tags: RunToBase runs to HeroesFlag and FinishRun
            // runs back to HeroesStart. The context menu also names HeroesFlag as its base.
            Point("HeroesStart", world, new Vector2(-8, -2)).tag = "HeroesStart";
            Point("Base", world, new Vector2(-5, -2)).tag = "HeroesFlag";

            // The tree starts in Tree, and the chop task moves it to Stump. Its work point is (0,
            // -1) + (0.5, -1) = (0.5, -2), on the path's y.
            LevelObject tree = Thing("Tree", world, new Vector2(0, -1), "Tree", new Vector2(0.5f, -1f), "Tree", State("Tree", chop, "Stump"), State("Stump"));
            // In Tree the work time is 2 and the worker gets nothing. The Stump entry has time 0
            // and carries the 3 wood for the worker.
            Work(tree, ("Tree", 2f, null), ("Stump", 0f, (wood, 3f)));

            // The Goal tag is what the level's goal and end triggers count, and the Bridge tag is
            // what the bridge dialog's trigger watches. The work point is (4.5, -2) + (-2, 0) =
            // (2.5, -2), on the start side of the bridge.
            LevelObject bridge = Thing("Bridge", world, new Vector2(4.5f, -2), "Bridge,Goal", new Vector2(-2f, 0f), "Broken", State("Broken", repair, "Repaired"), State("Repaired"));
            Work(bridge, ("Broken", 3f, null));
            // The agent lists Broken as its only blocking state, so once the bridge turns Repaired
            // its state no longer matches.
            Set(bridge.gameObject.AddComponent<NavGraphAgent>(), "_blockingStates", new List<string> { "Broken" });

            // The chest also carries Goal. Its Opened change and the bridge's Repaired change are
            // the 2 state changes the GoalsDone and LevelEnd triggers need.
            LevelObject chest = Thing("Chest", world, new Vector2(7, -1), "Chest,Goal", new Vector2(0f, -1f), "Closed", State("Closed", open, "Opened"), State("Opened"));
            // Opening takes work time 1, and the Opened entry gives the worker 5 food.
            Work(chest, ("Closed", 1f, null), ("Opened", 0f, (food, 5f)));

            // The field has no work point and no task, and it only produces. Its single state is
            // Growing.
            LevelObject field = Thing("Field", world, new Vector2(-3, 2), "Field", null, "Growing", State("Growing"));
            // The state produces continuously with time 5 and 1 food per cycle. FieldSpeedBonus
            // and the four upgrades reach it through the Field tag.
            var fieldState = Make<ResourceValueProducerComponentState>(("_stateName", "Growing"), ("_stateType", BaseProducerComponentStateType.ContinuousProducing), ("_time", 5f),
                ("_resourceValues", new List<ResourceValue> { new ResourceValue { Resource = food, Count = 1f } }));
            Set(field.gameObject.AddComponent<ResourceValueProducerComponent>(), "_states", new List<ResourceValueProducerComponentState> { fieldState });

            // Berries is a template under prefabs in state Ripe. The bush's producer names it as
            // the produced object and sets Ripe as its state.
            LevelObject berries = Thing("Berries", prefabs, Vector2.zero, "Berries", null, "Ripe", State("Ripe"));
            LevelObject bush = Thing("Bush", world, new Vector2(-1, 3), "Bush", null, "Growing", State("Growing"));
            GameObject spot = Child("BerriesSpot", bush.gameObject);
            // A local offset keeps the spot on the bush, putting it at world position (-1, 3) +
            // (0.5, -0.5) = (-0.5, 2.5) when the bush is unscaled.
            spot.transform.localPosition = new Vector3(0.5f, -0.5f, 0f);
            // The bush produces continuously with time 8, using BerriesSpot as its one position.
            var bushState = Make<ObjectProducerComponentState>(("_stateName", "Growing"), ("_stateType", BaseProducerComponentStateType.ContinuousProducing), ("_time", 8f),
                ("_positions", new[] { spot.transform }), ("_objects", new List<ProducedObjectDescription> { Make<ProducedObjectDescription>(("_producedObject", berries.gameObject), ("_levelObjectStateName", "Ripe")) }));
            Set(bush.gameObject.AddComponent<ObjectProducerComponent>(), "_states", new List<ObjectProducerComponentState> { bushState });

            // The hidden object gets a collider for clicks, and the config's HOB resource is given
            // as its objectResource.
            GameObject hob = Sprite2D("HiddenObject", world, new Vector2(6, 3), "hob_horseshoe");
            hob.AddComponent<BoxCollider2D>();
            var hidden = hob.AddComponent<HiddenObject>();
            Set(hidden, "objectResource", config.HobResource);
            Set(hidden, "particles", Child("Sparkles", prefabs));
            Set(hidden, "num", HobNum.A);

            // One hero template per name in HeroNames order, plus a Helper template that the
            // extra-worker bonus is given.
            GameObject[] heroPrefabs = Array.ConvertAll(HeroNames, name => Hero(name, prefabs));
            GameObject helper = Hero("Helper", prefabs);

            // bonuses: an ability per hero (a list per upgrade level), the good deeds' marks
            var fieldSpeed = Bonus<ResourceValueProducerSpeedBonus>("FieldSpeedBonus", 10f, "Field", 2f);
            // Speed bonuses use a duration of 10 and a modifier of 2 on the tagged producers, the
            // Field one above and the Bush one here.
            var bushSpeed = Bonus<ObjectProducerSpeedBonus>("BushSpeedBonus", 10f, "Bush", 2f);
            // With no tag, neither affected tags nor a speed modifier is set; the bonus is given
            // the Helper as its worker prefab.
            var extraWorker = Bonus<AdditionalWorkerBonus>("AdditionalWorkerBonus", 10f, null);
            Set(extraWorker, "_workerPrefab", helper);
            Bonus[] abilities = { fieldSpeed, bushSpeed, extraWorker };
            // Both have duration 0 and no tag; these two are handed to the good deeds as
            // thresholds, not to the ability bar.
            var reduceCooldown = Bonus<ReduceBonusCooldownBonus>("ReduceBonusCooldownBonus", 0f, null);
            var ivanhoe = Bonus<Bonus>("IvanhoeBonus", 0f, null);

            GameObject ui = Root("UI");
            GameObject abilitiesPanel = Child("Abilities", ui);
            var bonuses = abilitiesPanel.AddComponent<BonusesContainer>();
            Set(bonuses, "_bonusButtonPrefab", BonusButtonPrefab(prefabs));
            // Index-paired: Robin gets the field speed ability, John the bush speed one and Tuck
            // the extra worker, with base cooldowns of 20, 20 and 30.
            Set(bonuses, "_heroBonuses", new HeroBonus[] { HeroBonus(heroPrefabs[0], abilities[0], 20f), HeroBonus(heroPrefabs[1], abilities[1], 20f), HeroBonus(heroPrefabs[2], abilities[2], 30f) });
            var activator = abilitiesPanel.AddComponent<BonusActivator>();
            // Robin's upgrades (1 to 4) also make the field grow faster for the whole level
            var fieldUpgrades = new Bonus[4];
            // Builds FieldUpgrade1 to FieldUpgrade4 with modifiers 1.25, 1.5, 1.75 and 2.0. For
            // example, i = 0 gives 1 + 0.25 × 1 = 1.25.
            for (int i = 0; i < fieldUpgrades.Length; i++)
            {
                fieldUpgrades[i] = Bonus<ResourceValueProducerSpeedBonus>("FieldUpgrade" + (i + 1), 0f, "Field", 1f + 0.25f * (i + 1));
            }
            // The activator ties the four upgrades to Robin_upgrade. That is the same resource
            // object Robin's HeroBonus uses, and it is persistent because its name ends in
            // _upgrade.
            Set(activator, "_bonusByResources", new[] { Make<BonusActivator.BonusByResource>(("_resource", LevelConfigs.Resource("Robin_upgrade")), ("_bonuses", fieldUpgrades)) });

            // The selection window is built after the bonus container because it takes that
            // container and the hero templates.
            HeroesSelection(ui, heroPrefabs, bonuses);

            GameObject goals = Child("Goals", ui);
            // The goal template gets an Animator and a Description text. The LevelGoalUI is added
            // in the same call that hands it to the container, and its sound is set on that same
            // component afterwards.
            GameObject goal = Child("Goal", prefabs);
            goal.AddComponent<Animator>();
            Text("Description", goal);
            Set(goals.AddComponent<LevelGoalsContainer>(), "_goalPrefab", goal.AddComponent<LevelGoalUI>());
            Set(goal.GetComponent<LevelGoalUI>(), "_completeSound", Sound("goal_complete"));

            GameObject deeds = Child("GoodDeeds", ui);
            var goodDeeds = deeds.AddComponent<GoodDeeds.GoodDeeds>();
            // The Filled image type lets the good-deeds bar show a fraction of its sprite.
            Image filling = Image("Filling", deeds, Sprite("good_deeds_bar"));
            filling.type = UnityEngine.UI.Image.Type.Filled;
            Set(goodDeeds, "filling", filling);
            Set(goodDeeds, "iconRectTransform", (RectTransform)Image("Mark", deeds, Sprite("good_deeds_mark")).transform);
            Set(goodDeeds, "parentIconBonus", Child("Marks", deeds).transform);
            Set(goodDeeds, "prefabsIconBonus", Image("BonusMark", prefabs));
            Set(goodDeeds, "textCountGoodDeeds", Text("Count", deeds));
            // Thresholds in percent: at 50 the cooldown reduction, at 100 Ivanhoe. Their sprites
            // are looked up by the bonus name plus _on or _off.
            Set(goodDeeds, "arrayBonus", new[] { BonusPercent(50, reduceCooldown), BonusPercent(100, ivanhoe) });
            Set(goodDeeds, "ivanhoeBonus", ivanhoe);
            // Chopping and repairing count 5 each, so doing both adds up to the config's
            // maxValueGoodDeeds of 10.
            Set(goodDeeds, "goodTasks", new List<GoodDeeds.GoodTask> { new GoodDeeds.GoodTask { Task = chop, Good = 5 }, new GoodDeeds.GoodTask { Task = repair, Good = 5 } });
            // No task is excepted.
            Set(goodDeeds, "exceptedTasks", new List<GoodDeeds.GoodTask>());
            Set(goodDeeds, "goodFlyingIcon", Child("GoodDeed", prefabs));
            Set(goodDeeds, "audio", Sound("good_deed"));
            Set(goodDeeds, "particles", Child("Particles", prefabs).AddComponent<ParticleSystem>());

            TooltipAndContextMenu(ui);

            // The DialogsUI is kept because Fireworks is handed it below.
            DialogsUI dialogs = Dialogs(ui);
            Tutorial(ui);

            GameObject fireworks = Child("Fireworks", ui);
            Child("Firework", fireworks).AddComponent<SpriteRenderer>().sprite = Sprite("firework");
            // The single Firework child carries only a sprite renderer, and the Fireworks
            // component on the parent gets its sound and the dialogs.
            var fireworksComponent = fireworks.AddComponent<Fireworks>();
            Set(fireworksComponent, "_fireworksSound", Sound("fireworks"));
            Set(fireworksComponent, "_dialogs", dialogs);

            Windows(ui);
            // the camera last in the scene, so the last to go when it is unloaded (the drawers use it till then)
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // The camera is made inactive like the roots, so Activate turns it on with them. At z
            // = -10 it faces the world at z = 0.
            camera.SetActive(false);
            camera.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            // Prefabs is never passed here, so its children stay inactive templates.
            Activate(camera, level, drawers, world, ui);
        }

        #region [ World ]

        /// <summary>
        /// A nav-graph point at a world position. Setting transform.position rather than
        /// localPosition ignores the parent's offset, which is what Thing's work point relies on.
        /// </summary>
        public static GameObject Point(string name, GameObject parent, Vector2 position)
        {
            GameObject go = Child(name, parent);
            go.transform.position = position;
            go.AddComponent<NavGraphPoint>();
            return go;
        }

        /// <summary>
        /// A child sprite placed at a world position, using the sprite of the given key.
        /// </summary>
        public static GameObject Sprite2D(string name, GameObject parent, Vector2 position, string sprite)
        {
            GameObject go = Child(name, parent);
            go.transform.position = position;
            go.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
            return go;
        }

        /// <summary>A level object with its states, a collider for the mouse and, when it has one, its work point.</summary>
        public static LevelObject Thing(string name, GameObject parent, Vector2 position, string tags, Vector2? workpoint, string state, params LevelObjectState[] states)
        {
            // The sprite key is the lower-cased object name, so Bridge uses bridge and Chest uses
            // chest.
            GameObject go = Sprite2D(name, parent, position, name.ToLowerInvariant());
            go.AddComponent<BoxCollider2D>();
            var levelObject = go.AddComponent<LevelObject>();
            Set(levelObject, "_states", new List<LevelObjectState>(states));
            Set(levelObject, "_currentStateName", state);
            // Tags are comma-separated with no trimming: Bridge,Goal gives Bridge and Goal, and a
            // space after the comma would stay in the tag.
            Set(levelObject, "_tagCollection", LevelConfigs.Tags(tags.Split(',')));
            // The field, bush and berries pass null and get no work point. Otherwise the point is
            // a child but placed at the object's position plus the offset.
            if (workpoint != null)
            {
                Point("Workpoint", go, position + workpoint.Value);
            }
            return levelObject;
        }

        /// <summary>
        /// Null task or null state after gives empty lists rather than null, so a state carries
        /// zero or one of each.
        /// </summary>
        public static LevelObjectState State(string name, Task task = null, string stateAfter = null)
        {
            return Make<LevelObjectState>(("_name", name), ("_tasks", task == null ? new List<Task>() : new List<Task> { task }),
                ("_statesAfterTasks", stateAfter == null ? new List<string>() : new List<string> { stateAfter }));
        }

        /// <summary>
        /// Each (resource, count) pair becomes one TaskCost in the given order; with no pairs, the
        /// cost list is empty.
        /// </summary>
        public static Task Task(string name, string description, params (Resource resource, float count)[] costs)
        {
            var task = ScriptableObject.CreateInstance<Task>();
            task.name = name;
            Set(task, "_taskDescription", description);
            Set(task, "_costs", new List<TaskCost>(Array.ConvertAll(costs, cost => new TaskCost(cost.resource, cost.count))));
            return task;
        }

        /// <summary>
        /// One WorkComponentState per tuple. A null gives means an empty resource list for the
        /// worker; otherwise it holds one ResourceValue built from the tuple.
        /// </summary>
        public static void Work(LevelObject levelObject, params (string state, float time, (Resource, float)? gives)[] states)
        {
            var work = levelObject.gameObject.AddComponent<WorkComponent>();
            Set(work, "_states", new List<WorkComponentState>(Array.ConvertAll(states, state => Make<WorkComponentState>(("_stateName", state.state), ("_workTime", state.time),
                ("_resourcesForWorker", state.gives == null ? new List<ResourceValue>() : new List<ResourceValue> { new ResourceValue { Resource = state.gives.Value.Item1, Count = state.gives.Value.Item2 } })))));
        }

        /// <summary>A hero: runs from the start to base, is free there, runs, works and carries home, leaves at the end.</summary>
        public static GameObject Hero(string name, GameObject prefabs)
        {
            // Heroes are templates under prefabs at the origin. Of their five states, only
            // RunToBase and FinishRun get runner states: RunToBase runs to HeroesFlag and then
            // switches to Idle, and FinishRun runs to HeroesStart with the RunAndDestroy type.
            GameObject hero = Sprite2D(name, prefabs, Vector2.zero, name.ToLowerInvariant());
            var levelObject = hero.AddComponent<LevelObject>();
            Set(levelObject, "_states", new List<LevelObjectState> { State("RunToBase"), State("Idle"), State("Run"), State("Work"), State("FinishRun") });
            Set(levelObject, "_tagCollection", LevelConfigs.Tags("Hero"));
            hero.AddComponent<WorkerComponent>();
            var runner = hero.AddComponent<RunnerComponent>();
            Set(runner, "_speed", 4f);
            Set(runner, "_states", new List<RunnerComponentState>
            {
                Make<RunnerComponentState>(("_stateName", "RunToBase"), ("_stateType", RunnerComponentStateType.Run), ("_targetPointTag", "HeroesFlag"), ("_nextStateName", "Idle")),
                Make<RunnerComponentState>(("_stateName", "FinishRun"), ("_stateType", RunnerComponentStateType.RunAndDestroy), ("_targetPointTag", "HeroesStart"))
            });
            hero.AddComponent<NavGraphAgent>();
            GameObject load = Child("Load", hero);
            var loadSprite = load.AddComponent<SpriteRenderer>();
            // The Load sprite starts disabled, and ResourceIcon is given this renderer as its
            // spriteRenderer.
            loadSprite.enabled = false;
            Set(hero.AddComponent<ResourceIcon>(), "spriteRenderer", loadSprite);
            return hero;
        }

        #endregion

        #region [ Bonuses ]

        /// <summary>
        /// With a tag, the bonus gets affected tags and the speed modifier. Without one, as for the
        /// extra worker, cooldown reduction and Ivanhoe, neither is set and speed is ignored.
        /// </summary>
        public static T Bonus<T>(string name, float duration, string tag, float speed = 1f) where T : Bonus
        {
            var bonus = ScriptableObject.CreateInstance<T>();
            bonus.name = name;
            Set(bonus, "_duration", duration);
            if (tag != null)
            {
                Set(bonus, "_affectedTags", LevelConfigs.Tags(tag));
                Set(bonus, "_speedModifier", speed);
            }
            return bonus;
        }

        /// <summary>A hero's ability: the same bonus at each of its upgrade levels (0 to 4), a shorter cooldown at each.</summary>
        public static HeroBonus HeroBonus(GameObject hero, Bonus bonus, float cooldown)
        {
            // Sprite and text keys come from the lower-cased hero name: Robin gives robin_ability,
            // robin_ability_hover, ability_robin and ability_robin_descr.
            string key = hero.name.ToLowerInvariant();
            // Cooldowns drop by a tenth of the base per upgrade level. A base of 20 gives 20, 18,
            // 16, 14 and 12, and a base of 30 gives 30, 27, 24, 21 and 18.
            var heroBonus = Make<HeroBonus>(("_heroPrefab", hero), ("_cooldowns", new[] { cooldown, cooldown * 0.9f, cooldown * 0.8f, cooldown * 0.7f, cooldown * 0.6f }),
                ("_normalSprite", Sprite(key + "_ability")), ("_activeSprite", Sprite(key + "_ability_active")), ("_disabledSprite", Sprite(key + "_ability_cooldown")),
                ("_hoverSprite", Sprite(key + "_ability_hover")), ("_pressedSprite", Sprite(key + "_ability_pressed")),
                ("_titleKey", "ability_" + key), ("_descriptionKey", "ability_" + key + "_descr"));
            // Uses the hero's name as given, so Robin maps to Robin_upgrade, the resource the
            // field upgrades are tied to as well.
            heroBonus.upgradeResource = LevelConfigs.Resource(hero.name + "_upgrade");
            // Frame sprites frame_0 to frame_4, one per entry of Levels.
            heroBonus.frames = new List<Sprite>(Array.ConvertAll(Levels, level => Sprite("frame_" + level)));
            // Five lists, one per level, each holding the same bonus object, so upgrading changes
            // the cooldown and frame but not the bonus.
            heroBonus.bonusLists = Array.ConvertAll(Levels, _ => new BonusList { bonuses = new List<Bonus> { bonus } });
            return heroBonus;
        }

        public static GameObject BonusButtonPrefab(GameObject prefabs)
        {
            GameObject go = Child("BonusButton", prefabs);
            var bonusButton = go.AddComponent<BonusButton>();
            Set(bonusButton, "_backgroundImage", Image("Background", go));
            // The button's click calls the BonusButton's Activate.
            Button button = Button("Button", go, null, bonusButton.Activate);
            // the editor sets a button's target graphic to the image of its object
            button.targetGraphic = button.GetComponent<Image>();
            // The button image is set to Filled so it can be drawn partly.
            button.image.type = UnityEngine.UI.Image.Type.Filled;
            Set(bonusButton, "_levelText", Text("Level", go));
            Set(bonusButton, "frame", Image("Frame", go));
            // The particles object is a separate template under prefabs, not a child of the
            // button.
            Set(bonusButton, "_particles", Child("Particles", prefabs));
            Set(bonusButton, "_activateSound", Sound("ability_activate"));
            Set(bonusButton, "_readySound", Sound("ability_ready"));
            Set(bonusButton, "_deactivateSound", Sound("ability_end"));
            return go;
        }

        /// <summary>
        /// Sprite keys are the bonus name plus _on or _off, as in IvanhoeBonus_on, so the name
        /// given in Bonus must match the assets.
        /// </summary>
        private static GoodDeeds.BonusPercent BonusPercent(int percent, Bonus bonus)
        {
            return Make<GoodDeeds.BonusPercent>(("percent", percent), ("bonus", bonus),
                ("spriteBonusActivate", Sprite(bonus.name + "_on")), ("spriteBonusDisactivate", Sprite(bonus.name + "_off")));
        }

        #endregion

        #region [ UI ]

        /// <summary>
        /// For each hero it builds a time slot, a place and a portrait carrying a HeroSlot that
        /// points back to the window. All five arrays are HeroNames.Length long and filled by
        /// index, so index i means the same hero in each.
        /// </summary>
        public static void HeroesSelection(GameObject ui, GameObject[] heroPrefabs, BonusesContainer bonuses)
        {
            var selection = Window<HeroesSelection>("HeroesSelection", ui, out GameObject panel);
            Text("Title", panel, "lvl3_t1");
            var slots = new SelectionSlot[HeroNames.Length];
            var places = new GameObject[HeroNames.Length];
            var heroSlots = new GameObject[HeroNames.Length];
            var skills = new Image[HeroNames.Length];
            var skillsDisabled = new Image[HeroNames.Length];
            for (int i = 0; i < HeroNames.Length; i++)
            {
                GameObject slot = Child("Slot" + (i + 1), panel);
                // Slots and places are spread 200 apart: i = 0, 1, 2 gives x = -200, 0, 200, with
                // slots at y = 100 and places at y = -150.
                slot.transform.localPosition = new Vector3(-200 + 200 * i, 100, 0);
                slots[i] = slot.AddComponent<SelectionSlot>();
                Set(slots[i], "_text", Text("Time", slot));
                Set(slots[i], "_clockImage", Image("Clock", slot, Sprite("clock")));

                places[i] = Child("Place" + (i + 1), panel);
                places[i].transform.localPosition = new Vector3(-200 + 200 * i, -150, 0);
                heroSlots[i] = Image(HeroNames[i], panel, Sprite(HeroNames[i].ToLowerInvariant() + "_portrait")).gameObject;
                Set(heroSlots[i].AddComponent<HeroSlot>(), "_heroesSelection", selection);
                skills[i] = Image("Skill", heroSlots[i]);
                skillsDisabled[i] = Image("SkillDisabled", heroSlots[i]);
            }
            Set(selection, "_heroesPrefabs", heroPrefabs);
            Set(selection, "_bonusesContainer", bonuses);
            Set(selection, "_slots", slots);
            Set(selection, "_allHeroes", places);
            Set(selection, "_activeHeroes", heroSlots);
            Set(selection, "_skillImages", skills);
            Set(selection, "_skillDisabledImages", skillsDisabled);
            // Skill sprites skill_0 to skill_4 and skill_0_off to skill_4_off, one per upgrade
            // level.
            Set(selection, "_skillSprites", Array.ConvertAll(Levels, level => Sprite("skill_" + level)));
            Set(selection, "_skillDisabledSprites", Array.ConvertAll(Levels, level => Sprite("skill_" + level + "_off")));
            Set(selection, "_okButton", Button("Ok", panel, "UI_ok", selection.SelectHeroes));
            Set(selection, "_resizeButton", Button("Hide", panel, null, selection.Hide, Sprite("minimize")).gameObject);
            // The maximize button is parented to ui rather than to the panel that Hide acts on.
            Set(selection, "_maximizeButton", Button("HeroesSelectionShow", ui, null, selection.Show, Sprite("maximize")).gameObject);
            // The tutorial title, its Ok button, the two arrows and the slot blocker all start
            // inactive.
            Set(selection, "_tutorialTitle", Child("TutorialTitle", panel, active: false));
            Set(selection, "_tutorialOKButton", Child("TutorialOk", panel, active: false));
            Set(selection, "_tutorialArrows", new[] { Child("Arrow1", panel, active: false), Child("Arrow2", panel, active: false) });
            Set(selection, "_slotBlocker", Child("SlotBlocker", panel, active: false));
        }

        private static DialogsUI Dialogs(GameObject ui)
        {
            GameObject holder = Child("DialogsWindow", ui);
            var dialogs = holder.AddComponent<DialogsUI>();
            GameObject panel = Child("Dialog", holder);
            Set(dialogs, "_window", panel);
            // The lists keep Left, Right order, so image i and text i belong to the same side.
            Image left = Image("Left", panel), right = Image("Right", panel);
            Set(dialogs, "_dialogImages", new List<Image> { left, right });
            Set(dialogs, "_dialogTexts", new List<TextMeshProUGUI> { Text("Text", left.gameObject), Text("Text", right.gameObject) });
            Set(dialogs, "_sound", Sound("dialog"));
            // Ok calls Hide. The returned DialogsUI is the one Fireworks is given.
            Button("Ok", panel, "UI_ok", dialogs.Hide);
            return dialogs;
        }

        /// <summary>The tooltip over level objects and the context menu that turns their clicks into tasks.</summary>
        public static void TooltipAndContextMenu(GameObject ui)
        {
            GameObject tooltip = Child("Tooltip", ui);
            tooltip.AddComponent<Image>();
            Text("Text", tooltip);
            // Four tooltip background sprites, tooltip_1 to tooltip_4.
            Set(tooltip.AddComponent<Tooltip>(), "_sprites", new[] { Sprite("tooltip_1"), Sprite("tooltip_2"), Sprite("tooltip_3"), Sprite("tooltip_4") });

            var menu = Child("ContextMenu", ui).AddComponent<Level.ContextMenu.ContextMenu>();
            // The base tag matches the tag of the Base point in the world.
            Set(menu, "_baseTag", "HeroesFlag");
            menu.TaskUnavailableSound = Sound("task_unavailable");
            Set(menu, "_levelObjectClick", Sound("object_click"));
        }

        public static void Tutorial(GameObject ui)
        {
            GameObject holder = Child("TutorialUI", ui);
            var tutorial = holder.AddComponent<TutorialUI>();
            GameObject panel = Child("Tutorial", holder);
            Set(tutorial, "_window", (RectTransform)panel.transform);
            var images = new List<Image>();
            var texts = new List<TextMeshProUGUI>();
            // Five panes in the order Left, Right, Top, Middle and Bottom, with images and texts
            // added in that same order.
            foreach (string side in new[] { "Left", "Right", "Top", "Middle", "Bottom" })
            {
                Image image = Image(side, panel);
                images.Add(image);
                texts.Add(Text("Text", image.gameObject));
            }
            Set(tutorial, "_images", images);
            Set(tutorial, "_texts", texts);
            // Both arrows sit on the holder, outside the panel, and share the arrow sprite.
            Set(tutorial, "_arrows", new[] { (RectTransform)Image("Arrow", holder, Sprite("arrow")).transform, (RectTransform)Image("Arrow2", holder, Sprite("arrow")).transform });
            Set(tutorial, "_closeButton", Button("Close", panel, "UI_close", tutorial.HideTutorial).gameObject);
            Set(tutorial, "_sound", Sound("tutorial"));
            Set(tutorial, "_arrowGoodDeeds1", Child("ArrowGoodDeeds1", holder));
            Set(tutorial, "_arrowGoodDeeds2", Child("ArrowGoodDeeds2", holder));
            Set(tutorial, "_arrowAbil1", Child("ArrowAbility", holder));
        }

        /// <summary>What shows at the end and when something is found: achievements, the win menu, the hidden object's window.</summary>
        public static void Windows(GameObject ui)
        {
            // The achievement popup and the hidden-object window both sit at x = -200 and use a
            // speed of 2000.
            GameObject popup = Child("AchievementPopup", ui);
            popup.transform.localPosition = new Vector3(-200, 0, 0);
            var achievementPopup = popup.AddComponent<AchievementPopupWindow>();
            Set(achievementPopup, "msgKey", "UI_achievement");
            Set(achievementPopup, "icon", Image("Icon", popup));
            Set(achievementPopup, "header", Text("Header", popup));
            Set(achievementPopup, "msgText", Text("Text", popup));
            // One sprite per Achievements enum name, in declaration order, looked up by that name.
            Set(achievementPopup, "sprites", Array.ConvertAll(Enum.GetNames(typeof(Achievements)), Sprite));
            Set(achievementPopup, "speed", 2000f);

            GameObject found = Child("HiddenObjectFound", ui);
            found.transform.localPosition = new Vector3(-200, 0, 0);
            var hobWindow = found.AddComponent<HiddenObjectWindow>();
            Set(hobWindow, "msgKey", "UI_hob_found");
            Set(hobWindow, "icon", Image("Icon", found));
            Set(hobWindow, "msgText", Text("Text", found));
            Set(hobWindow, "countText", Text("Count", found));
            Set(hobWindow, "speed", 2000f);

            var achievement = Window<AchievementWindow>("Achievement", ui, out GameObject panel);
            achievement.gameObject.AddComponent<Animator>();
            Set(achievement, "title", Text("Title", panel));
            Button("Ok", panel, "UI_ok", achievement.Close);
            Set(Child("Achievements", ui).AddComponent<AchievementWindowsController>(), "window", achievement);
            // The achievement counter is given an empty task list.
            Set(Child("AchievementCounter", ui).AddComponent<AchievementCounter>(), "gizbornTasks", new List<Task>());

            var win = Window<WinMenu>("Win", ui, out panel);
            panel.AddComponent<Animator>();
            // Two titles: level complete shown, TimeOver created inactive.
            Set(win, "_titles", new[] { Text("Title", panel, "UI_level_complete").gameObject, Text("TimeOver", panel, active: false).gameObject });
            GameObject stars = Child("Stars", panel);
            // Field names are composed as _star1 to _star3 and _starText1 to _starText3, so
            // WinMenu must have all six.
            for (int i = 1; i <= 3; i++)
            {
                Set(win, "_star" + i, Image("Star" + i, stars, Sprite("star")));
                Set(win, "_starText" + i, Text("Star" + i + "Score", stars));
            }
            Set(win, "_scoreText", Text("Score", panel));
            Set(win, "_devScoreText", Text("DeveloperScore", panel));
            Set(win, "_winSound", Sound("win"));
            Set(win, "_iconImage", Image("HiddenObjects", panel));
            Set(win, "_iconGoldImage", Image("Gold", panel, Sprite("gold")));
            Set(win, "_hobGoldText", Text("Found", panel));
            Set(win, "_leftNote", Child("Note", panel));
            Button("Map", panel, "UI_map", win.GoToTheMap);
        }

        /// <summary>
        /// An image whose type is set to Filled, so its fill amount controls how much is drawn.
        /// </summary>
        private static Image Filled(string name, GameObject parent, string sprite)
        {
            Image image = Image(name, parent, Sprite(sprite));
            image.type = UnityEngine.UI.Image.Type.Filled;
            return image;
        }

        /// <summary>
        /// Adds T to the bar and gives it a filled Fill child as imageFilling; T needs only to be a
        /// MonoBehaviour with that field.
        /// </summary>
        private static T Progress<T>(GameObject bar) where T : MonoBehaviour
        {
            var progress = bar.AddComponent<T>();
            Set(progress, "imageFilling", Filled("Fill", bar, "progress_bar"));
            return progress;
        }

        /// <summary>
        /// Returns the image's GameObject with a CachablePrefab added, under the inactive prefabs
        /// root.
        /// </summary>
        public static GameObject Cachable(string name, GameObject prefabs, string sprite)
        {
            GameObject go = Image(name, prefabs, Sprite(sprite)).gameObject;
            go.AddComponent<CachablePrefab>();
            return go;
        }

        #endregion

        /// <summary>
        /// Creates a new AudioData on each call, even for a repeated name, holding the clip of that
        /// name at volume 1.
        /// </summary>
        public static AudioData Sound(string name)
        {
            var sound = ScriptableObject.CreateInstance<AudioData>();
            sound.name = name;
            Set(sound, "_sound", Clip(name));
            Set(sound, "_volume", 1f);
            return sound;
        }

        /// <summary>A serialized class or struct of the scene file, its fields (inherited too) set by name.</summary>
        public static T Make<T>(params (string field, object value)[] fields)
        {
            // Passing true allows a non-public parameterless constructor. For a struct, value is a
            // box, and the fields are set on that box before the cast copies it out.
            object value = Activator.CreateInstance(typeof(T), true);
            foreach ((string field, object fieldValue) in fields)
            {
                Set(value, field, fieldValue);
            }
            return (T)value;
        }
    }
}
