/*
 * Plays the game through its drawn screen as a player would: each test starts a game, clicks
 * controls by their label, holds or waits, and then checks the screen text and the game state
 * together. Money is set directly to skip earning, and timings rest on cycles these tests pin
 * down, such as a hive paying once every 5 seconds. Screen checks and state checks sit side by
 * side, so a drawn label and the value behind it are held to the same rule.
 */
using System;
using System.IO;
using EngineHost;
using HoneyClicker.Interface.Panels;
using HoneyClicker.Model;
using UnityEngine;
using Xunit;

namespace HoneyClicker.Tests
{
    /// <summary>
    /// One test a job, played through the scene as a player would.
    /// </summary>
    public class JobTests : SceneTest
    {
        [Fact]
        public void NewGameShowsTutorialMoneyRankAndFirstFactory()
        {
            StartGame();
            string screen = Host.Screen();
            Assert.Contains("$0", screen);
            Assert.Contains("Newcomer", screen);
            Assert.Contains("Hive $10", screen);
            // Locked factories show only as ??? with a hint, so the Apiary name must not appear
            // yet.
            Assert.Contains("??? Buy the last factory", screen);
            Assert.DoesNotContain("Apiary", screen);

            // A click right after the tutorial opens leaves it up; one made after a 2 second wait
            // closes it.
            Click("Hold the hive");
            Assert.Contains("Hold the hive", Host.Screen());
            Host.Wait(2);
            Click("Hold the hive");
            Assert.DoesNotContain("Hold the hive", Host.Screen());
        }

        [Fact]
        public void HoldingTheClickerEarnsMoneyUntilReleased()
        {
            StartGame();
            Host.Hold(Control("Hive"), 3);
            Assert.Contains("+$1.00", Host.Screen());
            long earned = Money;
            // Three seconds of holding at $1 a tap is checked as a range of five or six taps, not
            // an exact count.
            Assert.InRange(earned, 5, 6);
            // The 2 second wait after the release adds nothing, so earning stops with the hold.
            Host.Wait(2);
            Assert.Equal(earned, Money);
            // Tap earnings count toward both the clicker money and the total money achievements.
            Assert.Equal((ulong)earned, Game.achievements[ReservedAchievements.ClickerMoney].curState);
            Assert.Equal((ulong)earned, Game.achievements[ReservedAchievements.TotalMoney].curState);
        }

        [Fact]
        public void BuyFactorCyclesAndBuyPaysTheBatch()
        {
            StartGame();
            // $5 is below the hive's $10 price, so the click buys nothing and the count stays 0.
            Money = 5;
            Click("Buy x1");
            Assert.Equal("0", Game.monufactureDict[3].quantity.ToString());
            Money = 10;
            Click("Buy x1");
            Assert.Equal(0, Money);
            Assert.Contains("Hive $11", Host.Screen());

            // The buy factor button shows the current factor, and each click steps it x1 to x10 to
            // x100 and back to x1.
            Click("x1");
            Click("x10");
            Assert.Equal(100, GameController.Instance.GetCurrentBuyFactor());
            Click("x100");
            Assert.Equal(1, GameController.Instance.GetCurrentBuyFactor());
            // One step from x1 sets x10 for the batch buy below.
            Click("x1");
            Money = 1000;
            Click("Buy x10");
            Assert.Equal("11", Game.monufactureDict[3].quantity.ToString());
            // Ten hives at the $11 price cost 11 × 21 = $231, since a batch of ten charges 21
            // times the unit price, as the rule tests check for CalcCosts; the count goes from 1
            // to 11.
            Assert.Equal(1000 - 11 * 21, Money);
        }

        [Fact]
        public void OwnedFactoryPaysEachCycle()
        {
            StartGame();
            Money = 10;
            Click("Buy x1");
            // Nothing is paid before the 5 second cycle ends; after 5.1 seconds one $1 payment has
            // come, and the countdown restarts, its 4.9 seconds left shown truncated as 0:04.
            Host.Wait(4);
            Assert.Equal(0, Money);
            Assert.Contains("0:00", Host.Screen());
            Host.Wait(1.1f);
            Assert.Equal(1, Money);
            Assert.Contains("0:04", Host.Screen());
        }

        [Fact]
        public void CaseFactoryFillsAndCollectTurnsCasesIntoWeapons()
        {
            StartGame();
            Money = 1000;
            OpenTab("Cases");
            Assert.Contains("Bronze Case $500", Host.Screen());
            Click("Buy x1");
            Assert.Equal(450, Money);
            // Once Bronze is owned, Silver Case is listed, its $5000 price written as $5.00K.
            Assert.Contains("Silver Case $5.00K", Host.Screen());
            // A bronze case fills in 10 seconds, so after 10.1 seconds one is waiting.
            Host.Wait(10.1f);
            Monufacture bronze = Game.secondMonufactureDict[201];
            Assert.Equal("1", bronze.productQuantity.ToString());

            // Collect turns each waiting case into one weapon of one of the case's own types and
            // counts it toward the total inventory achievement.
            Click("Collect");
            Assert.Equal("0", bronze.productQuantity.ToString());
            Assert.Single(Game.inventories);
            Assert.Contains(Game.inventories.Keys, id => Array.IndexOf(bronze.types, id) >= 0);
            Assert.Equal(1UL, Game.achievements[ReservedAchievements.TotalInventory].curState);
            // The collected weapon is shown from the weapons pool and hidden again within 2.5
            // seconds.
            Assert.True(GameController.UI.weaponsPool.transform.GetChild(0).gameObject.activeSelf);
            Host.Wait(2.5f);
            Assert.False(GameController.UI.weaponsPool.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void InventoryGroupsByQualityAndSellsAGroup()
        {
            StartGame();
            // Inventory takes the weapon id and a quantity: three of weapon 1 and one of weapon 2,
            // each group with its own sell button.
            Game.inventories.Add(1, new Inventory(1, 3));
            Game.inventories.Add(2, new Inventory(2, 1));
            OpenTab("Inventory");
            string screen = Host.Screen();
            Assert.Contains("Common", screen);
            Assert.Contains("Pistol Sand", screen);
            Assert.Contains("Sell $60", screen);
            Assert.Contains("Sell $50", screen);

            // Selling the $60 group pays $60 and removes weapon 1 and its Pistol row entirely.
            Click("Sell $60");
            Assert.Equal(60, Money);
            Assert.False(Game.inventories.ContainsKey(1));
            Assert.DoesNotContain("Pistol", Host.Screen());
            // With both sold the list shows its empty message, and the Silver case list is empty
            // too.
            Click("Sell $50");
            Assert.Contains("No weapons from this case yet", Host.Screen());
            Click("Silver");
            Assert.Contains("No weapons from this case yet", Host.Screen());

            // A weapon added while the upgrades panel is open shows once Back returns, so the list
            // is redrawn on return.
            Click("Upgrades");
            Game.inventories.Add(6, new Inventory(6, 1));
            Click("Back");
            Assert.DoesNotContain("No weapons from this case yet", Host.Screen());
            Click("Sell");
            Assert.False(Game.inventories.ContainsKey(6));
        }

        [Fact]
        public void UpgradesListOwnedFactoriesAndBuyingOneChangesTheFactor()
        {
            StartGame();
            Money = 10;
            Click("Buy x1");
            Money = 150;
            Host.Frame();
            // The badge reads 3 with one hive and $150, and 1 once $100 of it is spent; Host.Frame
            // lets it catch up after Money is set.
            Assert.Contains("Upgrades / 3", Host.Screen());

            Click("Upgrades");
            string screen = Host.Screen();
            Assert.Contains("Hive +15% income", screen);
            Assert.Contains("Hive -20% time", screen);
            Assert.Contains("Money -20% time", screen);
            Assert.DoesNotContain("Apiary", screen);
            // Money upgrades act on the tap: +50% income raises the $1 tap to 1.5 and costs $100.
            Click("Buy", "Money +50% income");
            Assert.Equal(1.5f, Game.clickIncrement);
            Assert.Equal(50, Money);
            Assert.Contains("Upgrades / 1", Host.Screen());
        }

        [Fact]
        public void CollectingAReachedAchievementGivesExperience()
        {
            StartGame();
            // A total of 120 passes the first edge of 100, so the achievement can be collected.
            Game.achievements[ReservedAchievements.TotalMoney].curState = 120;
            Host.Frame();
            Assert.Contains("Achievements / 1", Host.Screen());
            Click("Achievements");
            Assert.Contains("120 / 100", Host.Screen());

            // Collecting gives 1 experience and moves the target to the next edge, 10.00K, leaving
            // Collect disabled until then.
            Click("Collect", "Total money earned");
            Assert.Equal(1, Game.experience);
            Assert.Contains("120 / 10.00K", Host.Screen());
            Assert.Contains("Collect (disabled)", Host.Screen());
            ProgressBar rankBar = GameController.UI.GetComponentInChildren<RankViewHolder>().rankProgress;
            Assert.Equal(100, rankBar.progress.sizeDelta.x, 1);
        }

        [Fact]
        public void RankUpShowsTheDialogAndRaisesFactories()
        {
            StartGame();
            // From 2 experience, the 1 point this collect gives reaches rank 1, Apprentice, which
            // raises the hive factor to 1.1.
            Game.experience = 2;
            Game.achievements[ReservedAchievements.TotalMoney].curState = 100;
            Click("Achievements");
            Click("Collect", "Total money earned");
            Assert.Equal(1, Game.rank.id);
            Assert.Equal(1.1f, Game.monufactureDict[3].factor, 3);
            // The rank name is sought only in the text before the dialog title, so it must be on
            // the main screen, not just in the dialog.
            Assert.Contains("Apprentice", Host.Screen().Substring(0, Host.Screen().IndexOf("New rank!")));

            // As with the tutorial, the dialog stays on an early click and closes on one after 2
            // seconds.
            Click("New rank!");
            Assert.Contains("New rank!", Host.Screen());
            Host.Wait(2);
            Click("New rank!");
            Assert.DoesNotContain("New rank!", Host.Screen());
        }

        [Fact]
        public void WatchedVideoDoublesTapsAndIncome()
        {
            StartGame();
            // The x2 offer is hidden at start and appears by 10 seconds in; Cancel closes it
            // without a boost.
            Assert.DoesNotContain("x2", Host.Screen());
            Host.Wait(10);
            Click("x2");
            Click("Cancel");
            Assert.DoesNotContain("Watch", Host.Screen());

            Click("x2");
            // Watch starts a 10 minute boost, here at 9:59; taps then give $2, and a new hive pays
            // $2 in its first 5 second cycle.
            Click("Watch");
            Assert.Contains("9:59", Host.Screen());
            Host.Hold(Control("Hive"), 1);
            Assert.Contains("+$2.00", Host.Screen());
            Money = 10;
            Click("Buy x1");
            Host.Wait(5.1f);
            Assert.Equal(2, Money);
        }

        [Fact]
        public void SoundToggleIsSavedAndRateOpensTheStore()
        {
            StartGame();
            OpenTab("Settings");
            // Turning sound off sets the AudioSource volume to 0, and the setting survives a stop
            // and restart.
            Click("Sound");
            Assert.Contains("Sound (off)", Host.Screen());
            Assert.Equal(0, GameController.Instance.GetComponent<AudioSource>().volume);

            // OpenURL only prints the address, so output is captured by swapping Console.Out, and
            // it is restored before the assert so a failure cannot leave it swapped.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Click("Rate the game");
            Console.SetOut(console);
            Assert.Contains("store/apps/details", output.ToString());

            StopGame();
            StartGame();
            Assert.Equal(0, GameController.Instance.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void QuitSavesAndTheNextStartPaysTheTimeAway()
        {
            StartGame();
            Money = 10;
            Click("Buy x1");
            Money = 100;
            Host.Pause();
            Assert.True(File.Exists(GameLoader.GAME_DATA_FILE));
            Host.Quit();
            StopGame();

            // The last session time is stored as a file-time string; moving it back 60 seconds
            // gives twelve 5 second cycles of one hive, so $100 becomes $112.
            PlayerPrefs.SetString(GameLoader.PREFS_LAST_SESSION_TIME, DateTime.UtcNow.AddSeconds(-60).ToFileTimeUtc().ToString());
            StartGame();
            Assert.Equal("1", Game.monufactureDict[3].quantity.ToString());
            Assert.Equal(112, Money);
            Assert.Contains("$112", Host.Screen());
        }

        [Fact]
        public void InfoButtonShowsTheCostsUntilClosed()
        {
            StartGame();
            // The info panel lists the hive cost, money 10, and follows the price to 11 after a
            // buy until Close.
            Click("Info");
            Assert.Contains("money 10", Host.Screen());
            Money = 10;
            Click("Buy x1");
            Assert.Contains("money 11", Host.Screen());
            Click("Close");
            Assert.DoesNotContain("money 11", Host.Screen());
        }

        [Fact]
        public void TabsSlideAndUpButtonsOpenTheSecondTabs()
        {
            StartGame();
            Click("Cases");
            Click("Inventory");
            Host.Wait(1);
            // After the slide the cases list is showing and the factory list is gone, even with
            // Inventory clicked right after Cases.
            Assert.Contains("Bronze Case $500", Host.Screen());
            Assert.DoesNotContain("Hive $10", Host.Screen());

            OpenTab("Upgrades");
            Assert.Contains("Money +50% income", Host.Screen());
            Assert.DoesNotContain("Bronze Case", Host.Screen());
            // Back from Upgrades returns to the cases list rather than to the factories.
            Click("Back");
            Assert.Contains("Bronze Case $500", Host.Screen());
            Click("Achievements");
            Assert.Contains("Total money earned", Host.Screen());
        }
    }
}
