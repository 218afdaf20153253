/*
 * Builds the clicker scene from code by creating GameObjects, adding components to them and
 * filling their inspector fields and click listeners. Build does the top-level layout and calls
 * MainTabs and SecondTabs for the two tab controllers. Both of those use SetTabs for their tab
 * buttons and the row helpers for list templates. Row and cell templates are parented under the
 * Prefabs root, which stays inactive. Each object is made through Make, Add, Label, Button or
 * Progress, so naming and parenting follow one pattern. The Selected and Unselected tints are
 * shared by both tab controllers and the inventory's case tabs.
 */
using System.Collections.Generic;
using HoneyClicker;
using HoneyClicker.Interface;
using HoneyClicker.Interface.Lists;
using HoneyClicker.Interface.Panels;
using HoneyClicker.Interface.Tabs;
using HoneyClicker.Interface.Views;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HoneyClicker.Example
{
    /// <summary>
    /// The game's scene built in code: the objects, their inspector fields and the buttons'
    /// handlers. Everything is built inactive; GameController's object is activated first, since
    /// its Awake loads the game that the UI's Awake reads.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Tint for the active tab: full red, 0.8 green, no blue, opaque. Both tab controllers and
        /// the inventory's case tabs get it.
        /// </summary>
        private static readonly Color Selected = new Color(1, 0.8f, 0, 1);
        /// <summary>
        /// Opaque white, so inactive tabs show their graphics untinted.
        /// </summary>
        private static readonly Color Unselected = new Color(1, 1, 1, 1);

        /// <summary>
        /// Returns the scene's root objects.
        /// </summary>
        public static List<GameObject> Build()
        {
            // Each root starts inactive, so Unity holds back Awake on every component added below
            // until its root is switched on at the end.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject controllerObject = new GameObject("GameController");
            controllerObject.SetActive(false);
            GameObject uiObject = new GameObject("UI");
            uiObject.SetActive(false);

            // GameController, AudioController, AudioSource and AdsHelper all sit on one object.
            // AudioController's Awake finds the AudioSource with GetComponent on that same object.
            GameController controller = controllerObject.AddComponent<GameController>();
            AudioController audio = controllerObject.AddComponent<AudioController>();
            // AudioController plays these four clips with PlayOneShot, so each field is given a
            // clip here.
            audio.clickClip = new AudioClip();
            audio.rankUpClip = new AudioClip();
            audio.sellClip = new AudioClip();
            audio.collectClip = new AudioClip();
            // This must exist before the controller object is activated, or AudioController's
            // Awake gets no source and UpdateVolume cannot set its volume.
            controllerObject.AddComponent<AudioSource>();
            // AdsHelper's Awake passes appKey to the ad service, so the key is set while the
            // object is still inactive.
            controllerObject.AddComponent<AdsHelper>().appKey = "example-app-key";

            UIController ui = uiObject.AddComponent<UIController>();
            // The controller reaches the UI through this field.
            controller.UIController = ui;
            // Switches on the inventory animation in UIController.
            ui.isShowInventoryAnim = true;
            ui.progressMaterial = new Material();
            Transform root = uiObject.transform;

            ResourcesInfo header = Add<ResourcesInfo>("Header", root);
            // Starts empty; the header fills its money text at run time.
            header.mainResoureText = Label("Money", header.transform, "");
            RankViewHolder rank = Add<RankViewHolder>("Rank", header.transform);
            rank.rankImage = Add<RawImage>("RankIcon", rank.transform);
            rank.rankName = Label("RankName", rank.transform, "");
            // The header's rank bar passes false, so it gets no text label, unlike the list rows.
            rank.rankProgress = Progress("RankProgress", rank.transform, false);

            // The Clicker object only groups the hive. The hive's Image gives the ClickerButton
            // something to draw and tint.
            Transform clickerParent = Make("Clicker", root).transform;
            GameObject clickerObject = Make("Hive", clickerParent);
            clickerObject.AddComponent<Image>();
            ui.clickerButton = clickerObject.AddComponent<ClickerButton>();
            // Warm yellow tint used by the clicker button.
            ui.clickerButton.to = new Color(1, 0.9f, 0.5f, 1);
            // Five reusable flying labels under the hive. Each fades toward transparent white,
            // because endColor has alpha 0.
            for (int i = 0; i < 5; i++)
            {
                Label("Flying text", clickerObject.transform, "").gameObject.AddComponent<FlyingText>().endColor = new Color(1, 1, 1, 0);
            }

            MultipleButton multiple = Make("Buy factor", root).AddComponent<MultipleButton>();
            // The "x1" text comes from the Label child that Button adds.
            Button(multiple.gameObject, "x1", multiple.OnClick);

            GameObject tvObject = Make("TV", root);
            tvObject.AddComponent<Image>();
            RewardedVideoTV tv = tvObject.AddComponent<RewardedVideoTV>();
            // An empty label makes Button add no text child; the x2 and timer labels below supply
            // the TV's text instead.
            Button(tvObject, "", tv.OnClickShowVideo);
            tv.x2Text = Label("x2", tvObject.transform, "x2");
            tv.timerText = Label("Timer", tvObject.transform, "");
            ui.rewardedVideoTV = tv;

            string[] upTitles = { "Upgrades", "Achievements" };
            for (int i = 0; i < upTitles.Length; i++)
            {
                // A C# for loop shares one variable across iterations, so the copy gives each
                // lambda its own value. Without it, both buttons would run AnimateUp(2), the value
                // i has after the loop.
                int index = i;
                Button up = Button(Make(upTitles[i], root), upTitles[i], () => ui.AnimateUp(index));
                Text badgeText = Label("Badge", up.transform, "");
                AvailableCounter badge = badgeText.gameObject.AddComponent<AvailableCounter>();
                // Badge type follows the title order: 0 for Upgrades, 1 for Achievements.
                badge.type = i;
                // The red background is a child of the badge text and gets its own Image.
                badge.redBackground = Make("Red background", badgeText.transform);
                badge.redBackground.AddComponent<Image>();
            }

            // SecondTabs takes the UIController because its Back button calls ui.AnimateDown.
            ui.mainTabController = MainTabs(root, prefabs.transform);
            ui.secondTabController = SecondTabs(root, prefabs.transform, ui);

            ui.middle2 = Make("Middle 2", root).transform;
            ui.middle3 = Make("Middle 3", root).transform;
            ui.weaponsPool = Make("Weapons pool", root);
            // Eight RawImage children make up the flying-weapon pool.
            for (int i = 0; i < 8; i++)
            {
                Add<RawImage>("Flying weapon", ui.weaponsPool.transform);
            }

            // Each dialog below is filled while active and then switched off, so it starts hidden
            // once the UI root is activated.
            ui.costPanel = Add<CostPanel>("Cost panel", root);
            Label("Costs", ui.costPanel.transform, "");
            // The Close button sits inside the panel it closes.
            Button(Make("Close", ui.costPanel.transform), "Close", ui.costPanel.Close);
            ui.costPanel.gameObject.SetActive(false);

            RewardedVideoDialog dialog = Add<RewardedVideoDialog>("Rewarded video dialog", root);
            // The question text is fixed here and not looked up through LocalizationService.
            Label("Question", dialog.transform, "Watch a video for x2 income for 10 minutes?");
            Button(Make("Watch", dialog.transform), "Watch", dialog.ShowRewardedVideo);
            Button(Make("Cancel", dialog.transform), "Cancel", dialog.Cancel);
            dialog.gameObject.SetActive(false);
            ui.rewardedVideoDialog = dialog.gameObject;

            NewRankDailog rankDialog = Add<NewRankDailog>("New rank dialog", root);
            // The cast holds because a GameObject created under a RectTransform parent gets a
            // RectTransform itself.
            rankDialog.rotateBackground = (RectTransform)Make("Rays", rankDialog.transform).transform;
            Label("Title", rankDialog.transform, "New rank!");
            rankDialog.rankName = Label("Rank", rankDialog.transform, "");
            rankDialog.rankImage = Add<RawImage>("Rank icon", rankDialog.transform);
            rankDialog.gameObject.SetActive(false);
            ui.rankDailog = rankDialog;

            TutorialScreen tutorial = Add<TutorialScreen>("Tutorial", root);
            Label("Hint", tutorial.transform, "Hold the hive to earn money, buy factories to earn while you are away. Tap to go on.");
            tutorial.gameObject.SetActive(false);
            // UIController keeps the tutorial's GameObject, not the TutorialScreen component.
            ui.firstOpenTutorail = tutorial.gameObject;

            // Prefabs is never activated, so the templates under it keep their Awake from running.
            controllerObject.SetActive(true);
            uiObject.SetActive(true);
            // Program.Main discards this list; the roots are found by their order here: prefabs,
            // controller, UI.
            return new List<GameObject> { prefabs, controllerObject, uiObject };
        }

        /// <summary>
        /// Builds the four-tab bottom controller: two factory tabs, the inventory and the settings.
        /// The titles array and the tab array are matched by index in SetTabs. "Cases" therefore
        /// labels the second factory tab.
        /// </summary>
        private static TabsController MainTabs(Transform root, Transform prefabs)
        {
            TabsController tabs = Add<TabsController>("Main tabs", root);
            string[] titles = { "Factories", "Cases", "Inventory", "Settings" };
            // The panel is a child of the tab controller, so this cast relies on the same
            // RectTransform rule as elsewhere.
            RectTransform panel = (RectTransform)Make("Panel", tabs.transform).transform;
            // One down-anchor template is shared by both factory tabs.
            GameObject downAnchor = Make("Down anchor", prefabs);

            // Each call also makes its own row template and its own unknown-factory template under
            // prefabs.
            TabMonufacture main = FactoryTab("t_main", panel, prefabs, downAnchor);
            TabMonufacture second = FactoryTab("t_second", panel, prefabs, downAnchor);

            TabInventory inventory = Add<TabInventory>("Inventory", panel);
            inventory.tag = "t_inventory";
            inventory.prefabQualityGroupItem = QualityGroup(prefabs);
            // The inventory gets its own down anchor, holding a hidden "No items" label.
            inventory.prefabDownAnchor = Make("Inventory down anchor", prefabs);
            Label("No items", inventory.prefabDownAnchor.transform, "No weapons from this case yet").gameObject.SetActive(false);
            inventory.selectedColor = Selected;
            inventory.unselectedColor = Unselected;
            string[] cases = { "Bronze", "Silver" };
            inventory.caseTabs = new TabCaseGroup[cases.Length];
            for (int i = 0; i < cases.Length; i++)
            {
                int index = i;
                TabCaseGroup caseTab = Add<TabCaseGroup>(cases[i], inventory.transform);
                // Case ids are assigned by position: Bronze gets 201, Silver gets 202.
                caseTab.caseId = 201 + i;
                // The case tab's Image is kept as its background, so the tab can be tinted with
                // the selected or unselected color.
                caseTab.background = caseTab.gameObject.AddComponent<Image>();
                // The index copy lets each case button pass its own position to OnClickTab.
                Button(caseTab.gameObject, cases[i], () => inventory.OnClickTab(index));
                inventory.caseTabs[i] = caseTab;
            }
            inventory.listRoot = Make("List", inventory.transform).transform;

            TabSettings settings = Add<TabSettings>("Settings", panel);
            settings.tag = "t_settings";
            settings.soundToogle = Add<Toggle>("Sound", settings.transform);
            Label("Label", settings.soundToogle.transform, "Sound");
            // The toggle's new value is ignored; OnToggleSound is called on every change.
            settings.soundToogle.onValueChanged.AddListener(isOn => settings.OnToggleSound());
            Button(Make("Rate", settings.transform), "Rate the game", settings.OpenMarket);

            BaseTab[] all = { main, second, inventory, settings };
            // The loop starts at 1, so only the first factory tab stays visible at start.
            for (int i = 1; i < all.Length; i++)
            {
                all[i].gameObject.SetActive(false);
            }
            SetTabs(tabs, panel, titles, all);
            return tabs;
        }

        private static TabsController SecondTabs(Transform root, Transform prefabs, UIController ui)
        {
            TabsController tabs = Add<TabsController>("Second tabs", root);
            RectTransform panel = (RectTransform)Make("Panel", tabs.transform).transform;
            GameObject downAnchor = Make("Down anchor", prefabs);

            // Upgrades stays active as the default tab; only Achievements is hidden below.
            TabUpgrade upgrades = Add<TabUpgrade>("Upgrades", panel);
            upgrades.tag = "t_upgrades";
            // Rows go directly under the tab itself, not under a separate list object.
            upgrades.listRoot = upgrades.transform;
            upgrades.prefabListItem = UpgradeRow(prefabs);
            upgrades.downAnchorPrefab = downAnchor;

            TabAchievements achievements = Add<TabAchievements>("Achievements", panel);
            achievements.tag = "t_achievements";
            achievements.listRoot = achievements.transform;
            achievements.prefabListItem = AchievementRow(prefabs);
            achievements.downAnchorPrefab = downAnchor;
            achievements.gameObject.SetActive(false);

            // The Back button is parented to the controller, not the panel, so it stays outside
            // the sliding tab content.
            Button(Make("Back", tabs.transform), "Back", ui.AnimateDown);
            SetTabs(tabs, panel, new[] { "Upgrades", "Achievements" }, new BaseTab[] { upgrades, achievements });
            // The whole second controller starts hidden.
            tabs.gameObject.SetActive(false);
            return tabs;
        }

        /// <summary>
        /// Wires a tab controller. The titles and the tabs must line up by index, because button i
        /// calls HandleTabClick(i). The number of buttons comes from titles.Length.
        /// </summary>
        private static void SetTabs(TabsController tabs, RectTransform panel, string[] titles, BaseTab[] all)
        {
            tabs.smoothPanel = panel;
            tabs.tabs = all;
            tabs.selectedColor = Selected;
            tabs.unselectedColor = Unselected;
            tabs.tabButtons = new Button[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                int index = i;
                // Buttons are children of the controller beside its panel, and each captures its
                // own index copy.
                tabs.tabButtons[i] = Button(Make(titles[i], tabs.transform), titles[i], () => tabs.HandleTabClick(index));
            }
        }

        /// <summary>
        /// Makes one factory tab. The same string is used as the object's name and as its tag, and
        /// the tab is its own list root.
        /// </summary>
        private static TabMonufacture FactoryTab(string tag, Transform panel, Transform prefabs, GameObject downAnchor)
        {
            TabMonufacture tab = Add<TabMonufacture>(tag, panel);
            tab.tag = tag;
            tab.listRoot = tab.transform;
            tab.prefabListItem = FactoryRow(prefabs);
            tab.downAnchorPrefab = downAnchor;
            tab.unknowItemPrefab = Make("Unknown factory", prefabs);
            // The unknown-factory template shows only this hint text.
            Label("Text", tab.unknowItemPrefab.transform, "??? Buy the last factory to find out more");
            return tab;
        }

        /// <summary>
        /// Template for a factory row. Collect and Info are separate buttons from Buy.
        /// </summary>
        private static ListItemMonufacture FactoryRow(Transform prefabs)
        {
            ListItemMonufacture row = Add<ListItemMonufacture>("Factory row", prefabs);
            row.icon = Add<RawImage>("Icon", row.transform);
            row.buyWhat = Label("Name and price", row.transform, "");
            row.quantity = Label("Quantity", row.transform, "");
            row.product = Label("Product", row.transform, "");
            row.progress = Progress("Progress", row.transform, true);
            // Buy gets an empty label, so the child added next becomes its only text and is kept
            // as buyText.
            row.buttonBuy = Button(Make("Buy", row.transform), "", row.ClickBuy);
            row.buyText = Label("Label", row.buttonBuy.transform, "");
            row.buttonCollect = Button(Make("Collect", row.transform), "Collect", row.ClickCollect);
            Button(Make("Info", row.transform), "Info", row.ClickInfo);
            return row;
        }

        private static ListItemUpgrade UpgradeRow(Transform prefabs)
        {
            ListItemUpgrade row = Add<ListItemUpgrade>("Upgrade row", prefabs);
            row.factoryIcon = Add<RawImage>("Factory icon", row.transform);
            row.typeIcon = Add<RawImage>("Type icon", row.transform);
            row.upgradeName = Label("Name", row.transform, "");
            // BuyButton and a Unity Button share one object. The empty label keeps Button from
            // adding text, and BuyButton's name and price labels take its place.
            row.buttonBuy = Add<BuyButton>("Buy", row.transform);
            Button(row.buttonBuy.gameObject, "", row.ClickBuy);
            row.buttonBuy.productName = Label("Title", row.buttonBuy.transform, "");
            row.buttonBuy.productPrice = Label("Price", row.buttonBuy.transform, "");
            return row;
        }

        private static ListItemAchievement AchievementRow(Transform prefabs)
        {
            ListItemAchievement row = Add<ListItemAchievement>("Achievement row", prefabs);
            row.achieveIcon = Add<RawImage>("Icon", row.transform);
            // Achievement rows call Progress with true, so their bar has a text label, unlike the
            // header's rank bar.
            row.name = Label("Name", row.transform, "");
            row.progress = Progress("Progress", row.transform, true);
            row.collectButton = Button(Make("Collect", row.transform), "Collect", row.OnCollectClick);
            return row;
        }

        /// <summary>
        /// Template for one quality group in the inventory: a 720 by 80 top panel holding the
        /// quality name and a sell button, and a content area for weapon cells.
        /// </summary>
        private static QualityGroupItem QualityGroup(Transform prefabs)
        {
            QualityGroupItem group = Add<QualityGroupItem>("Quality group", prefabs);
            group.gameObject.AddComponent<LayoutElement>();
            group.topPanel = Make("Top panel", group.transform).transform;
            ((RectTransform)group.topPanel).sizeDelta = new Vector2(720, 80);
            group.qualityName = Label("Quality", group.topPanel, "");
            Button sell = Button(Make("Sell", group.topPanel), "", group.SellItems);
            // The total price is shown as the sell button's text.
            group.allPrice = Label("Price", sell.transform, "");
            group.contentRoot = Make("Content", group.transform).transform;

            // The weapon cell is its own template under prefabs, not a child of the group. The
            // group holds it only through weaponItemPrefab.
            WeaponItem cell = Add<WeaponItem>("Weapon cell", prefabs);
            cell.gameObject.AddComponent<Image>();
            cell.weaponIcon = Add<RawImage>("Icon", cell.transform);
            cell.weaponName = Label("Name", cell.transform, "");
            cell.quantity = Label("Quantity", cell.transform, "");
            group.weaponItemPrefab = cell;
            return group;
        }

        /// <summary>
        /// Builds a 300 by 20 bar with an Image fill that the bar moves and a hidden infinity
        /// image. A text label is added only when withText is true.
        /// </summary>
        private static ProgressBar Progress(string name, Transform parent, bool withText)
        {
            ProgressBar bar = Add<ProgressBar>(name, parent);
            ((RectTransform)bar.transform).sizeDelta = new Vector2(300, 20);
            bar.progress = (RectTransform)Make("Fill", bar.transform).transform;
            bar.progress.gameObject.AddComponent<Image>();
            bar.animColor = new Color(1, 1, 0.6f, 1);
            bar.infinityProgress = Add<RawImage>("Infinity", bar.transform);
            bar.infinityProgress.gameObject.SetActive(false);
            if (withText)
            {
                bar.text = Label("Text", bar.transform, "");
            }
            return bar;
        }

        private static GameObject Make(string name, Transform parent)
        {
            // New GameObjects start active, but each one stays inactive in the hierarchy while its
            // root is off.
            GameObject go = new GameObject(name);
            // SetParent uses its default of keeping world position, and every object here starts
            // at the origin.
            go.transform.SetParent(parent);
            return go;
        }

        private static T Add<T>(string name, Transform parent) where T : Component
        {
            // Every component in the scene is created this way: a named child of the parent with
            // one component of type T.
            return Make(name, parent).AddComponent<T>();
        }

        private static Text Label(string name, Transform parent, string text)
        {
            // Labels are Text components on their own child objects, named by the caller.
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        private static Button Button(GameObject go, string label, UnityAction onClick)
        {
            // Adds the Button to an existing object instead of making a child, so the caller
            // chooses what is clicked.
            Button button = go.AddComponent<Button>();
            // An empty string adds no text child; callers rely on this for buttons whose text is
            // set elsewhere.
            if (label.Length > 0)
            {
                Label("Label", go.transform, label);
            }
            // AddListener appends the action, so the same object can gain more listeners later.
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
