/*
 * Converts a Game to a serializable flat form and back. The constructor turns the game's id-keyed
 * dictionaries into arrays and stores the current rank by id. Parse rebuilds a new Game from these
 * fields and the type, quality and rank configs it is given. It re-keys each list by id, or by
 * weapon type for inventories, and picks the rank by its position in the ranks array.
 */
using System;
using System.Collections.Generic;
using ScottGarland;

namespace HoneyClicker.Model.JsonView
{
    /// <summary>
    /// Saved form of a Game. Types, qualities and ranks are not saved: Parse takes them from the
    /// configs, and the rank is kept by its id.
    /// </summary>
    [Serializable]
    public class GameView
    {
        public Product mainResource;
        public Product secondResource;
        public Product balanceResource;

        /// <summary>
        /// The counters are BigInteger, so they are not limited to the range of a long.
        /// </summary>
        public BigInteger mainResourceCounter;
        public BigInteger balanceResourceCounter;
        public float clickIncrement;
        public float clickSpeed;
        public int bResourceSpeed;
        public float curBResourceTime;

        /// <summary>
        /// These arrays hold the dictionaries' values in the order the dictionaries enumerate them.
        /// </summary>
        public Monufacture[] monufacture;
        public Monufacture[] secondMonufacture;
        public Upgrade[] upgrades;
        public Upgrade[] secondUpgrades;
        public Achievement[] achievements;
        public Inventory[] inventories;

        public int rankId;
        public int experience;

        public GameView(Game game)
        {
            this.mainResource = game.mainResource;
            this.secondResource = game.secondResource;
            this.balanceResource = game.balanceResource;
            this.mainResourceCounter = game.mainResourceCounter;
            this.balanceResourceCounter = game.balanceResourceCounter;
            this.clickIncrement = game.clickIncrement;
            this.clickSpeed = game.clickSpeed;
            this.bResourceSpeed = game.bResourceSpeed;
            this.curBResourceTime = game.curBResourceTime;
            // ToArray returns null for a missing dictionary. This is why Parse checks the second
            // factory and upgrade arrays for null.
            this.monufacture = ToArray(game.monufactureDict);
            this.secondMonufacture = ToArray(game.secondMonufactureDict);
            this.upgrades = ToArray(game.upgradesDict);
            this.secondUpgrades = ToArray(game.secondUpgradesDict);
            this.achievements = ToArray(game.achievements);
            this.inventories = ToArray(game.inventories);
            // Only the id is saved. Parse looks the rank up again in the configs.
            this.rankId = game.rank.id;
            this.experience = game.experience;
        }

        public Game Parse(WeaponType[] types, WeaponQuality[] qualities, Rank[] ranks)
        {
            Game game = new Game();
            game.mainResource = mainResource;
            game.secondResource = secondResource;
            game.balanceResource = balanceResource;
            game.mainResourceCounter = mainResourceCounter;
            game.balanceResourceCounter = balanceResourceCounter;
            game.clickIncrement = clickIncrement;
            game.clickSpeed = clickSpeed;
            game.bResourceSpeed = bResourceSpeed;
            game.curBResourceTime = curBResourceTime;

            // Add throws when two of the three resources share an id, so each resource needs its
            // own id.
            game.allProducts = new Dictionary<int, Product>();
            game.allProducts.Add(mainResource.id, mainResource);
            game.allProducts.Add(secondResource.id, secondResource);
            game.allProducts.Add(balanceResource.id, balanceResource);
            game.FillMonufacture(monufacture, out game.monufactureDict);
            // When there are no second factories, secondMonufactureDict is never assigned.
            if (secondMonufacture != null)
            {
                game.FillMonufacture(secondMonufacture, out game.secondMonufactureDict);
            }
            game.FillUpgrades(upgrades, out game.upgradesDict);
            if (secondUpgrades != null)
            {
                game.FillUpgrades(secondUpgrades, out game.secondUpgradesDict);
            }

            game.achievements = new Dictionary<int, Achievement>();
            foreach (Achievement a in achievements)
            {
                game.achievements.Add(a.id, a);
            }
            game.inventories = new Dictionary<int, Inventory>();
            // Inventories are keyed by their weaponType, not by an id field.
            foreach (Inventory inventory in inventories)
            {
                game.inventories.Add(inventory.weaponType, inventory);
            }

            // Types and qualities come from the configs passed in, not from the save. Duplicate
            // ids in either config make Add throw.
            game.types = new Dictionary<int, WeaponType>();
            foreach (WeaponType t in types)
            {
                game.types.Add(t.id, t);
            }
            game.qualities = new Dictionary<int, WeaponQuality>();
            foreach (WeaponQuality q in qualities)
            {
                game.qualities.Add(q.id, q);
            }
            game.ranks = ranks;
            // The rank is picked by array position, so a rank's id has to match its index. For
            // example, a saved rankId of 3 selects ranks[3].
            game.rank = ranks[rankId];
            game.experience = experience;

            return game;
        }

        private static T[] ToArray<T>(Dictionary<int, T> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }

            // The array is sized from Count and filled by CopyTo in enumeration order.
            T[] result = new T[dictionary.Count];
            dictionary.Values.CopyTo(result, 0);
            return result;
        }
    }
}
