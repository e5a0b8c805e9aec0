/*
 * Checks the upgrades screen through typed commands: winning gold in a bonus level, spending it on
 * a hero's level, upgrading a hero card from found hidden objects, and refusing an upgrade when
 * gold is short. Profile values are written straight into the active profile before the scenes
 * that read them are opened.
 */
using Belmera.Common.Profiles;
using Profile;
using Xunit;

namespace Program.Tests
{
    /// <summary>Upgrades on the meta screen, and the rule they rest on.</summary>
    public class MetaTests : PlayerTest
    {
        /// <summary>
        /// Needs a started player on the main menu; each scene change gets one second.
        /// </summary>
        private string ToMeta()
        {
            return Play("click Menu/Play", "wait 1", "click Menu/Upgrades", "wait 1");
        }

        [Fact]
        public void Upgrades_CostGoldRaiseTheLevelAndTheMapIsBackAfterward()
        {
            StartAs("Robin");
            // Sets HOB011, HOB012 and HOB013 to 1, three found objects that show later as 3/6 and
            // 3/9.
            for (int i = 1; i <= 3; i++)
            {
                ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("HOB01" + i, 1);
            }
            // the bonus level's two chests pay 50 gold each, the player's once it is won
            string won = Play("load bonus_1", "wait 1", "click HeroesSelection/Robin", "click HeroesSelection/John", "click HeroesSelection/Ok", "wait 2", "click Chest1", "click Chest2", "wait 6");
            Assert.Contains("Win/Found: \"Gold found: 100/100\"", won);
            string meta = Play("click Win/Map", "wait 1", "click Menu/Upgrades", "wait 1");
            Assert.Contains("Meta/Money: \"Your gold: <sprite=\"Gold\" index=0> 100\"", meta);
            Assert.Contains("Robin/Level: \"1/5\"", meta);
            // Going from level 1 to 2 costs all 100 gold, leaving 0, and the next level is priced
            // at 200.
            string bought = Play("click Robin/Upgrade");
            Assert.Contains("Meta/Money: \"Your gold: <sprite=\"Gold\" index=0> 0\"", bought);
            Assert.Contains("Robin/Level: \"2/5\"", bought);
            Assert.Contains("Robin/Effects: \"Work speed +10%\\nDuration: 12 s\\nCooldown: 55 s\"", bought);
            Assert.Contains("Robin/Cost: \"<sprite=\"Gold\" index=0>200\"", bought);
            Assert.Contains("Meta/HobCount: \"3/6\"", bought);
            Assert.Contains("RobinCard/Found: \"3/9\"", bought);
            // With three objects found the card upgrade goes through, giving bonus level 1 and a
            // tooltip of Level 1/3.
            string card = Play("click RobinCard/Upgrade", "enter RobinCard/Found");
            Assert.Contains("RobinCard/BonusLevel: \"1\"", card);
            Assert.Contains("HiddenObjects/Cards: \"1\"", card);
            Assert.Contains("HiddenObjectTooltip/Level: \"Level 1/3\"", card);
            // Back leads to the map scene, not the menu.
            Assert.Contains("scene Map", Play("click Meta/Back", "wait 1"));
        }

        [Fact]
        public void Upgrade_IsRefusedWhenTheGoldIsShort()
        {
            StartAs("Robin");
            // 99 gold is one short of the 100 the first upgrade costs.
            ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("Persistent_Gold", 99);
            Assert.Contains("Robin/Upgrade: button \"Upgrade\" (disabled)", ToMeta());
            // A click on the disabled button changes neither the level nor the gold.
            string refused = Play("click Robin/Upgrade");
            Assert.Contains("Robin/Level: \"1/5\"", refused);
            Assert.Contains("<sprite=\"Gold\" index=0> 99\"", refused);
        }
    }
}
