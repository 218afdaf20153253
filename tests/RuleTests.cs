/*
 * Checks the controller's rules directly on the game the scene loads: batch costs, buying and
 * upgrades, case collection, offline earnings, number formatting, achievements, ranks and the save
 * round trip. Most tests call GameController.Instance methods and read Game state rather than the
 * screen. Offline tests save, stop and restart with StartController given the seconds away, so
 * their sums follow from a hive paying each 5 seconds and a bronze case filling in 10 seconds for
 * $50. Tests that need a fresh price start a second game with StopGame and StartGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using EngineHost;
using HoneyClicker.Model;
using HoneyClicker.Model.View;
using ScottGarland;
using UnityEngine;
using Xunit;

namespace HoneyClicker.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the game that the scene loads.
    /// </summary>
    public class RuleTests : SceneTest
    {
        /// <summary>
        /// Read anew on each use, since each test starts its own game and controller.
        /// </summary>
        private static GameController Controller
        {
            get { return GameController.Instance; }
        }

        [Fact]
        public void CalcCostsChargesOneFactorStepPerUnit()
        {
            StartGame();
            // For a unit cost of 100, 1 unit costs 100, 3 cost 300 and 10 cost 2100, so the totals
            // are 1, 3 and 21 times the unit price; no costs give an empty result.
            Cost[] unit = { new Cost(0, 100) };
            Assert.Equal("100", Controller.CalcCosts(1, unit, 1.15f)[0].quantity.ToString());
            Assert.Equal("300", Controller.CalcCosts(3, unit, 1.15f)[0].quantity.ToString());
            Assert.Equal("2100", Controller.CalcCosts(10, unit, 1.15f)[0].quantity.ToString());
            Assert.Empty(Controller.CalcCosts(1, new Cost[0], 1.15f));
        }

        [Fact]
        public void BuyingTenAtOnceLeavesTheSamePriceAsTenSingleBuys()
        {
            StartGame();
            Money = 100000;
            Monufacture hive = Game.monufactureDict[3];
            // Ten single buys set the reference price; a fresh game then buys ten at once and must
            // end at the same price.
            for (int i = 0; i < 10; i++)
            {
                Assert.True(Controller.Buy(1, hive));
            }
            string priceAfterSingles = hive.cost[0].quantity.ToString();
            StopGame();

            StartGame();
            Money = 100000;
            hive = Game.monufactureDict[3];
            Assert.True(Controller.Buy(10, hive));
            Assert.Equal(priceAfterSingles, hive.cost[0].quantity.ToString());
            // Ten hives at $10 cost 10 × 21 = $210, and each adds one to the product quantity and
            // to the main achievement.
            Assert.Equal(100000 - 210, Money);
            Assert.Equal("10", hive.productQuantity.ToString());
            Assert.Equal(10UL, Game.achievements[hive.mainAchievementId].curState);
        }

        [Fact]
        public void BuyWithTooLittleMoneyChangesNothing()
        {
            StartGame();
            // $9 is one short of the $10 price, so Buy returns false and leaves money, count and
            // price as they were.
            Money = 9;
            Monufacture hive = Game.monufactureDict[3];
            Assert.False(Controller.Buy(1, hive));
            Assert.Equal(9, Money);
            Assert.Equal("0", hive.quantity.ToString());
            Assert.Equal("10", hive.cost[0].quantity.ToString());
        }

        [Fact]
        public void SingleBuyPaysTheCaseAndCountsTheOpening()
        {
            StartGame();
            Money = 100;
            Monufacture bronze = Game.secondMonufactureDict[201];
            // With true as the third argument, Buy pays one $50 case opening without adding a
            // factory and counts it toward the single-open achievement.
            Assert.True(Controller.Buy(1, bronze, true));
            Assert.Equal(50, Money);
            Assert.Equal("0", bronze.quantity.ToString());
            Assert.Equal(1UL, Game.achievements[bronze.singleOpenAchievementId].curState);
        }

        [Fact]
        public void ClickerUpgradeClampsTheIntervalAndKeepsTheRate()
        {
            StartGame();
            Money = 1000;
            Game.clickSpeed = 0.25f;
            // Halving 0.25 would give 0.125, but the interval is held at 0.2; the increment then
            // grows from 1 to 1.6 so taps still pay 8 per second, as 1 / 0.125 and 1.6 / 0.2 both
            // give.
            Upgrade upgrade = new Upgrade { product = 0, factor = 1, timeFactor = 0.5f, priceFactor = 2, cost = new[] { new Cost(0, 100) } };
            Assert.True(Controller.BuyUpgrade(upgrade));
            Assert.Equal(0.2f, Game.clickSpeed);
            Assert.Equal(1.6f, Game.clickIncrement, 3);
            Assert.Equal(900, Money);
            // priceFactor 2 doubles the next price from 100 to 200, and generation counts the
            // purchase.
            Assert.Equal("200", upgrade.cost[0].quantity.ToString());
            Assert.Equal(1, upgrade.generation);
        }

        [Fact]
        public void FactoryUpgradeChangesFactorAndTimeAndUnknownProductIsRefused()
        {
            StartGame();
            Money = 100000;
            Monufacture hive = Game.monufactureDict[3];
            Controller.Buy(10, hive);
            // Upgrades 103 and 104 act on the hive: its product of 10 rises to 11 and its 5 second
            // cycle drops by 20% to 4 seconds.
            Assert.True(Controller.BuyUpgrade(Game.upgradesDict[103]));
            Assert.True(Controller.BuyUpgrade(Game.upgradesDict[104]));
            Assert.Equal("11", hive.productQuantity.ToString());
            Assert.Equal(4f, hive.time, 3);

            long money = Money;
            // An upgrade for a product the game does not have is refused and costs nothing.
            Upgrade unknown = new Upgrade { product = 99, factor = 2, timeFactor = 1, cost = new[] { new Cost(0, 1) } };
            Assert.False(Controller.BuyUpgrade(unknown));
            Assert.Equal(money, Money);
        }

        [Fact]
        public void CollectRollsOneWeaponPerCaseFromTheCaseTypes()
        {
            StartGame();
            Monufacture bronze = Game.secondMonufactureDict[201];
            bronze.productQuantity = 20;
            // Twenty waiting cases give twenty weapons of the case's types; stored quantities add
            // up to 20, the case count returns to 0, and the money achievement grows by the
            // weapons' prices times WEAPON_PRICE_FACTOR, cut to a whole number.
            List<WeaponType> weapons = Controller.IncrementInventories(bronze);

            Assert.Equal(20, weapons.Count);
            Assert.All(weapons, w => Assert.Contains(w.id, bronze.types));
            BigInteger stored = 0;
            float price = 0;
            foreach (Inventory inventory in Game.inventories.Values)
            {
                stored += inventory.quantity;
            }
            weapons.ForEach(w => price += w.price);
            Assert.Equal("20", stored.ToString());
            Assert.Equal("0", bronze.productQuantity.ToString());
            Assert.Equal(20UL, Game.achievements[ReservedAchievements.TotalInventory].curState);
            Assert.Equal((ulong)(price * Game.WEAPON_PRICE_FACTOR), Game.achievements[ReservedAchievements.TotalMoneyInventory].curState);

            // The hive is not a case factory, and collecting from it throws exactly Exception,
            // since Assert.Throws rejects subclasses.
            Assert.Throws<Exception>(() => Controller.IncrementInventories(Game.monufactureDict[3]));
        }

        [Fact]
        public void OfflineTimePaysWholeCyclesAndFillsCasesUpToCapacity()
        {
            StartGame();
            Money = 1000;
            Monufacture hive = Game.monufactureDict[3];
            hive.quantity = 2;
            hive.productQuantity = 2;
            Game.secondMonufactureDict[201].quantity = 3;
            GameLoader.SaveGame(Game);
            StopGame();

            // Twenty-five seconds away: the hive runs five 5 second cycles paying 2 each (+10) and
            // ends at 0 into its cycle; bronze fills two 10 second cases at $50 each (−100) and is
            // 5 seconds into the next.
            StartController(25);
            Monufacture bronze = Game.secondMonufactureDict[201];
            Assert.Equal(1000 + 5 * 2 - 2 * 50, Money);
            Assert.Equal("2", bronze.productQuantity.ToString());
            Assert.Equal(5f, bronze.curTime, 3);
            Assert.Equal(0f, Game.monufactureDict[3].curTime, 3);
        }

        [Fact]
        public void OfflineCasesStopWhenMoneyRunsOutAndTimeAwayIsCapped()
        {
            StartGame();
            Money = 60;
            Game.secondMonufactureDict[201].quantity = 3;
            GameLoader.SaveGame(Game);
            StopGame();

            // A hundred seconds would allow more cases, but $60 pays for one $50 case only,
            // leaving $10 and one case waiting.
            StartController(100);
            Assert.Equal(10, Money);
            Assert.Equal("1", Game.secondMonufactureDict[201].productQuantity.ToString());

            // Two days away is past the cap, so SecondsFromLastSession returns
            // MAX_BACKGROUND_TIME_SEC.
            PlayerPrefs.SetString(GameLoader.PREFS_LAST_SESSION_TIME, DateTime.UtcNow.AddDays(-2).ToFileTimeUtc().ToString());
            Assert.Equal(GameLoader.MAX_BACKGROUND_TIME_SEC, GameLoader.SecondsFromLastSession());
        }

        [Fact]
        public void NumericalFormatterCutsTwoDecimalsWithASuffix()
        {
            NumericalFormatter formatter = new NumericalFormatter();
            // Numbers below 1000 print whole; above, the value is cut, not rounded, to two
            // decimals with a suffix: 1999 gives 1.99K and 999999 gives 999.99K.
            Assert.Equal("999", formatter.Format(999));
            Assert.Equal("1.23K", formatter.Format(1234));
            Assert.Equal("1.99K", formatter.Format(1999));
            Assert.Equal("5.00M", formatter.Format(5000000));
            Assert.Equal("999.99K", formatter.Format(999999));
            // 10^36 is a thousand Dc, so past the largest suffix the number part keeps growing
            // beyond 999.
            BigInteger big = 1;
            for (int i = 0; i < 36; i++)
            {
                big = big * 10;
            }
            Assert.Equal("1000.00Dc", formatter.Format(big));
        }

        [Fact]
        public void AchievementStopsAtItsLastEdgeAndIsCollectedOnce()
        {
            StartGame();
            Achievement items = Game.achievements[ReservedAchievements.TotalInventory];
            // MaxValue − 1 plus 5 passes the last edge at MaxValue + 4; the next 5 is dropped, so
            // counting stops once the last edge is passed, and the unknown id 99 is ignored
            // without throwing.
            Controller.IncrementAchievement(items.id, items.MaxValue - 1);
            Controller.IncrementAchievement(items.id, 5);
            Controller.IncrementAchievement(items.id, 5);
            Assert.Equal(items.MaxValue + 4, items.curState);
            Controller.IncrementAchievement(99, 1);

            // Pointing curIndex at the last step makes this collect the final one: the achievement
            // becomes unavailable and its row leaves the list, while total money can still be
            // collected.
            items.curIndex = items.Type.Sequence.Length - 1;
            Click("Achievements");
            Click("Collect", "Items collected");
            Assert.False(items.available);
            Assert.False(items.IsAvailable());
            Assert.True(items.Type.Equals(AchievementType.TypeIII));
            Assert.DoesNotContain("Items collected", Host.Screen());
            Click("Collect", "Total money earned");
            Assert.Equal(1, Game.experience);
        }

        [Fact]
        public void ExperienceGivesOneRankPerGainAndStopsAtTheLast()
        {
            StartGame();
            // 14 experience gives only rank 1, costing 3 and leaving 11; one rank is gained per
            // call, so a call with 0 then takes rank 2 for 10 more, leaving 1.
            Controller.IncrementExperience(14);
            Assert.Equal(1, Game.rank.id);
            Assert.Equal(11, Game.experience);
            Controller.IncrementExperience(0);
            Assert.Equal(2, Game.rank.id);
            Assert.Equal(1, Game.experience);

            // At the last rank, extra experience changes nothing, NextRank is null and the rank
            // bar is hidden.
            Game.rank = Game.ranks[Game.ranks.Length - 1];
            Controller.IncrementExperience(1000);
            Assert.Equal(Game.ranks.Length - 1, Game.rank.id);
            Assert.Null(Game.NextRank());
            Assert.False(GameController.UI.GetComponentInChildren<Interface.Panels.RankViewHolder>().rankProgress.gameObject.activeSelf);
        }

        [Fact]
        public void SavedGameLoadsBackTheSameState()
        {
            StartGame();
            Money = 12345;
            Monufacture hive = Game.monufactureDict[3];
            Controller.Buy(3, hive);
            hive.curTime = 1.5f;
            Game.secondMonufactureDict[202].productQuantity = 2;
            Controller.BuyUpgrade(Game.upgradesDict[101]);
            Game.achievements[4].curIndex = 1;
            Game.inventories.Add(5, new Inventory(5, 4));
            Game.rank = Game.ranks[2];
            Game.experience = 4;
            string path = Path.Combine(Application.persistentDataPath, "round_trip");
            GameLoader.Save(Game, path);

            // Load must bring back counters, costs, timers, upgrade generations, achievement
            // progress, inventory, rank and experience, and relink shared objects: the hive's
            // product is the loaded main resource itself, and an upgrade is the same object in
            // upgradesDict and allProducts.
            Game loaded = GameLoader.Load(path);
            Assert.Equal(Game.mainResourceCounter, loaded.mainResourceCounter);
            Assert.Equal(Game.clickIncrement, loaded.clickIncrement);
            Monufacture loadedHive = loaded.monufactureDict[3];
            Assert.Equal(hive.quantity, loadedHive.quantity);
            Assert.Equal(hive.productQuantity, loadedHive.productQuantity);
            Assert.Equal(hive.cost[0].quantity, loadedHive.cost[0].quantity);
            Assert.Equal(1.5f, loadedHive.curTime);
            Assert.Same(loaded.mainResource, loadedHive.product);
            Assert.Equal("2", loaded.secondMonufactureDict[202].productQuantity.ToString());
            Assert.Equal(1, loaded.upgradesDict[101].generation);
            Assert.Same(loaded.upgradesDict[101], loaded.allProducts[101]);
            Assert.Equal(3UL, loaded.achievements[4].curState);
            Assert.Equal(1, loaded.achievements[4].curIndex);
            Assert.Equal("4", loaded.inventories[5].quantity.ToString());
            Assert.Equal(2, loaded.rank.id);
            Assert.Equal(4, loaded.experience);
            Assert.Equal(Game.types.Count, loaded.types.Count);

            // A file holding a serialized rank instead of a game makes Load throw
            // SerializationException.
            using (var file = File.Create(path))
            {
                new BinaryFormatter().Serialize(file, Game.ranks[0]);
            }
            Assert.Throws<SerializationException>(() => GameLoader.Load(path));
        }
    }
}
