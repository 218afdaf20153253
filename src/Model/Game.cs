/*
 * Game model built through Game.Builder. The constructor copies the click and balance settings and
 * registers every resource, Monufacture and Upgrade in one allProducts dictionary keyed by id. It
 * then generates achievements for each Monufacture after the four reserved base ones. It also
 * indexes weapon types and qualities by id and starts at the first rank with zero experience and
 * zero counters. Ids must be unique across all products and within each dictionary, because
 * Dictionary.Add throws on a repeated key.
 */
using System.Collections.Generic;
using UnityEngine;
using ScottGarland;
namespace HoneyClicker.Model
{
    public class Game
    {
        /// <summary>
        /// Tag passed to the Unity logger when IncrementResource cannot find its target.
        /// </summary>
        private static readonly string TAG = "TAG_Game";
        public static readonly float WEAPON_PRICE_FACTOR = 1000;

        public Product mainResource;
        public Product secondResource;
        public Product balanceResource;

        public BigInteger mainResourceCounter;
        public BigInteger balanceResourceCounter;
        public float clickIncrement;
        public float clickSpeed;
        public int bResourceSpeed;
        public float curBResourceTime;

        public Rank rank;
        public int experience;

        public Dictionary<int, Monufacture> monufactureDict;
        public Dictionary<int, Monufacture> secondMonufactureDict;
        public Dictionary<int, Upgrade> upgradesDict;
        public Dictionary<int, Upgrade> secondUpgradesDict;
        public Dictionary<int, Product> allProducts;

        public Dictionary<int, WeaponType> types;
        public Dictionary<int, WeaponQuality> qualities;
        public Rank[] ranks;
        public Dictionary<int, Inventory> inventories;
        public Dictionary<int, Achievement> achievements;

        public Game() { }

        protected Game(Builder builder)
        {
            this.mainResource = builder.mainResource;
            this.secondResource = builder.secondResource;
            this.balanceResource = builder.balanceResource;
            this.clickIncrement = builder.clickIncrement;
            this.clickSpeed = builder.clickSpeed;
            this.bResourceSpeed = builder.bResourceSpeed;
            this.mainResourceCounter = 0;
            this.balanceResourceCounter = 0;
            this.curBResourceTime = 0;  
            // allProducts must exist before FillMonufacture and FillUpgrades run, because both add
            // to it.
            this.allProducts = new Dictionary<int, Product>();
            // The three resources must be non-null and have distinct ids, or these calls throw.
            allProducts.Add(mainResource.id, mainResource);
            allProducts.Add(secondResource.id, secondResource);
            allProducts.Add(balanceResource.id, balanceResource);
            // The first Monufacture list is required. The second is optional, and its dictionary
            // stays null when it is absent.
            FillMonufacture(builder.monufacture, out monufactureDict);
            if (builder.secondMonufacture != null)
            {
                FillMonufacture(builder.secondMonufacture, out secondMonufactureDict);
            }
            this.achievements = new Dictionary<int, Achievement>();
            InitBaseAchievements();
            Achievement a;
            // Generated achievement ids continue from LastFreeId (4), directly after the reserved
            // ones.
            int aId = ReservedAchievements.LastFreeId;
            foreach (Monufacture m in monufactureDict.Values)
            {
                // productId must already be in allProducts. Resources and both Monufacture lists
                // are registered by now, but upgrades are added later, so a productId that names
                // an upgrade throws KeyNotFoundException.
                m.product = allProducts[m.productId];
                a = new Achievement(aId, AchievementType.TypeI.Index, m.name, false);
                a.factoryId = m.id;
                this.achievements.Add(aId, a);
                m.mainAchievementId = aId;
                // First-list entries get no open-cases achievement, which is marked with -1.
                m.singleOpenAchievementId = -1;
                aId++;
            }
            if (secondMonufactureDict != null)
            {
                // Each second-list Monufacture gets two achievements: a main one and one with
                // openCases set. With three first-list entries (ids 4 to 6), the first second-list
                // entry takes 7 and 8.
                foreach (Monufacture m in secondMonufactureDict.Values)
                {
                    m.product = allProducts[m.productId];
                    a = new Achievement(aId, AchievementType.TypeI.Index, m.name, false);
                    a.factoryId = m.id;
                    this.achievements.Add(aId, a);
                    m.mainAchievementId = aId;
                    aId++;
                    a = new Achievement(aId, AchievementType.TypeI.Index, m.name, true);
                    a.factoryId = m.id;
                    this.achievements.Add(aId, a);
                    m.singleOpenAchievementId = aId;
                    aId++;
                }
            }
            // The upgrades list is required, like the first Monufacture list; the second upgrades
            // list is optional.
            FillUpgrades(builder.upgrades, out upgradesDict);
            if (builder.secondUpgrades != null)
            {
                FillUpgrades(builder.secondUpgrades, out secondUpgradesDict);
            }
            // Inventories start empty; only types and qualities are filled from the builder.
            this.inventories = new Dictionary<int, Inventory>();
            this.types = new Dictionary<int, WeaponType>();
            foreach (WeaponType t in builder.types)
            {
                this.types.Add(t.id, t);
            }
            this.qualities = new Dictionary<int, WeaponQuality>();
            foreach (WeaponQuality t in builder.qualities)
            {
                this.qualities.Add(t.id, t);
            }

            // ranks must be non-empty, because the game starts at its first element.
            this.rank = builder.ranks[0];
            this.experience = 0;
            this.ranks = builder.ranks;
        }

        public BigInteger IncrementResource(int resId, BigInteger value)
        {
            // Id 0 adds to the main counter and id 2 to the balance counter. Other ids are looked
            // up in monufactureDict only, so second-list entries fall through.
            if (resId == 0)
            {
                this.mainResourceCounter += value;
                return this.mainResourceCounter;
            }
            if (resId == 2)
            {
                this.balanceResourceCounter += value;
                return this.balanceResourceCounter;
            }

            Monufacture monufacture = null;
            if (monufactureDict.TryGetValue(resId, out monufacture))
            {
                monufacture.quantity += value;
                return monufacture.quantity;
            }

            Debug.unityLogger.LogError(TAG, "Resource for increment not found");
            // Unknown ids are logged as errors and return null, so callers must handle a null
            // result.
            return null;
        }

        public Rank NextRank()
        {
            // Treats rank.id as the rank's position in ranks. With ids 0 to 4 in a five-element
            // array, rank 4 gets null.
            int nextRank = this.rank.id + 1;
            if (nextRank < this.ranks.Length)
            {
                return this.ranks[nextRank];
            }
            return null;
        }

        /// <summary>
        /// Adds each entry to both the new dictionary and allProducts, so a repeated id in either
        /// throws ArgumentException partway through, leaving both partly filled.
        /// </summary>
        public void FillMonufacture(Monufacture[] monufacture, out Dictionary<int, Monufacture> dictionary)
        {
            dictionary = new Dictionary<int, Monufacture>();
            for(int i = 0; i < monufacture.Length; i++)
            {
                dictionary.Add(monufacture[i].id, monufacture[i]);
                allProducts.Add(monufacture[i].id, monufacture[i]);
            }
        }

        /// <summary>
        /// Follows the same pattern as FillMonufacture, for upgrades.
        /// </summary>
        public void FillUpgrades(Upgrade[] upgrades, out Dictionary<int, Upgrade> dictionary)
        {
            dictionary = new Dictionary<int, Upgrade>();
            for (int i = 0; i < upgrades.Length; i++)
            {
                dictionary.Add(upgrades[i].id, upgrades[i]);
                allProducts.Add(upgrades[i].id, upgrades[i]);
            }
        }

        /// <summary>
        /// Fills the reserved ids: the three money achievements use TypeII thresholds and the
        /// inventory count uses TypeIII.
        /// </summary>
        private void InitBaseAchievements()
        {
            this.achievements.Add(ReservedAchievements.TotalMoney, new Achievement(ReservedAchievements.TotalMoney,
                AchievementType.TypeII.Index, "achieve_total_money"));
            this.achievements.Add(ReservedAchievements.ClickerMoney, new Achievement(ReservedAchievements.ClickerMoney,
               AchievementType.TypeII.Index, "achieve_clicker_money"));
            this.achievements.Add(ReservedAchievements.TotalInventory, new Achievement(ReservedAchievements.TotalInventory,
               AchievementType.TypeIII.Index, "achieve_total_inventory"));
            this.achievements.Add(ReservedAchievements.TotalMoneyInventory, new Achievement(ReservedAchievements.TotalMoneyInventory,
               AchievementType.TypeII.Index, "achieve_total_money_inventory"));
        }

        /// <summary>
        /// Fluent builder: each setter stores its values and returns the same builder for chaining,
        /// and Build passes the builder to the protected constructor. The three resources, the
        /// first Monufacture list, upgrades, types, qualities and ranks must all be set before
        /// Build, because the constructor reads them without null checks. The second lists may be
        /// left unset.
        /// </summary>
        public class Builder
        {
            internal Product mainResource;
            internal Product secondResource;
            internal Product balanceResource;
            internal float clickIncrement;
            internal float clickSpeed;
            internal int bResourceSpeed;
            internal Monufacture[] monufacture;
            internal Monufacture[] secondMonufacture;
            internal Upgrade[] upgrades;
            internal Upgrade[] secondUpgrades;
            internal WeaponType[] types;
            internal WeaponQuality[] qualities;
            internal Rank[] ranks;

            public Builder() { }

            public Builder SetMainResource(Product mainResource)
            {
                this.mainResource = mainResource;
                return this;
            }

            public Builder SetSecondResource(Product secondResource)
            {
                this.secondResource = secondResource;
                return this;
            }

            public Builder SetupClicker(float clickIncrement, float clickSpeed)
            {
                this.clickIncrement = clickIncrement;
                this.clickSpeed = clickSpeed;
                return this;
            }

            public Builder SetBalanceResource(Product balanceResource, int bResourceSpeed)
            {
                this.balanceResource = balanceResource;
                this.bResourceSpeed = bResourceSpeed;
                return this; 
            }

            public Builder SetMonufacture(Monufacture[] monufacture)
            {
                this.monufacture = monufacture;
                return this;
            }

            public Builder SetSecondMonufacture(Monufacture[] secondMonufacture)
            {
                this.secondMonufacture = secondMonufacture;
                return this;
            }

            public Builder SetUpgrades(Upgrade[] upgrades)
            {
                this.upgrades = upgrades;
                return this;
            }

            public Builder SetSecondUpgrades(Upgrade[] secondUpgrades)
            {
                this.secondUpgrades = secondUpgrades;
                return this;
            }

            /// <summary>
            /// Weapon types, qualities and ranks are set together in one call.
            /// </summary>
            public Builder SetTypes(WeaponType[] types, WeaponQuality[] qualities, Rank[] ranks)
            {
                this.types = types;
                this.qualities = qualities;
                this.ranks = ranks;
                return this;
            }

            public Game Build()
            {
                return new Game(this);
            }
        }
    }
}
