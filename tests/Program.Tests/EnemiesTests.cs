using Xunit;

namespace Program.Tests
{
    /// <summary>The enemies in level_2 (siege machines and sentinels) and the level objects they act on, and the rules they rest on.</summary>
    public class EnemiesTests : PlayerTest
    {
        /// <summary>A new player in level_2 with Robin (first to arrive, first sent) and John at base; the catapult aims 8 s after the load.</summary>
        private string Level2()
        {
            // StartAs leaves a named player at the main menu, so the level loads at once.
            StartAs("Robin");
            // The last two waits put 2 s between the load and the end of this setup; the later
            // waits in these tests count on from there.
            return Play("load level_2", "wait 1", "click HeroesSelection/Robin", "click HeroesSelection/John", "click HeroesSelection/Ok", "wait 1");
        }

        [Fact]
        public void Enemies_TheCatapultHitsAFreeBuildingTheFearSentinelCancelsTasksInItsView()
        {
            Level2();
            // Clicking the barn takes no hero: both stay at base (Heroes 2) and Robin stays Idle.
            string sent = Play("click Barn", "wait 0.2");
            Assert.Contains("World/Barn: state Full sprite", sent);
            Assert.Contains("Heroes 2", sent);
            Assert.Contains("World/Robin(Clone): state Idle", sent);

            // This is 2 + 0.2 + 4.7 = 6.9 s after the load. The catapult already aims and shows
            // its danger mark, but it has not fired.
            string aiming = Play("click Tower", "click Well", "wait 4.7");
            Assert.Contains("World/Catapult: state Aim", aiming);
            Assert.Contains("Catapult/Danger: sprite danger", aiming);
            // By 8.2 s the shot has landed and the mill burns.
            string hit = Play("wait 1.3");
            Assert.Contains("World/Mill: state Burning", hit);
            Assert.Contains("World/Tower: state Standing (task queued)", hit);
            // Robin, sent back by the sentinel, went last, to the well: the shot cancels the task there too
            Assert.Contains("World/John(Clone): state Work", hit);
            Assert.Contains("World/Well: state Full sprite", hit);
            Assert.Contains("World/Robin(Clone): state RunToBase", hit);
            Assert.Contains("GizbornArrow/ArrowGizborn(Clone): image arrow_gizborn", Play("click Mill"));
        }

        [Fact]
        public void Catapult_PicksOnlyAFreeTargetAndCancelsItsTask()
        {
            Level2();
            // Robin takes the tower's only work point; the mill has a second one, so it stays free while John works there
            string hit = Play("click Tower", "click Mill", "wait 7");
            Assert.Contains("World/Mill: state Burning sprite", hit);
            Assert.Contains("World/John(Clone): state RunToBase", hit);
            Assert.Contains("World/Tower: state Standing (task queued)", hit);
            Assert.Contains("World/Robin(Clone): state Work", hit);
            // the tower's only work point is taken: a click says so and draws the way there
            string busy = Play("click Tower");
            Assert.Contains("Tooltip/Text: \"There is no path\"", busy);
            Assert.Contains("BlockedPath/Free(Clone)#3: image path_free", busy);
        }

        [Fact]
        public void Machines_BallistaMangonelAndTrebuchetHitTheirTargets_TheSiegeTowerTriggersTheTutorial()
        {
            const string hint = "Left/Text: \"The siege tower rolls up! Mend the gates it breaks.\"";
            Assert.DoesNotContain(hint, Level2());
            // the siege tower rolls up (14 s after the load): its trigger shows the tutorial's hint at the gates
            string rolling = Play("wait 12.4");
            Assert.Contains("World/SiegeTower: state Processing", rolling);
            Assert.Contains(hint, rolling);

            // the ballista smashes the sawmill where Robin chops: the chopping stops; then the mangonel breaches the rampart
            Assert.Contains("World/Sawmill: state Working (task queued)", Play("click Sawmill", "wait 7"));
            // At 26 s after the load the ballista has hit, but the rampart stands until 2.6 s
            // later.
            string smashed = Play("wait 4.6");
            Assert.Contains("World/Sawmill: state Smashed sprite", smashed);
            Assert.Contains("World/Robin(Clone): state RunToBase", smashed);
            Assert.Contains("World/Rampart: state Standing", smashed);
            Assert.Contains("World/Rampart: state Breached", Play("wait 2.6"));

            // both heroes sent to mend, the trebuchet nets one on his way: his task is cancelled, the other's goes on; he is let go later
            string netted = Play("click Sawmill", "click Rampart", "wait 1.4");
            Assert.Matches(@"World/(Robin|John)\(Clone\): state Caught", netted);
            // Exactly one of the two tasks is still queued, whichever hero was netted.
            Assert.Single(new[] { "World/Sawmill: state Smashed (task queued)", "World/Rampart: state Breached (task queued)" }, netted.Contains);
            // Within 5 s the netted hero is let go.
            Assert.DoesNotContain("state Caught", Play("wait 5"));
        }

        [Fact]
        public void ResourceSound_PlaysForAGainAfterASpending()
        {
            Level2();
            // helping the villager in the mud costs a food; the field's next one is a gain, though the count is only back where it was
            Assert.Contains("Food 2,", Play("click Villager"));
            string regained = Play("wait 6.8");
            Assert.Contains("Food 3,", regained);
            Assert.Contains("playing food_up", regained);
        }

        [Fact]
        public void Sentinel_BansOnlyWhatIsInItsViewAndUndoesItWhenItSleeps()
        {
            string watching = Level2();
            Assert.Contains("World/BanGuard: state Watch", watching);
            Assert.Contains("World/Hut: state Ban", watching);
            Assert.Contains("World/Shed: state Ready", watching);
            // At 13 s after the load the sentinel sleeps and the hut's ban is lifted. The shed,
            // out of its view, was never banned.
            string sleeping = Play("wait 11");
            Assert.Contains("World/BanGuard: state Sleep", sleeping);
            Assert.Contains("World/Hut: state Ready", sleeping);
            // Six seconds later, 19 s after the load, it watches again and bans the hut anew.
            Assert.Contains("World/Hut: state Ban", Play("wait 6"));
        }

        [Fact]
        public void LevelObjects_BehaveAsTheirScriptsSay()
        {
            Level2();
            // Hovering the mill sets its highlight to 0.2, and the click on the tower sends Robin
            // off.
            string start = Play("enter Mill", "click Tower", "wait 0.2");
            Assert.Contains("World/Mill: state Standing sprite mill at (-2, -1, 0) rotation (0, 0, 0) scale (1, 1, 1) highlight 0.2", start);
            // Robin runs through the bushes, out of sight; no sword yet, so no sword icon
            Assert.Contains("World/Robin(Clone): state Run", start);
            Assert.DoesNotContain("Robin(Clone)/Body", start);
            Assert.DoesNotContain("UI/Sword", start);

            // work at the tower raises the flag; asking at the barn lifts its roof and makes it glow
            string working = Play("click Barn", "wait 3");
            Assert.Contains("World/Flag: state Raised", working);
            Assert.DoesNotContain("Barn/Roof", working);
            Assert.Contains("World/Barn: state Full sprite barn at (4, -1, 0) rotation (0, 0, 0) scale (1, 1, 1) highlight 1.", working);

            // the siege tower broke a gate: its bars gone, mending asked at once, its zone cleared; the ram reached its last waypoint
            string broken = Play("wait 14");
            Assert.Contains("World/Gate1: state Broken (task queued)", broken);
            Assert.DoesNotContain("Gate1/Bars", broken);
            Assert.Contains("Gate1/Zone: sprite gate_zone at (6, -2, 0) rotation (0, 0, 0) scale (1, 1, 1) alpha 0", broken);
            Assert.Contains("World/Ram: state Ready sprite ram at (2, 5, 0)", broken);
        }
    }
}
