/*
 * Runs the clicker economy as one persistent scene object that owns the Game model and changes it
 * in response to clicks, purchases, upgrades and elapsed time. Awake loads or creates the game
 * state and, for a loaded save, replays the time spent away through BackgroundRunSimulation. Start
 * hands the model's collections to the UI and fires the first change events, and Update then
 * advances every manufacture's cycle timer and the once-per-second balance income. Purchases pass
 * CheckForBuy before the private Buy deducts anything, so a rejected purchase spends nothing.
 * Changes reach listeners through three delegate fields, achievement counters are bumped along the
 * way, and the state is saved when the application pauses or quits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HoneyClicker.Interface;
using HoneyClicker.Model;
using ScottGarland;

namespace HoneyClicker {
	public class GameController : MonoBehaviour {

		public delegate void ChangedResources(Product product, BigInteger value);
		public delegate void UpdateItemState(Product product);
		public delegate void UpdateRank(Rank cur, Rank next, int exp);

		/// <summary>
		/// Set in Awake. The static UI, AUDIO, ADS and ADS_BOOSTER accessors all dereference it, so
		/// they can't be used before Awake has run.
		/// </summary>
		public static GameController Instance { get; private set; }
		public static UIController UI {
			get { return Instance.UIController; } // Так Банальнее, да и времени нетю
		}
		public static AudioController AUDIO {
			get { return Instance.audioController; } // Так Банальнее, да и времени нетю
		}
		public static AdsHelper ADS {
			get { return Instance.adsHelper; } // Так Банальнее, да и времени нетю
		}
		/// <summary>
		/// Multiplier read from the rewarded-video element of the UI; it scales both click income
		/// and each completed cycle of a non-storable manufacture.
		/// </summary>
		public static float ADS_BOOSTER {
			get {
				return UI.rewardedVideoTV.Booster;
			}
		}

        /// <summary>
        /// Start invokes OnChangeResources and OnUpdateRank without a null check, so both need a
        /// subscriber by the time Start runs.
        /// </summary>
        public ChangedResources OnChangeResources;
        public UpdateItemState OnUpdateItemState;
        public UpdateRank OnUpdateRank;

		public UIController UIController;
        public Game game;
        public bool isLoadGame = true;
        /// <summary>
        /// Purchase multipliers cycled by IncrementMultipleIndex and read through
        /// GetCurrentBuyFactor.
        /// </summary>
        public readonly int[] buyFactors = new int[] { 1, 10, 100};
        public int buyFactorIndex { get; private set; }
        /// <summary>
        /// Fractional click income carried over to the next click, so fractions add up instead of
        /// being dropped.
        /// </summary>
        private float curClickBuffer = 0;

        /// <summary>
        /// When above zero, Awake uses it as the offline time instead of the value reported by
        /// GameLoader.
        /// </summary>
        public float secondsFromLastSession = 0;

        private AudioController audioController;
        private AdsHelper adsHelper;

        /// <summary>
        /// Returns null when no product has this id.
        /// </summary>
        public Product GetProduct(int id) {
            Product value = null;
            game.allProducts.TryGetValue(id, out value);
            return value;
        }


        /// <summary>
        /// Only the integer part is credited and the fraction is kept in curClickBuffer. Example:
        /// clickIncrement 1.5, booster 1: first click value 1.5, adds 1, buffer 0.5; second click
        /// value 2.0, adds 2, buffer 0. The return value is the float including the carried
        /// fraction, not the amount credited.
        /// </summary>
        public float IncrementMainResource() {
            var value = game.clickIncrement * ADS_BOOSTER + curClickBuffer;
            int intValue = (int)value;
            curClickBuffer = value - intValue;

            game.mainResourceCounter += intValue;
            IncrementAchievement(ReservedAchievements.TotalMoney, (ulong)intValue);
            IncrementAchievement(ReservedAchievements.ClickerMoney, (ulong)intValue);

            if (OnChangeResources != null) {
                OnChangeResources(game.mainResource, game.mainResourceCounter);
            }
            return value;
        }

        public void AddMainResource(BigInteger value) {
            game.mainResourceCounter += value;
            // The BigInteger is converted through its string to ulong, so a negative value or one
            // beyond the ulong range makes ulong.Parse throw after the counter has already been
            // increased.
            IncrementAchievement(ReservedAchievements.TotalMoney, ulong.Parse(value.ToString()));

            if (OnChangeResources != null) {
                OnChangeResources(game.mainResource, game.mainResourceCounter);
            }
        }

        public void IncrementResource(Product product, BigInteger value) {
            // Id 0 is the main resource, so only that product counts toward the TotalMoney
            // achievement. The change event is raised only when the model returns a non-null
            // counter.
            BigInteger curCounter = game.IncrementResource(product.id, value);
            if (product.id == 0)
                IncrementAchievement(ReservedAchievements.TotalMoney, ulong.Parse(value.ToString()));

            if (OnChangeResources != null && curCounter != null) {
                OnChangeResources(product, curCounter);
            }
        }

        /// <summary>
        /// Добавляет значение к текущему значению состояния у ачивки с заданным id.
        /// </summary>
        /// <param name="value">aka Delta-шконка</param>
        /// <param name="id">ID ачивки, подробнее смотри в ReservedAchievements</param>
        public void IncrementAchievement(int id, ulong value) {
            Achievement achievement = null;
            // An unknown id is logged and ignored.
            if (!game.achievements.TryGetValue(id, out achievement)) {
                Debug.LogError("Achievement with id " + id + " not found");
                return;
            }
            // Adding stops once the state reaches MaxValue, but the final add isn't clamped:
            // curState 90, MaxValue 100, value 50 gives 140.
            if (achievement.curState >= achievement.MaxValue)
                return;

            achievement.curState += value;
        }

        /// <summary>
        /// At most one rank-up per call, with the surplus kept. Example: experience 80, exp 50,
        /// next rank needs 100: rank advances and experience becomes 30, even if 30 would already
        /// cover the following rank. OnUpdateRank fires on every call, whether or not the rank
        /// changed.
        /// </summary>
        public void IncrementExperience(int exp) {
            game.experience += exp;
            var next = game.NextRank();
            if (next != null && game.experience >= next.exp) {
                game.experience -= next.exp;
                game.rank = next;
                UI.ShowNewRankDialog(game.rank);

                AUDIO.PlayRankUp();

                // A rank-up raises the factor of every first-tier manufacture by 10% and
                // recomputes its productQuantity from quantity and the new factor. Second-tier
                // manufactures are left unchanged.
                foreach(var monufacture in game.monufactureDict.Values) {
                    monufacture.factor *= 1.1f;
                    monufacture.productQuantity = BigInteger.Multiply(monufacture.quantity, monufacture.factor, 1000);
                }
            }
            if (OnUpdateRank != null) {
                OnUpdateRank(game.rank, game.NextRank(), game.experience);
            }
        }

        /// <summary>
        /// Возвращает список свежеиспеченных боеприпасов
        /// </summary>
        public List<WeaponType> IncrementInventories(Monufacture monufacture) {
            if (monufacture.types == null || monufacture.types.Length == 0) {
                throw new Exception("case types is empty!");
            }

            // A type id listed twice in monufacture.types is added twice and weighs twice in
            // priceSum.
            float priceSum = 0;
            List<WeaponType> types = new List<WeaponType> ();

            foreach(var typeId in monufacture.types) {
                types.Add(game.types[typeId]);
                priceSum += game.types[typeId].price;
            }

            // Sorts by descending price. The price difference is scaled by 1000 and truncated, so
            // prices closer than 0.001 compare as equal.
            types.Sort(delegate(WeaponType x, WeaponType y) { return   (int) ((y.price - x.price) * 1000);   });
            List<WeaponType> extraWeapons = new List<WeaponType> ();
            float allPrice = 0;


            for(int i = 0; i < monufacture.productQuantity; i++) {
                int index = 0;
                float sum = 0;
                // Roulette pick: a value in [0, priceSum) is matched to the price band it falls in, so
                // each type's chance is proportional to its price before the index is mirrored
                // below.
                float value = UnityEngine.Random.Range(0, priceSum);
                for(int j = 0; j < types.Count; j++) {
                    float newSum = types[j].price + sum;
                    // A value of exactly 0 matches no band, so index stays 0.
                    if (value > sum && value <= newSum) {
                        index = j;
                        break;
                    }
                    sum += types[j].price;
                }

                // Mirrors the matched band, so the band of the most expensive type picks the
                // cheapest one. Example: prices 30 and 10 sorted as [30,10], priceSum 40: a value
                // of 25 lands in band 0 (0,30], is mirrored to index 1 and yields the price-10
                // type, so the cheaper type is drawn three times out of four.
                index = types.Count - index - 1;

                WeaponType curType = types[index];

                extraWeapons.Add(curType);

                allPrice += curType.price;

                Inventory inventory = null;
                // The first unit of a type creates its inventory entry; later units call Increment
                // on it.
                if (!game.inventories.TryGetValue(curType.id, out inventory)) {
                    inventory = new Inventory(curType.id);
                    game.inventories.Add(curType.id, inventory);
                }
                else {
                    inventory.Increment();
                }
            }


            // The weapon value is only recorded in the TotalMoneyInventory achievement, truncated
            // to ulong; no resource is credited here.
            float money = allPrice * Game.WEAPON_PRICE_FACTOR;
            IncrementAchievement(ReservedAchievements.TotalMoneyInventory, (ulong)money);
            IncrementAchievement(ReservedAchievements.TotalInventory, ulong.Parse(monufacture.productQuantity.ToString()));

            // The collected stock is cleared, so the next call starts from an empty manufacture.
            monufacture.productQuantity = 0;

            // One entry per unit produced, so the same type can repeat.
            return extraWeapons;
        }

        /// <summary>
        /// With isSingle the fixed singleCost is paid, the price of one production cycle used by
        /// storable manufactures; otherwise CalcCosts prices quantity units from the current
        /// prototype cost. Affordability is checked before anything is deducted.
        /// </summary>
        public bool Buy(int quantity, Monufacture monufacture, bool isSingle = false) {
            Cost[] costs = isSingle ? monufacture.singleCost : CalcCosts(quantity, monufacture.cost, monufacture.priceFactor);

            if(costs == null) {
                Debug.LogError("Buy - cost is null!");
                return false;
            }
            else if(CheckForBuy(costs) == false)
                return false;

            Buy(costs);
            if (!isSingle) {
                monufacture.quantity += quantity;
                // The prototype price is raised one factor step per unit bought.
                for (int i = 0; i < quantity; i++) {
                    // upToNextPrice changes the prototype in place, so the next CalcCosts call
                    // starts from the raised price.
                    upToNextPrice(monufacture.cost, monufacture.priceFactor);
                }
                // A storable manufacture's productQuantity is its stock count, not its yield per
                // cycle, so it isn't recomputed.
                if (!monufacture.storable) {
                    monufacture.productQuantity = BigInteger.Multiply(monufacture.quantity, monufacture.factor, 1000);
                }
                if(OnChangeResources != null) {
                    OnChangeResources(monufacture, monufacture.quantity);
                }
                // The event carries the owned count, not a resource balance.
                IncrementAchievement(monufacture.mainAchievementId, (ulong)quantity);
            }
            else {
                if(monufacture.singleOpenAchievementId != -1)
                    IncrementAchievement(monufacture.singleOpenAchievementId, 1);
            }
            return true;
        }

        /// <summary>
        /// Upgrade product 0 means the click itself; any other id must exist in one of the two
        /// manufacture dictionaries. The upgrade's own cost prototype is raised once per purchase
        /// and its generation counted.
        /// </summary>
        public bool BuyUpgrade(Upgrade upgrade) {
            if (CheckForBuy(upgrade.cost) == false)
                return false;
            if(upgrade.product != 0 && !game.monufactureDict.ContainsKey(upgrade.product) && !game.secondMonufactureDict.ContainsKey(upgrade.product)) {
                Debug.LogError("Not found product " + upgrade.product + " for upgrade!");
                return false;
            }

            Buy(upgrade.cost);
            upToNextPrice(upgrade.cost, upgrade.priceFactor);
            upgrade.generation++;
            if(upgrade.product == 0) {
                game.clickIncrement *= upgrade.factor;
                game.clickSpeed *= upgrade.timeFactor;

                // Clamps clickSpeed at 0.2 while keeping income per second. Example: clickSpeed
                // 0.1, clickIncrement 2 gives value 20; after the clamp clickIncrement is 4, and 4
                // / 0.2 is still 20.
                if(game.clickSpeed < 0.2f) {
                    float value = (1 / game.clickSpeed) * game.clickIncrement;
                    game.clickSpeed = 0.2f;
                    game.clickIncrement = value / 5f;
                }
            }
            else {
                Monufacture monufacture;
                if(!game.monufactureDict.TryGetValue(upgrade.product, out monufacture)) {
                    // Falls back to the second-tier dictionary, which the check above guarantees
                    // holds the id.
                    monufacture = game.secondMonufactureDict[upgrade.product];
                }
                monufacture.factor *= upgrade.factor;
                if (!monufacture.storable) {
                    monufacture.productQuantity = BigInteger.Multiply(monufacture.quantity, monufacture.factor, 1000);
                }
                // Scales the length of one production cycle.
                monufacture.time *= upgrade.timeFactor;
                if(OnUpdateItemState != null) {
                    OnUpdateItemState(monufacture);
                }
            }
            return true;
        }

        /**
         * Увеличивает прототип Cost на factor
         * */
        public void upToNextPrice(Cost[] costs, float factor) {
            if (costs == null)
                return;
            foreach (Cost cost in costs) {
                cost.quantity = BigInteger.Multiply(cost.quantity, factor, 1000);
            }
        }

        /// <summary>
        /// Deducts without checking balances, so callers run CheckForBuy first. Id 0 is the main
        /// resource, id 2 the balance resource, and any other id is taken as a first-tier
        /// manufacture whose owned quantity is spent. An id missing from monufactureDict throws
        /// from the dictionary lookup.
        /// </summary>
        private void Buy(Cost[] costs) {
            foreach (Cost cost in costs) {
                BigInteger curValue = null;

                Product product = null;
                if (cost.id == 0) {
                    curValue = game.mainResourceCounter -= cost.quantity;
                    product = game.mainResource;
                }
                else if (cost.id == 2) {
                    curValue = game.balanceResourceCounter -= cost.quantity;
                    product = game.balanceResource;
                }
                else {
                    Monufacture monufacture = game.monufactureDict[cost.id];
                    curValue = monufacture.quantity -= cost.quantity;
                    product = monufacture;
                }

                if (product == null)
                    throw new KeyNotFoundException("Not found product with id " + cost.id);
                if (OnChangeResources != null) {
                    OnChangeResources(product, curValue);
                }
            }
        }

        /// <summary>
        /// Each cost is compared on its own against the full balance, so two costs with the same id
        /// aren't summed. An empty array passes.
        /// </summary>
        public bool CheckForBuy(Cost[] costs) {
            foreach (Cost cost in costs) {
                BigInteger resource = FindResourceCount(cost.id);
                if (cost.quantity > resource) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums factor^j for j from 0 to quantity-1, the price of each successive unit, adding
        /// integer parts and folding the accumulated fractions back in once they exceed 1. Example:
        /// factor 1.5, quantity 3: terms 1, 1.5, 2.25 give integer parts 1+1+2 = 4 with 0.75 left
        /// over, so each cost becomes 4 times its prototype. A quantity of 0 gives zero costs. New
        /// Cost objects are returned and the prototypes are left unchanged.
        /// </summary>
        public Cost[] CalcCosts(int quantity, Cost[] costs, float factor) {
            Cost[] result = new Cost[costs.Length];
            for (int i = 0; i < result.Length; i++) {
                BigInteger allFactor = 0;
                float temp = 0;
                for (int j = 0; j < quantity; j++) {
                    float newFactor = Mathf.Pow(factor, j);
                    int iNewFactor = (int)newFactor;
                    temp += newFactor - iNewFactor;
                    allFactor += iNewFactor;
                    if (temp > 1) {
                        float ceil = Mathf.Ceil(temp);
                        temp -= ceil;
                        allFactor += (int)ceil;
                    }
                }


                result[i] = new Cost(costs[i].id);
                result[i].quantity = BigInteger.Multiply(costs[i].quantity, allFactor);
            }
            return result;
        }

        /// <summary>
        /// Routes ids the same way as the private Buy, so both agree on what each cost id draws
        /// from.
        /// </summary>
        private BigInteger FindResourceCount(int resourceId) {
            BigInteger amount = null;
            if (resourceId == 0) {
                amount = game.mainResourceCounter;
            }
            else if (resourceId == 2) {
                amount = game.balanceResourceCounter;
            }
            else {
                Monufacture prod = game.monufactureDict[resourceId];
                amount = prod.quantity;
            }
            if(amount == null)
                throw new KeyNotFoundException("Not found resource with id " + resourceId);

            return amount;
        }


        /// <summary>
        /// Cycles the index 0, 1, 2, 0 over buyFactors and refreshes the UI states.
        /// </summary>
        public void IncrementMultipleIndex() {
            buyFactorIndex++;
            if (buyFactorIndex >= buyFactors.Length)
                buyFactorIndex = 0;
            UI.UpdateStates();
        }

        public int GetCurrentBuyFactor() {
            return buyFactors[buyFactorIndex];
        }


        /// <summary>
        /// Searches first-tier manufactures before second-tier ones and returns null if neither has
        /// the id.
        /// </summary>
        public Monufacture SearchMonufactory(int id) {
            if (game.monufactureDict.ContainsKey(id))
                return game.monufactureDict[id];
            else if (game.secondMonufactureDict.ContainsKey(id))
                return game.secondMonufactureDict[id];
            return null;
        }


        /*
         * Хитрый метод, позволяющий симулировать работу производств в течении secondsFromLastSession
         * */
        private void BackgroundRunSimulation(float seconds) {
            Debug.Log("Between last run " + seconds);
            foreach (var monufacture in game.monufactureDict.Values) {
                float incrementSeconds = seconds + monufacture.curTime;
                BigInteger incValue = ((int) (incrementSeconds / monufacture.time)) * monufacture.productQuantity;
                monufacture.curTime = monufacture.quantity == 0 ? 0 : incrementSeconds % monufacture.time;
                game.mainResourceCounter += incValue;
            }

            Dictionary<int, int> remainingCycles = new Dictionary<int, int>();
            Dictionary<int, int> freeCapacities = new Dictionary<int, int>();
            int cyclesLeft = 0;
            foreach (var monufacture in game.secondMonufactureDict.Values) {
                float incrementSeconds = seconds + monufacture.curTime;
                int counter = ((int)(incrementSeconds / monufacture.time));
                // A storable manufacture can't run more cycles than its free stock room, quantity
                // minus stock. The conversion goes through a string to int and throws beyond the
                // int range.
                int freeCapacity = int.Parse((monufacture.quantity - monufacture.productQuantity).ToString());
                int minValue = Math.Min(counter, freeCapacity);
                remainingCycles.Add(monufacture.id, minValue);
                freeCapacities.Add(monufacture.id, freeCapacity);
                cyclesLeft += minValue;
            }

            // Cycles are paid one at a time across all second-tier manufactures in turns, so
            // shared resources are split between them instead of going to the first one. The loop
            // ends when no cycles are left or a full pass buys nothing.
            while (cyclesLeft > 0) { 
                int cantBuy = 0;
                foreach (var monufacture in game.secondMonufactureDict.Values) {
                    int curCounter = remainingCycles[monufacture.id];
                    if(curCounter > 0 && Buy(1, monufacture, true)) {
                        monufacture.productQuantity += 1;
                        remainingCycles[monufacture.id] = --curCounter;
                        freeCapacities[monufacture.id]--;
                        cyclesLeft--;
                        // Once a manufacture's cycles are used up, the partial cycle is kept only
                        // if stock room remains; a full store restarts from 0.
                        if (remainingCycles[monufacture.id] == 0) {
                            if(freeCapacities[monufacture.id] > 0) {
                                float incrementSeconds = seconds + monufacture.curTime;
                                monufacture.curTime = (incrementSeconds % monufacture.time);
                            }
                            else {
                                monufacture.curTime = 0;
                            }
                        }
                    }
                    else {
                        cantBuy++;
                    }
                }
                if (cantBuy == game.secondMonufactureDict.Values.Count)
                    break;
            }
        }

		// Use this for initialization
		void Awake () {
            // The first instance becomes the shared Instance, and DontDestroyOnLoad keeps it
            // across scene loads.
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
                Destroy(gameObject);

            DontDestroyOnLoad(gameObject);

            audioController = GetComponent<AudioController>();
            adsHelper = GetComponent<AdsHelper>();

            buyFactorIndex = 0;
            
            if (isLoadGame) {
                // The offline simulation runs only after a successful load; with isLoadGame false
                // a new game comes from GameLoader.InitGame.
                if (GameLoader.LoadGame(out game)) {
                    float seconds = secondsFromLastSession > 0 ? secondsFromLastSession : GameLoader.SecondsFromLastSession();
                    BackgroundRunSimulation(seconds);
                }
            }
            else
                game = GameLoader.InitGame();
        }

        /// <summary>
        /// Relies on Awake having assigned game, which Unity guarantees by calling Awake first.
        /// </summary>
        void Start() {
            UIController.SetMonufacture(new List<Monufacture>(game.monufactureDict.Values));
            UIController.SetSecondMonufacture(new List<Monufacture>(game.secondMonufactureDict.Values));
            UIController.SetUpgrades(new List<Upgrade>(game.upgradesDict.Values));
            UIController.SetAchievements(new List<Achievement> (game.achievements.Values));

            OnChangeResources(game.mainResource, game.mainResourceCounter);
            OnChangeResources(game.balanceResource, game.balanceResourceCounter);
            OnUpdateRank(game.rank, game.NextRank(), game.experience);

        }

        // Update is called once per frame
        void Update() {
            UpdateMonufacture(game.monufactureDict);
            UpdateMonufacture(game.secondMonufactureDict);

            // Balance income ticks about once per second; the timer resets to 0 rather than
            // keeping the overshoot. Example: 0.4 s frames reach 1.2, pay once and lose 0.2.
            game.curBResourceTime += Time.deltaTime;
            if (game.curBResourceTime >= 1.0f) {
                game.curBResourceTime = 0;
                IncrementResource(game.balanceResource, game.bResourceSpeed);
            }
        }

        /// <summary>
        /// Saves only when the application goes into pause, not when it resumes.
        /// </summary>
        void OnApplicationPause(bool isPaused) {
            if (isPaused) {
                GameLoader.SaveGame(game);
            }
        }

        void OnApplicationQuit() {
            GameLoader.SaveGame(game);
        }

        /// <summary>
        /// Non-storable manufactures run continuously and pay boosted yield to their product on
        /// each completed cycle. Storable ones advance only after a cycle has been paid for, add
        /// one unit of stock when it completes, and stop while the stock equals the owned quantity.
        /// </summary>
        private void UpdateMonufacture(Dictionary<int, Monufacture> monufactureDict) {
			foreach (var monufacture in monufactureDict.Values) {
                if(monufacture.quantity == 0)
                    continue;
                
                if(monufacture.storable && monufacture.quantity == monufacture.productQuantity)
                    continue;
                if(!monufacture.storable || (monufacture.storable && monufacture.curTime > 0))
                    monufacture.curTime += Time.deltaTime;
                
                if (monufacture.curTime >= monufacture.time) {
                    // The timer restarts at 0, so time beyond the cycle length is dropped.
                    monufacture.curTime = 0;

                    if(!monufacture.storable) {
                        var productQuantity = BigInteger.Multiply(monufacture.productQuantity, ADS_BOOSTER, 1000);
                        Instance.IncrementResource(monufacture.product, productQuantity);
                    }
                    else {
                        monufacture.productQuantity++;
                        if(OnUpdateItemState != null) {
                            OnUpdateItemState(monufacture);
                        }
                    }
                    
                }
                // A storable manufacture with an idle timer tries to pay singleCost for its next
                // cycle. Setting curTime to 0.01 marks the cycle as paid, so the check above
                // advances it from the next frame.
                if(monufacture.storable && monufacture.curTime == 0 && Buy(1, monufacture, true)) {
                    monufacture.curTime = 0.01f;
                }
            }
        }


    }
}
