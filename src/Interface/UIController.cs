/*
 * Central UI hub: it holds the tab controllers, the dialogs and a pool of weapon images, passes
 * model lists into the list tabs and formats prices. Upgrades and achievements are only stored
 * when set. They are bound to their tabs the first time AnimateUp opens the second tab set, so
 * SetUpgrades and SetAchievements must be called before that. isMainTabsShown records which of the
 * two controllers is on screen and decides which one UpdateStates refreshes. Any tab change on
 * either controller resets the clicker button state.
 */
using DG.Tweening;
using HoneyClicker.Model;
using HoneyClicker.Model.View;
using System.Collections.Generic;
using System.Text;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;
using HoneyClicker.Interface.Tabs;
using HoneyClicker.Interface.Views;
using HoneyClicker.Interface.Lists;
using HoneyClicker.Interface.Panels;

namespace HoneyClicker.Interface
{
    public class UIController : MonoBehaviour
    {
        public float animationDuration = 0.4f;

        public NumericalFormatter numericalFormatter;

        public RewardedVideoTV rewardedVideoTV;
        public TabsController mainTabController;
        public TabsController secondTabController;
        public NewRankDailog rankDailog;
        public GameObject rewardedVideoDialog;
        public GameObject firstOpenTutorail;
        public ClickerButton clickerButton;
        public Material progressMaterial;
        public float progressSpeed;
        public Transform middle2;
        public Transform middle3;
        public float inventoryAnimSpeed = 2f;

        public GameObject weaponsPool;
        public bool isShowInventoryAnim = false;
        public CostPanel costPanel;
        
        private int curWeaponPosition = 0;
        private List<RawImage> weaponsImages = new List<RawImage>();

        private List<Upgrade> upgrades;
        private List<Achievement> achievements;
        private bool isMainTabsShown = true;

        private bool isFirstUpgradeInit = true;

        void Awake()
        {
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
            numericalFormatter = new NumericalFormatter();
            // Every direct child of weaponsPool that has a RawImage joins the pool, hidden.
            // Children without one are skipped, so pool indices need not match child indices.
            for (int i=0; i<weaponsPool.transform.childCount; i++)
            {
                RawImage image = weaponsPool.transform.GetChild(i).GetComponent<RawImage>();
                if (image != null)
                {
                    weaponsImages.Add(image);
                    image.gameObject.SetActive(false);
                }
            }
            if (GameLoader.IsFirstOpen())
            {
                firstOpenTutorail.SetActive(true);
            }
        }

        void Update()
        {
            // The offset grows linearly with time; speed 0.5 at 4 s gives 2.0, which scrolls the
            // material's main texture horizontally.
            float offset = Time.time * progressSpeed;
            progressMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0));
        }

        void OnEnable()
        {
            // These subscriptions are removed again in OnDisable, so a disabled UI stops reacting
            // to tab changes.
            mainTabController.OnTabChanged += OnMainTabChanged;
            secondTabController.OnTabChanged += OnSecondTabChanged;
        }

        void OnDisable()
        {
            mainTabController.OnTabChanged -= OnMainTabChanged;
            secondTabController.OnTabChanged -= OnSecondTabChanged;
        }

        public void ShowCost(int id, Cost[] cost)
        {
            // Activated first: the panel's Awake finds its Text and OnEnable subscribes to changes.
            costPanel.gameObject.SetActive(true);
            costPanel.SetCost(id, cost);
        }

        public void SetMonufacture(List<Monufacture> monufactureList)
        {
            // The cast yields null when the tag is missing or the tab is of another type, and
            // SetItems would then throw.
            TabMonufacture tab = mainTabController.GetTabByTag("t_main") as TabMonufacture;
            tab.SetItems(monufactureList);
        }

        public void SetSecondMonufacture(List<Monufacture> monufactureList)
        {
            TabMonufacture tab = mainTabController.GetTabByTag("t_second") as TabMonufacture;
            tab.SetItems(monufactureList);
        }

        public void SetUpgrades(List<Upgrade> upgrades)
        {
            // Only stored here; AnimateUp hands the list to its tab on the first run.
            this.upgrades = upgrades;
        }

        public void SetAchievements(List<Achievement> achievements)
        {
            this.achievements = achievements;
        }

        public void ShowNewRankDialog(Rank rank)
        {
            rankDailog.SetRank(rank);
        }

        public void UpdateStates()
        {
            // Only the controller on screen is refreshed; the hidden one keeps its last state
            // until it is shown.
            if (isMainTabsShown)
            {
                mainTabController.UpdateStates();
            }
            else
            {
                secondTabController.UpdateStates();
            }
        }

        public void AnimateInventory(Vector3 from, List<WeaponType> inventories)
        {

            if (!isShowInventoryAnim)
            {
                return;
            }
            // index counts the images launched in this call and sets each one's start delay, 0.1 s
            // apart.
            int index = 0;
            foreach (WeaponType type in inventories)
            {
                // curWeaponPosition walks the pool as a ring, continuing where the previous call
                // stopped.
                RawImage image = weaponsImages[curWeaponPosition];
                // An image that is still active is mid-flight, so launching stops here instead of
                // reusing it.
                if (image.gameObject.activeInHierarchy)
                {
                    break;
                }
                image.texture = GameLoader.LoadWeaponTexture(type.id);
                image.transform.position = from;
                RectTransform rect = image.GetComponent<RectTransform>();
                // Each image flies from the source to middle2 and then on to middle3, taking half
                // of inventoryAnimSpeed per leg. It becomes visible only when its delayed tween
                // starts and hides at the end.
                rect.DOAnchorPos(middle2.position, inventoryAnimSpeed / 2).
                    OnStart(() => { image.gameObject.SetActive(true); }).
                    OnComplete(() => { rect.DOAnchorPos(middle3.position, inventoryAnimSpeed / 2). OnComplete(()=> { image.gameObject.SetActive(false); }); }).
                    SetDelay(index * 0.1f);
                index ++;
                curWeaponPosition++;
                if (curWeaponPosition >= weaponsImages.Count)
                {
                    curWeaponPosition = 0;
                }
                // About three quarters of the pool at most is used per call: with 8 images the
                // limit is 6, so the loop stops after the 7th image.
                if (index > weaponsImages.Count * 0.75)
                {
                    break;
                }
            }
        }

        private void OnMainTabChanged(string tag)
        {
            clickerButton.ChangeState(false);
        }

        private void OnSecondTabChanged(string tag)
        {
            clickerButton.ChangeState(false);
        }

        public void AnimateDown()
        {
            GameController.AUDIO.PlayClick();
            // There is no animation guard here: the main set is shown and the second set hidden at
            // once.
            isMainTabsShown = true;
            mainTabController.gameObject.SetActive(true);
            secondTabController.gameObject.SetActive(false);
        }

        public void AnimateUp(int tabIndex) {
            // Returns when the second set is already shown, so tabIndex has no effect in that
            // case.
            if (!isMainTabsShown)
            {
                return;
            }
            isMainTabsShown = false;
            mainTabController.gameObject.SetActive(false);
            secondTabController.gameObject.SetActive(true);
            // The click runs after the controller is activated and is subject to that controller's
            // animation guard.
            secondTabController.HandleTabClick(tabIndex);
            // This block runs once, so the upgrades and achievements tabs receive their items only
            // the first time the second set opens.
            if (isFirstUpgradeInit)
            {
                isFirstUpgradeInit = false;
                TabUpgrade upgradesTab = secondTabController.GetTabByTag("t_upgrades") as TabUpgrade;
                upgradesTab.SetItems(upgrades);
                TabAchievements achievementsTab = secondTabController.GetTabByTag("t_achievements") as TabAchievements;
                achievementsTab.SetItems(achievements);
            }
        }

        public string FormatValue(BigInteger value)
        {
            return numericalFormatter.Format(value);
        }

        public string MakePriceFor(int quantity, Cost[] costs, float factor)
        {
            // Null or empty costs give "$0" without calling CalcCosts.
            if (costs == null || costs.Length == 0)
            {
                return "$0";
            }
            // Only the first computed cost appears in the text, prefixed with "$"; any further
            // cost entries are left out.
            Cost[] calcCosts = GameController.Instance.CalcCosts(quantity, costs, factor);
            StringBuilder builder = new StringBuilder();
            builder.Append("$");
            builder.Append(FormatValue(calcCosts[0].quantity));
            return builder.ToString();
        }

        public string MakePriceFor(Cost[] costs)
        {
            // Single-unit price: quantity 1 and factor 1.
            return MakePriceFor(1, costs, 1);
        }
    }
}
