/*
 * Draws one quality group in the inventory tab: a header with the quality name and the total sale
 * value, and a grid of weapon cells. SetItems copies the inventories and rebuilds the group.
 * UpdateViewState replaces all cells, adds up the price, and resizes the group through its
 * LayoutElement. SellItems passes the copied list and the last computed total to the callback the
 * tab supplied.
 */
using HoneyClicker.Interface.Tabs;
using HoneyClicker.Model;
using ScottGarland;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class QualityGroupItem : BaseItem
    {
        public WeaponItem weaponItemPrefab;
        public Transform topPanel;
        public Transform contentRoot;
        public Text qualityName;
        public Text allPrice;

        public int itemSize = 100;
        public int itemSpacing = 6;
        public float bottomSpacing = 15f;
        public int itemsInRow = 5;


        private WeaponQuality quality;
        private List<Inventory> inventories = new List<Inventory>();
        private BigInteger currentSum;
        private TabInventory.SellItems sellItems;


        public void SetItems(TabInventory.SellItems sellItems, WeaponQuality quality,
            ICollection<Inventory> inventories)
        {
            this.sellItems = sellItems;
            this.quality = quality;
            this.inventories.Clear();
            // The inventories are copied into this object's own list, so later changes to the
            // caller's collection do not change what is drawn or sold.
            this.inventories.AddRange(inventories);

            this.UpdateViewState();
        }

        public override void UpdateViewState()
        {
            this.Clear();

            // The total is rebuilt from zero on every redraw. Each inventory adds weapon.price *
            // WEAPON_PRICE_FACTOR times its quantity.
            currentSum = 0;
            foreach (var it in this.inventories)
            {
                WeaponType weapon = GameController.Instance.game.types[it.weaponType];
                WeaponItem child = GameObject.Instantiate(weaponItemPrefab, contentRoot, false);

                child.SetInventory(weapon, it, quality);

                float weaponCost = weapon.price * Game.WEAPON_PRICE_FACTOR;
                currentSum += BigInteger.Multiply(it.quantity, weaponCost, 1000); // итого стоимость оружий
            }

            this.qualityName.text = LocalizationService.SGetTextByKey(quality.name);
            this.allPrice.text = LocalizationService.SGetTextByKey("text_sell") + "\n$" + GameController.UI.FormatValue(currentSum);

            this.RecalcHeight();
        }

        public void SellItems()
        {
            if (sellItems != null)
            {
                // The sum passed on is the one from the last UpdateViewState, not one recomputed
                // at the moment of selling.
                sellItems(this.inventories, currentSum);
                GameController.AUDIO.PlaySell();
            }
        }

        public void RecalcHeight()
        {
            var topPanelRect = this.topPanel.GetComponent<RectTransform>();
            float bottomPrefHeight = topPanelRect.rect.height;

            var childCount = this.contentRoot.childCount;
            // The row count is rounded up. For example, 12 cells with 5 per row give 12 / 5 = 2
            // plus 1 for the remainder, so 3 rows, and the height is the top panel plus 3*100 +
            // 3*6 + 15 = 333.
            var bottomRows = childCount / itemsInRow;
            bottomRows += childCount % itemsInRow == 0 ? 0 : 1;

            bottomPrefHeight += bottomRows * itemSize + bottomRows * itemSpacing + bottomSpacing;

            var layout = this.GetComponent<LayoutElement>();
            layout.preferredHeight = bottomPrefHeight;
        }

        public void Clear()
        {
            // Children are gathered first so the hierarchy is not changed while it is being
            // enumerated. Each is detached before its deferred Destroy, so RecalcHeight counts
            // only the new cells.
            List<Transform> transforms = new List<Transform>();
            foreach (Transform child in this.contentRoot)
            {
                transforms.Add(child);
            }

            transforms.ForEach(child => { child.SetParent(null); GameObject.Destroy(child.gameObject); });
        }

        private void OnDestroy()
        {
            // The callback reference is dropped so this destroyed group no longer holds the tab's
            // handler.
            sellItems = null;
        }
    }
}
