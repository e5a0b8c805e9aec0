using System;
using System.Collections.Generic;
using Belmera.Common.Effects;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer;
using Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer;
using Belmera.Game.LevelObject.Components.Runner;
using Belmera.Game.LevelObject.Components.StatedGameObjects;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.LevelObject.Components.TaskCostModifierArea;
using Belmera.Game.LevelObject.Components.WaypointSeeker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using Level.Bonuses;
using Level.Gizborn;
using Sentinels;
using UnityEngine;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.LevelScene;
using static RobinHood.Player.Scenes.SceneBuilder;
using Task = Belmera.Game.TaskManagement.Task;

namespace RobinHood.Player.Scenes
{
    /// <summary>
    /// Level 2, under siege: a catapult and a ballista shoot at the free buildings, a mangonel breaches the wall, a trebuchet
    /// nets heroes, a siege tower breaks the gates, a ram moves up; four sentinels watch objects (fear,
    /// ban, slowdown, Ketl); the level objects carry the game's behaviours.
    /// </summary>
    public static class Level2Scene
    {
        public static void Build()
        {
            CountryHeroesLevelConfig config = LevelConfigs.Level2;
            Resource heroes = LevelConfigs.Resource("Heroes");
            Resource food = LevelConfigs.Resource("Food");
            Resource sword = LevelConfigs.Resource("Sword");
            GameObject prefabs = Root("Prefabs");

            GameObject level = Root("Level");
            Set(level.AddComponent<CountryHeroesLevel>(), "_levelConfig", config);
            Set(level.AddComponent<TaskManager>(), "_workerResource", heroes);
            var navGraph = level.AddComponent<NavGraph>();
            var points = new List<Vector2>();
            var edges = new List<NavGraphEdge>();
            // one graph point every 2 units along y = -2, from x = -10 to 12: 12 points, and 11
            // edges, each joining a point to the one added before it.
            for (int x = -10; x <= 12; x += 2)
            {
                points.Add(new Vector2(x, -2));
                // the first point has no point before it; without this check its edge would refer
                // to index -1.
                if (x > -10)
                {
                    edges.Add(new NavGraphEdge(points.Count - 2, points.Count - 1));
                }
            }
            Set(navGraph, "_points", points);
            Set(navGraph, "_edges", edges);
            Set(level.AddComponent<ResourcesSoundPlayer>(), "soundList", new List<ResourceSound> { new ResourceSound { resource = food, sound = Sound("food_up") } });

            GameObject world = Root("World");
            // HeroesStart (-10), Base (-8) and Market (12) sit on graph points; Market is on the
            // last one.
            Point("HeroesStart", world, new Vector2(-10, -2)).tag = "HeroesStart";
            Point("Base", world, new Vector2(-8, -2)).tag = "HeroesFlag";
            Point("Market", world, new Vector2(12, -2)).tag = "Market";

            Task grind = HeroTask("Grind"), guard = HeroTask("Guard"), draw = HeroTask("Draw"), store = HeroTask("Store"), extinguish = HeroTask("Extinguish");
            Task mend = HeroTask("Mend"), search = HeroTask("Search"), help = HeroTask("Help"), repair = HeroTask("Repair"), open = HeroTask("Open"), calm = HeroTask("Calm");

            // the field grows food; the slowdown sentinel watches it
            LevelObject field = Thing("Field", world, new Vector2(-8, 0), "Field", null, "Growing", State("Growing"));
            // Growing is the field's only state, so it keeps producing: 1 food every 4 s at normal
            // speed.
            Set(field.gameObject.AddComponent<ResourceValueProducerComponent>(), "_states", new List<ResourceValueProducerComponentState>
            {
                Make<ResourceValueProducerComponentState>(("_stateName", "Growing"), ("_stateType", BaseProducerComponentStateType.ContinuousProducing), ("_time", 4f),
                    ("_resourceValues", new List<ResourceValue> { new ResourceValue { Resource = food, Count = 1f } }))
            });
            var fieldSlowed = ScriptableObject.CreateInstance<ResourceValueProducerSpeedBonus>();
            fieldSlowed.name = "FieldSlowedBonus";
            Set(fieldSlowed, "_affectedTags", LevelConfigs.Tags("Field"));
            Set(fieldSlowed, "_speedModifier", 0.5f);
            // the bonus counts only in Growing, and the field has no other state.
            Set(fieldSlowed, "_activationStates", States("Growing"));
            Set(Sentinel<SentinelsSlowdown>("SlowGuard", world, new Vector2(-8, 2), 5f, field), "bonuses", new[] { fieldSlowed });

            // heroes hide in the bushes on their way out (not on their way home)
            GameObject bushes = Sprite2D("Bushes", world, new Vector2(-6, -2), "bushes");
            // a trigger collider reports heroes passing through without stopping them.
            bushes.AddComponent<BoxCollider2D>().isTrigger = true;
            // home lies to the left (Base at x = -8, the bushes at -6), so leftward movement is
            // the one listed here.
            Set(bushes.AddComponent<InvisibleZone>(), "forbiddenDirections", new List<Vector2> { Vector2.left });

            // the bridge blocks the road to the chest and the market
            LevelObject bridge = Thing("Bridge", world, new Vector2(9, -2), "Bridge", null, "Broken", State("Broken", repair, "Repaired"), State("Repaired"));
            // the work point at x = 8 is on the base's side of the bridge at x = 9, so heroes can
            // reach it while the bridge still blocks the road.
            WorkAt(bridge, new Vector2(8, -2), ("Broken", 2f, null));
            Set(bridge.gameObject.AddComponent<NavGraphAgent>(), "_blockingStates", new List<string> { "Broken" });

            // the ban sentinel bans the hut in its view, not the shed behind it; the mended bridge and the cart's open road to the market alert it
            LevelObject hut = Thing("Hut", world, new Vector2(-4, 0), "Hut", null, "Ready", State("Ready", search, "Searched"), State("Searched"), State("Ban"));
            hut.gameObject.tag = "AttractorObjectGroup0";
            WorkAt(hut, new Vector2(-4, -2), ("Ready", 2f, null));
            LevelObject shed = Thing("Shed", world, new Vector2(-4, 3), "Shed", null, "Ready", State("Ready", search, "Searched"), State("Searched"), State("Ban"));
            shed.gameObject.tag = "TrapGroup0";
            WorkAt(shed, new Vector2(-3, -2), ("Ready", 2f, null));
            LevelObject cart = Thing("Cart", world, new Vector2(-9, -2), "Cart", null, "Waiting", State("Waiting"));
            cart.gameObject.AddComponent<NavGraphAgent>();
            var cartRoad = ScriptableObject.CreateInstance<NavGraphAgentTrigger>();
            cartRoad.name = "CartRoadToMarket";
            // the cart (x = -9) and the market (x = 12) lie on either side of the bridge (x = 9),
            // so the road between them opens only once the bridge leaves Broken; one cart is
            // enough.
            Set(cartRoad, "_neededCount", 1);
            Set(cartRoad, "_eventType", NavGraphEventType.EdgesChanged);
            Set(cartRoad, "_agentTags", LevelConfigs.Tags("Cart"));
            Set(cartRoad, "_targetPointTag", "Market");
            // the guard at (-4, 1.5) looks down: the hut, 1.5 below, is inside its arc; the shed,
            // 1.5 above, is behind it.
            SentinelsBan ban = Sentinel<SentinelsBan>("BanGuard", world, new Vector2(-4, 1.5f), 5f, hut, shed);
            ban.gameObject.tag = "GuardGroup0";
            Set(ban, "triggerBridges", LevelConfigs.StateTrigger("BridgeRepaired", "Bridge", 1, "Repaired"));
            Set(ban, "triggerProductionBuilding", cartRoad);
            Set(ban.gameObject.AddComponent<AttractorGuardTrapHighlight>(), "_highlightMaterial", new Material((Shader)null));

            // the catapult's targets: the mill (two work points, so free while one hero works there) and the tower (one)
            LevelObject mill = Target("Mill", world, new Vector2(-2, -1), grind, extinguish, new Vector2(-2.5f, -2), new Vector2(-1.5f, -2));
            Set(mill.gameObject.AddComponent<Highlight>(), "_highlightMaterial", new Material((Shader)null));
            LevelObject tower = Target("Tower", world, new Vector2(2, -1), guard, extinguish, new Vector2(2, -2));
            Set(tower.gameObject.AddComponent<HighlightCommunication>(), "communicationHighlight", CommunicationHighlight.Catapulta);
            Set(tower.GetComponent<HighlightCommunication>(), "_highlightMaterial", new Material((Shader)null));
            LevelObject flag = Thing("Flag", world, new Vector2(2, 1), "Flag", null, "Lowered", State("Lowered"), State("Raised"));
            // when a guard task starts at the tower, the switcher puts the flag in Raised; Lowered
            // is only the flag's first state.
            var switcher = tower.gameObject.AddComponent<SwitcherComponent>();
            Set(switcher, "turnOff", guard);
            Set(switcher, "whenTaskStarted", true);
            Set(switcher, "targetObject", flag);
            Set(switcher, "state", "Raised");

            // a hero drawing water at the well drops it when the catapult shoots
            LevelObject well = Thing("Well", world, new Vector2(0, -1), "Well", null, "Full", State("Full", draw, "Full"));
            // the draw task leads from Full back to Full, so the well never runs dry; each 3 s
            // draw gives 1 food.
            WorkAt(well, new Vector2(0, -2), ("Full", 3f, (food, 1f)));
            well.gameObject.AddComponent<TaskCancelOnPlaceShot>();
            Set(well.gameObject.AddComponent<SoundForTask>(), "task", draw);
            Set(well.GetComponent<SoundForTask>(), "audioData", Sound("well_bucket"));

            // the stone leaves the catapult half-way through the shot (the animation's event)
            LevelObject catapult = Machine<GizbornCatapulta>("Catapult", "Gizborn", world, new Vector2(0, 4), 8f, "Load", "Aim", "Shoot", LevelObjectEventType.OnTrigger3).GetComponent<LevelObject>();
            Set(catapult.gameObject.AddComponent<HighlightCommunication>(), "communicationHighlight", CommunicationHighlight.Catapulta);
            Set(catapult.GetComponent<HighlightCommunication>(), "_highlightMaterial", new Material((Shader)null));

            // the villager thanks for help: the abilities' cooldowns get shorter; the mud near him makes helping cost food
            LevelObject villager = Thing("Villager", world, new Vector2(1, 0.5f), "Villager", null, "Waiting", State("Waiting", help, "Thanks"), State("Thanks"));
            // help leads from Waiting to Thanks, which has no task, so the villager can be helped
            // only once.
            WorkAt(villager, new Vector2(1, -2), ("Waiting", 1f, null));
            villager.gameObject.AddComponent<Villager>();
            // the cost modifier is tied to Waiting alone, so it stops counting once the villager
            // has been thanked.
            Set(villager.gameObject.AddComponent<TaskCostModifierComponent>(), "_states", new List<TaskCostModifierComponentState> { Make<TaskCostModifierComponentState>(("_stateName", "Waiting")) });
            LevelObject mud = Thing("Mud", world, new Vector2(1, 1.5f), "Mud", null, "Wet", State("Wet"));
            // the mud at (1, 1.5) reaches 1.5 units: the villager at (1, 0.5) is 1 unit away,
            // inside it; his work point at (1, -2) is 3.5 away, outside it.
            Set(mud.gameObject.AddComponent<TaskCostModifierAreaComponent>(), "_states", new List<TaskCostModifierAreaComponentState>
            {
                Make<TaskCostModifierAreaComponentState>(("_stateName", "Wet"), ("_radius", 1.5f), ("_additionalCosts", new List<TaskCost> { new TaskCost(food, 1f) }))
            });

            // the fear sentinel cancels the tasks asked at the barn before they start; asking lifts the barn's roof
            LevelObject barn = Thing("Barn", world, new Vector2(4, -1), "Barn", null, "Full", State("Full", store, "Full"));
            WorkAt(barn, new Vector2(4, -2), ("Full", 2f, null));
            GameObject roof = Sprite2D("Roof", barn.gameObject, new Vector2(4, -0.5f), "roof");
            barn.GetComponent<SpriteRenderer>().material = new Material((Shader)null);
            var barnGlow = barn.gameObject.AddComponent<SpriteHighlightEffect>();
            var roofComponent = barn.gameObject.AddComponent<RoofComponent>();
            Set(roofComponent, "task", store);
            // the handler gets a fresh event before the listeners are added; they run in the order
            // added, so the roof is hidden first and the glow starts after.
            roofComponent.OnTaskEventHandler = new UnityEngine.Events.UnityEvent();
            roofComponent.OnTaskEventHandler.AddListener(() => roof.SetActive(false));
            roofComponent.OnTaskEventHandler.AddListener(barnGlow.StartEffect);
            Sentinel<SentinelsFear>("FearGuard", world, new Vector2(4, 1), 5f, barn);

            // the siege tower breaks a closed gate; a broken gate calls for mending at once and flashes its zone as the mending ends
            LevelObject gate1 = Gate("Gate1", world, new Vector2(6, -1), mend);
            LevelObject gate2 = Gate("Gate2", world, new Vector2(7, 0.5f), mend);
            LevelObject siegeTower = Thing("SiegeTower", world, new Vector2(6, 4), "SiegeTower", null, "Idle", State("Idle"), State("Processing"), State("Fire"), State("Fired"));
            var mechanism = siegeTower.gameObject.AddComponent<GizbornMechanism>();
            Set(mechanism, "_targets", new[] { gate1, gate2 });
            // only closed gates are accepted, so a Broken gate is not hit again until it has been
            // mended back to Closed.
            Set(mechanism, "_targetAcceptableStateNames", new[] { "Closed" });
            Set(mechanism, "_targetStateName", "Broken");
            Set(mechanism, "_processingTime", 3f);
            // 14 s in Idle before Processing; the 3 s of processing belong to the mechanism, not
            // to these delays; no delay leads out of Fired here.
            Delays(siegeTower, ("Idle", 14f, "Processing"), ("Fire", 0.5f, "Fired"));

            // Ketl watches the chest beyond the bridge
            LevelObject chest = Thing("Chest", world, new Vector2(11, -1), "Chest", null, "Closed", State("Closed", open, "Opened"), State("Opened"));
            // the open task takes 1 s and gives nothing itself; the sword is listed on Opened,
            // with no work time.
            WorkAt(chest, new Vector2(11, -2), ("Closed", 1f, null), ("Opened", 0f, (sword, 1f)));
            Ketl ketl = Sentinel<Ketl>("Ketl", world, new Vector2(11, 1), 10f, chest);
            // these settings and the state list below come after Sentinel<Ketl>, whose object was
            // built with a Surprised state that has no task; the list replaces it and keeps the
            // same names in the same order.
            Set(ketl, "nameListToSurprise", "Surprised");
            Set(ketl, "taskToAttraction", calm);
            Set(ketl, "triggerKelt", LevelConfigs.StateTrigger("KetlSurprised", "Ketl", 1, "Surprised"));
            // surprised, Ketl calls a hero to calm him down; calm, he sleeps a long while
            Set(ketl.GetComponent<LevelObject>(), "_states", new List<LevelObjectState> { State("Wake"), State("Watch"), State("Sleep"), State("Surprised", calm, "Sleep") });
            // calming takes 1 s at x = 10, the graph point before the chest; like the chest, it
            // lies beyond the bridge.
            WorkAt(ketl.GetComponent<LevelObject>(), new Vector2(10, -2), ("Surprised", 1f, null));

            // the ram moves on from waypoint to waypoint (the active one), and is ready at the last
            LevelObject ram = Thing("Ram", world, new Vector2(-2, 5), "Ram", null, "Idle", State("Idle"), State("Run"), State("RunFinished"), State("Ready"));
            // seen from the ram at (-2, 5), RamPoint1 is 2 units away, inside the seeking radius
            // of 3; RamPoint2 is 4 away, outside it.
            var ramPoints = new List<GameObject> { Point("RamPoint1", world, new Vector2(0, 5)), Point("RamPoint2", world, new Vector2(2, 5)) };
            // both the runner's target tag and the seeker's tags use "RamPoint", so every waypoint
            // must carry it.
            ramPoints.ForEach(point => point.tag = "RamPoint");
            Set(ram.gameObject.AddComponent<BatteringRam>(), "waypoints", ramPoints);
            var ramRunner = ram.gameObject.AddComponent<RunnerComponent>();
            // at speed 1, a 2-unit leg between points takes 2 s.
            Set(ramRunner, "_speed", 1f);
            Set(ramRunner, "_states", new List<RunnerComponentState> { Make<RunnerComponentState>(("_stateName", "Run"), ("_stateType", RunnerComponentStateType.Run), ("_targetPointTag", "RamPoint"), ("_nextStateName", "RunFinished")) });
            Set(ram.gameObject.AddComponent<WaypointSeekerComponent>(), "_states", new List<WaypointSeekerComponentState>
            {
                Make<WaypointSeekerComponentState>(("_stateName", "Run"), ("_targetTags", LevelConfigs.Tags("RamPoint")), ("_seekingRadius", 3f))
            });
            Delays(ram, ("Idle", 2f, "Run"));
            // 0.2 s after a leg ends, the ram raises GenericEvent.
            OnState(ram, "RunFinished", 0.2f, () => ram.DispatchEvent(LevelObjectEventType.GenericEvent));

            // the ballista shoots at the sawmill (two work points, so free while one hero works there): the work there stops
            LevelObject sawmill = Thing("Sawmill", world, new Vector2(5, -1), "Sawmill", null, "Working", State("Working", HeroTask("Chop"), "Working"), State("Smashed", mend, "Working"));
            WorkAt(sawmill, new Vector2(4.5f, -2), ("Working", 8f, null), ("Smashed", 2f, null));
            // this is named the way Target names its extra work points, Workpoint2 after
            // Workpoint.
            Point("Workpoint2", sawmill.gameObject, new Vector2(5.5f, -2));
            GizbornTarget<GenerationTarget>(sawmill.gameObject, "Smashed", "Working");
            // 24 + 1 + 1 = 26 s per cycle, with the bolt 0.5 s into Loose.
            Machine<GizbornBallista>("Ballista", "Ballista", world, new Vector2(-6, 4), 24f, "Crank", "Sight", "Loose", LevelObjectEventType.OnTrigger3);

            // level 18's catapult, the mangonel, breaches every free wall at once; its crew calls them out as it trains (the animation's event)
            LevelObject rampart = Thing("Rampart", world, new Vector2(3, -1), "Rampart", null, "Standing", State("Standing"), State("Breached", mend, "Standing"));
            WorkAt(rampart, new Vector2(3, -2), ("Breached", 3f, null));
            Set(GizbornTarget<WallEpics_lvl_18_Target>(rampart.gameObject, "Breached", "Standing"), "statesActions", States("Breached"));
            // a null shot skips Machine's OnState call; 28 + 1 + 1 = 30 s per cycle.
            var mangonel = Machine<CatapultaEpics_lvl_18_Gizborn>("Mangonel", "Mangonel", world, new Vector2(9, 4), 28f, "Stow", "Train", "Bombard", null);
            Set(mangonel, "statesActions", States("Bombard"));
            // CalculateListTargets is a non-public instance method of BaseGizborn, reached by
            // reflection; if the name stops matching, GetMethod returns null and entering Train
            // throws a NullReferenceException.
            OnState(mangonel.GetComponent<LevelObject>(), "Train", 0f, () => typeof(BaseGizborn).GetMethod("CalculateListTargets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(mangonel, null));

            // the trebuchet, while two heroes or more are about, nets one of them: his task is cancelled (see SiegeHero)
            Machine<GizbornTrebuchet>("Trebuchet", "Trebuchet", world, new Vector2(-9, 5), 29.5f, "Haul", "Swing", "Hurl", LevelObjectEventType.STATE_END);

            // the bonuses below take the heroes by index, so the order of HeroNames decides who
            // gets which; the second and third heroes share johnBonus.
            GameObject[] heroPrefabs = Array.ConvertAll(HeroNames, name => SiegeHero(name, prefabs));
            Bonus robinBonus = Bonus<ResourceValueProducerSpeedBonus>("RobinFieldBonus", 10f, "Field", 2f);
            Bonus johnBonus = Bonus<Bonus>("JohnWorkBonus", 10f, null);

            GameObject ui = Root("UI");
            // the canvas and its screenshot key (F5, F6 hides the UI), a developer's tool while cheats are on
            ui.AddComponent<Canvas>();
            ui.AddComponent<Screenshoter>();
            GameObject abilities = Child("Abilities", ui);
            var bonuses = abilities.AddComponent<BonusesContainer>();
            Set(bonuses, "_bonusButtonPrefab", BonusButtonPrefab(prefabs));
            Set(bonuses, "_heroBonuses", new[] { HeroBonus(heroPrefabs[0], robinBonus, 30f), HeroBonus(heroPrefabs[1], johnBonus, 30f), HeroBonus(heroPrefabs[2], johnBonus, 30f) });
            // an empty array rather than null: no bonus on this level is tied to resources.
            Set(abilities.AddComponent<BonusActivator>(), "_bonusByResources", new BonusActivator.BonusByResource[0]);
            HeroesSelection(ui, heroPrefabs, bonuses);

            TooltipAndContextMenu(ui);

            Tutorial(ui);
            var blocked = Child("BlockedPath", ui).AddComponent<BlockedPathDrawer>();
            Set(blocked, "_blockedIcon", Cachable("Blocked", prefabs, "path_blocked"));
            Set(blocked, "_crossIcon", Cachable("Cross", prefabs, "path_cross"));
            Set(blocked, "_freeIcon", Cachable("Free", prefabs, "path_free"));

            Set(Image("Sword", ui, Sprite("sword")).gameObject.AddComponent<SwordResourceIcon>(), "resouce", sword);

            // a click on a burnt building points at the catapult that shot it
            GameObject arrow = Image("ArrowGizborn", prefabs, Sprite("arrow_gizborn")).gameObject;
            Set(arrow.AddComponent<ArrowGizborn>(), "timeLive", 1f);
            Set(Child("GizbornArrow", ui).AddComponent<ArrowPositionShotToGizborn>(), "arrow", arrow.GetComponent<ArrowGizborn>());

            // the level's menu button (Escape presses it when no window is open) opens the pause window
            Window pause = Window<Window>("Pause", ui, out GameObject pausePanel);
            Text("Title", pausePanel, "UI_options");
            Button("Close", pausePanel, "UI_close", pause.Close);
            Button("Menu", ui, null, pause.Show, Sprite("menu")).gameObject.AddComponent<EscapeButton>();
            Windows(ui);

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            // the camera stays inactive while its components are added, so their Awake runs only
            // when Activate switches it on; at z = -10 it sits in front of the scene's 2D
            // positions at z = 0.
            camera.SetActive(false);
            camera.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            Activate(camera, level, world, ui);
        }

        #region [ World ]

        private static LevelObjectStatesList States(params string[] states)
        {
            var list = new LevelObjectStatesList();
            Set(list, "_states", new List<string>(states));
            return list;
        }

        /// <summary>
        /// every hero task costs one Heroes; its key is the lowered name, so "Grind" gives
        /// "task_grind".
        /// </summary>
        private static Task HeroTask(string name) => LevelScene.Task(name, "task_" + name.ToLowerInvariant(), (LevelConfigs.Resource("Heroes"), 1f));

        private static GameObject Hidden(GameObject go)
        {
            // returns its argument, so a deactivated object can be passed on in the same
            // expression.
            go.SetActive(false);
            return go;
        }

        private static void WorkAt(LevelObject levelObject, Vector2 workpoint, params (string state, float time, (Resource, float)? gives)[] states)
        {
            // the first work point is always named "Workpoint"; a call with no states is allowed
            // (SiegeHero passes none).
            Point("Workpoint", levelObject.gameObject, workpoint);
            Work(levelObject, states);
        }

        /// <summary>level_1's hero, seen through its body (hidden when it works or is in bushes), sparkling with an ability.</summary>
        private static GameObject SiegeHero(string name, GameObject prefabs)
        {
            GameObject hero = Hero(name, prefabs);
            // the hero's own sprite is switched off; his picture comes from the Body child, which
            // HeroInvisibility can hide.
            hero.GetComponent<SpriteRenderer>().enabled = false;
            GameObject body = Sprite2D("Body", hero, Vector2.zero, name.ToLowerInvariant());
            hero.AddComponent<BoxCollider2D>();
            var invisibility = hero.AddComponent<HeroInvisibility>();
            Set(invisibility, "arrayGameObject", new[] { body });
            Set(invisibility, "invisibleState", "Work");
            var particles = hero.AddComponent<BonusParticles>();
            Set(particles, "robinParticles", Hidden(Sprite2D("RobinParticles", hero, Vector2.zero, "sparkles_green")));
            Set(particles, "johnParticles", Hidden(Sprite2D("JohnParticles", hero, Vector2.zero, "sparkles_gold")));
            // Hero must give the object a "Load" child; otherwise Find returns null and this line
            // throws.
            hero.transform.Find("Load").gameObject.AddComponent<SpriteFadeEffect>();
            // the trebuchet's target while a path leads to his work point (on him); netted, he is let go a while later
            LevelObject levelObject = hero.GetComponent<LevelObject>();
            // the work point sits at his own origin.
            WorkAt(levelObject, Vector2.zero);
            hero.AddComponent<CircleCollider2D>();
            GizbornTarget<HeroesTarget>(hero, "Caught", "Idle");
            // 5 s after being netted, he runs back to base.
            Delays(levelObject, ("Caught", 5f, "RunToBase"));
            return hero;
        }

        /// <summary>DelayComponentPro: in each state the object waits, then takes the next one.</summary>
        private static void Delays(LevelObject levelObject, params (string state, float delay, string next)[] delays)
        {
            // StateDelay is a non-public nested type, so List<StateDelay> is built at run time;
            // each tuple becomes one StateDelay, from State1 to State2 after Delay seconds. Each
            // call adds its own DelayComponentPro, and every object here gets exactly one call.
            Type stateDelay = typeof(DelayComponentPro).GetNestedType("StateDelay", System.Reflection.BindingFlags.NonPublic);
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(stateDelay));
            foreach ((string state, float delay, string next) in delays)
            {
                list.Add(Value(stateDelay, ("State1", state), ("Delay", delay), ("State2", next)));
            }
            Set(levelObject.gameObject.AddComponent<DelayComponentPro>(), "stateDelays", list);
        }

        /// <summary>ActionOnState: a while after the object takes the state, the action (an animation's event here).</summary>
        private static void OnState(LevelObject levelObject, string state, float delay, UnityEngine.Events.UnityAction action)
        {
            // each call adds its own ActionOnState, so one object may carry several.
            var onState = levelObject.gameObject.AddComponent<ActionOnState>();
            var unityEvent = new UnityEngine.Events.UnityEvent();
            unityEvent.AddListener(action);
            Set(onState, "_event", unityEvent);
            Set(onState, "delay", delay);
            Set(onState, "targetState", state);
        }

        /// <summary>A building the catapult may shoot: it burns until the fire is put out.</summary>
        private static LevelObject Target(string name, GameObject parent, Vector2 position, Task task, Task extinguish, params Vector2[] workpoints)
        {
            LevelObject target = Thing(name, parent, position, name, null, "Standing", State("Standing", task, "Standing"), State("Burning", extinguish, "Standing"));
            // workpoints must hold at least one point, or [0] throws. Standing loops on its task,
            // and Burning is put out back to Standing.
            WorkAt(target, workpoints[0], ("Standing", 8f, null), ("Burning", 2f, null));
            for (int i = 1; i < workpoints.Length; i++)
            {
                // extra points are numbered from 2, so the mill's second point becomes
                // "Workpoint2".
                Point("Workpoint" + (i + 1), target.gameObject, workpoints[i]);
            }
            var buildingTarget = target.gameObject.AddComponent<BuildingTarget>();
            Set(buildingTarget, "stateAction", "Burning");
            Set(buildingTarget, "statesCheckChange", States("Standing"));
            var check = target.gameObject.AddComponent<CheckClickToGizborn>();
            Set(check, "nameState", "Burning");
            // of the machines built here, only the catapult carries the "Gizborn" tag, so the
            // click points at it alone.
            Set(check, "tagCollection", LevelConfigs.Tags("Gizborn"));
            return target;
        }

        /// <summary>A target of a siege machine: hit, it takes the first state; it may be hit again once in the second.</summary>
        private static T GizbornTarget<T>(GameObject go, string hit, string free) where T : BaseGizbornTarget
        {
            var target = go.AddComponent<T>();
            Set(target, "stateAction", hit);
            Set(target, "statesCheckChange", States(free));
            return target;
        }

        /// <summary>A siege machine: it waits, aims (its danger sign shows while it has a target), shoots and waits again; the shot is its animation's event.</summary>
        private static T Machine<T>(string name, string tags, GameObject parent, Vector2 position, float wait, string load, string aim, string shoot, LevelObjectEventType? shot) where T : BaseGizborn
        {
            // the machine starts in its load state.
            LevelObject machine = Thing(name, parent, position, tags, null, load, State(load), State(aim), State(shoot));
            var gizborn = machine.gameObject.AddComponent<T>();
            Set(gizborn, "stateReturn", load);
            Set(gizborn, "stateCheckTarget", aim);
            Set(gizborn, "stateFireHeroes", shoot);
            Set(gizborn, "stateClosedDanger", States(load));
            // the danger sign is closed in the load state; it starts hidden, one unit above the
            // machine.
            Set(gizborn, "dangerSigh", Hidden(Sprite2D("Danger", machine.gameObject, position + Vector2.up, "danger")));
            // one cycle lasts the wait + 2 s, so the catapult's 8 s wait gives a shot every 10 s.
            Delays(machine, (load, wait, aim), (aim, 1f, shoot), (shoot, 1f, load));
            if (shot != null)
            {
                // the event is sent half-way through the 1 s shoot state.
                OnState(machine, shoot, 0.5f, () => machine.DispatchEvent(shot.Value));
            }
            return gizborn;
        }

        private static LevelObject Gate(string name, GameObject parent, Vector2 position, Task mend)
        {
            LevelObject gate = Thing(name, parent, position, "Gate", null, "Closed", State("Closed"), State("Broken", mend, "Closed"));
            // the work point sits on the road at y = -2 below the gate; mending takes 4 s.
            WorkAt(gate, new Vector2(position.x, -2), ("Broken", 4f, null));
            GameObject bars = Sprite2D("Bars", gate.gameObject, position, "gate_bars");
            Set(gate.gameObject.AddComponent<StatedGameObjectsComponent>(), "_states", new List<StatedGameObjectsComponentState> { Make<StatedGameObjectsComponentState>(("_stateName", "Broken"), ("_gameObjects", new[] { bars })) });
            var assign = gate.gameObject.AddComponent<AssignTask>();
            Set(assign, "targetState", "Broken");
            Set(assign, "task", mend);
            // the gate is its own initiator, so the mend task is raised as soon as it turns
            // Broken.
            Set(assign, "taskInitiator", gate);
            var zone = gate.gameObject.AddComponent<ZoneIndicator>();
            Set(zone, "zone", Sprite2D("Zone", gate.gameObject, new Vector2(position.x, -2), "gate_zone").GetComponent<SpriteRenderer>());
            Set(zone, "countZoneFlashing", 2);
            Set(zone, "stateNameClosedZone", "Broken");
            return gate;
        }

        /// <summary>A sentinel looking down: awake a moment after the start, it watches, sleeps a while and watches again; its icon pulses when it acts.</summary>
        private static T Sentinel<T>(string name, GameObject parent, Vector2 position, float sleep, params LevelObject[] watched) where T : SentinelsBase
        {
            LevelObject guard = Thing(name, parent, position, name, null, "Wake", State("Wake"), State("Watch"), State("Sleep"), State("Surprised"));
            GameObject alert = Sprite2D("Alert", guard.gameObject, position + new Vector2(0, 1), "alert");
            var icon = guard.gameObject.AddComponent<IconIndicator>();
            Set(icon, "spriteIcon", alert.GetComponent<SpriteRenderer>());
            // the curve rises from 1 to 1.5 at its midpoint and falls back to 1.
            Set(icon, "curve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.5f), new Keyframe(1f, 1f)));
            var sentinel = guard.gameObject.AddComponent<T>();
            Set(sentinel, "look", ForwardLook.lookDown);
            Set(sentinel, "levelObjectStateToWork", States("Watch"));
            // Sleep and Surprised undo the sentinel's action.
            Set(sentinel, "levelObjectStateUndoAction", States("Sleep", "Surprised"));
            Set(sentinel, "radiusArc", 2.5f);
            // a 45° arc with a 2.5 radius, looking down; the field, the hut, the barn and the
            // chest each lie 1.5 to 2 units straight below their sentinel.
            Set(sentinel, "angleArc", 45f);
            Set(sentinel, "arrayLevelObjectToAction", watched);
            // after 1 s awake, each round is 12 s of watching plus the sleep: 17 s with a 5 s
            // sleep, 22 s with Ketl's 10 s.
            Delays(guard, ("Wake", 1f, "Watch"), ("Watch", 12f, "Sleep"), ("Sleep", sleep, "Watch"));
            return sentinel;
        }

        #endregion
    }
}
