using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Resources;
using UnityEngine;
using UnityEngine.UI;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The meta screen: the heroes' ability upgrades bought with gold, hidden-object upgrades, and the way back to the map.</summary>
    public static class MetaScene
    {
        /// <summary>
        /// the order ties each hero to its card: cards[i] belongs to Heroes[i].
        /// </summary>
        private static readonly string[] Heroes = { "Robin", "John", "Tuck" };

        public static void Build()
        {
            GameObject root = Root("Meta");
            var ui = root.AddComponent<MetaMenuUI>();
            Button("Back", root, "UI_back", ui.LoadMapScene).gameObject.AddComponent<EscapeButton>();

            var money = Text("Money", root).gameObject.AddComponent<MoneyView>();
            Set(money, "localizationKey", "UI_money");
            Set(money, "moneyResource", LevelConfigs.Resource("Persistent_Gold"));

            GameObject abilities = Child("Abilities", root);
            foreach (string hero in Heroes)
            {
                UpgradeField(hero, abilities);
            }

            Resource hob = LevelConfigs.Resource("HOB");
            var hobCounter = Text("HobCount", root).gameObject.AddComponent<HobCounter>();
            Set(hobCounter, "resource", hob);
            // the count is shown against a fixed total of six.
            Set(hobCounter, "postfix", "/6");

            GameObject hobUpgrades = Child("HiddenObjects", root);
            // each card keeps its sprites in the order item, bonus, head.
            List<Resource> cards = Heroes.Select(hero => Card(hero + "_card", Sprite(hero + "_item"), Sprite(hero + "_bonus"), Sprite(hero + "_head"))).ToList();
            var cardCount = Child("Cards", hobUpgrades).AddComponent<Text>().gameObject.AddComponent<MetaResourceIndicator>();
            Set(cardCount, "resources", cards);
            for (int i = 0; i < Heroes.Length; i++)
            {
                GameObject row = Child(Heroes[i] + "Card", hobUpgrades);
                var view = Text("Found", row).gameObject.AddComponent<PersistentResourceView>();
                Set(view, "titleKey", "UI_hob_upgrade_" + Heroes[i]);
                // the view finds the resource by name, and the button below does the same through
                // currencyString; both use the HOB name.
                Set(view, "resourceName", hob.name);
                Set(view, "subtractUpgrades", true);
                Set(view, "upgradeResource", cards[i]);
                var level = Child("BonusLevel", row).AddComponent<Text>().gameObject.AddComponent<BonusUpgradeResourceIndicator>();
                Set(level, "resource", cards[i]);
                var upgrade = row.AddComponent<UpgradeBonusButton>();
                Set(upgrade, "currencyString", hob.name);
                Set(upgrade, "upgrade", cards[i]);
                // listeners run in the order added: Upgrade first, then both indicators refresh
                // and show the new values.
                Button button = Button("Upgrade", row, "UI_upgrade", upgrade.Upgrade);
                button.onClick.AddListener(level.UpdateResource);
                button.onClick.AddListener(cardCount.UpdateResource);
            }

            GameObject tooltip = Child("HiddenObjectTooltip", root);
            var hobTooltip = tooltip.AddComponent<HiddenObjectTooltip>();
            // four frames, card_frame_0 to card_frame_3.
            Set(hobTooltip, "frames", Enumerable.Range(0, 4).Select(lvl => Sprite("card_frame_" + lvl)).ToArray());
            foreach ((string field, string name) in new[] { ("title", "Title"), ("description", "Description"), ("bonusLevel", "Level") })
            {
                Set(hobTooltip, field, Text(name, tooltip));
            }
            foreach ((string field, string name) in new[] { ("itemIcon", "Item"), ("bonusIcon", "Bonus"), ("headIcon", "Head"), ("frameIcon", "Frame") })
            {
                Set(hobTooltip, field, Image(name, tooltip));
            }
            Activate(root);
        }

        /// <summary>A hero's ability: five levels, the four raises cost gold.</summary>
        private static void UpgradeField(string hero, GameObject parent)
        {
            GameObject go = Child(hero, parent);
            var field = go.AddComponent<UpgradeField>();
            Set(field, "titleKey", "UI_ability_" + hero);
            Set(field, "descriptionKey", "UI_ability_" + hero + "_descr");
            Set(field, "infoKey", "UI_ability_effect");
            // five levels, frame_1 to frame_5, with four costs between them, doubling each time:
            // 100 + 200 + 400 + 800 = 1500 gold from level 1 to level 5.
            Set(field, "frameSprites", Enumerable.Range(1, 5).Select(lvl => Sprite("frame_" + lvl)).ToArray());
            Set(field, "maxLvlBtnSprite", Sprite("max_level"));
            Set(field, "costs", new[] { 100, 200, 400, 800 });
            Set(field, "upgradeResource", LevelConfigs.Resource(hero + "_upgrade"));
            Set(field, "moneyResource", LevelConfigs.Resource("Persistent_Gold"));
            // for levels 0 to 4: the multiplier rises by 10 (0 to 40), the duration from 10 to 18,
            // and the cooldown falls from 60 to 40.
            Set(field, "upgradeInfo", Enumerable.Range(0, 5).Select(lvl => new UpgradeBonusInfo { Multiplier = 10 * lvl, Duration = 10 + 2 * lvl, Cooldown = 60 - 5 * lvl }).ToArray());
            Set(field, "frameImage", Image("Frame", go));
            foreach ((string textField, string name) in new[] { ("levelText", "Level"), ("titleText", "Title"), ("descriptionText", "Description"), ("effectsText", "Effects"), ("costText", "Cost") })
            {
                Set(field, textField, Text(name, go));
            }
            // the button is made here with no action.
            Button("Upgrade", go, "UI_upgrade", null);
        }

        /// <summary>A hero's hidden-object card: its levels bought with hidden objects found, its item, bonus and head pictures.</summary>
        private static Resource Card(string name, params Sprite[] sprites)
        {
            var resource = ScriptableObject.CreateInstance<Resource>();
            resource.name = name;
            // persistent, so the card's level is kept as a persistent resource like
            // Persistent_Gold.
            Set(resource, "_persistent", true);
            Set(resource, "_sprite", sprites);
            return resource;
        }
    }
}
