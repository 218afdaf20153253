/*
 * Lists the player's inventory for one selected production case as groups by quality, and lets
 * each group sell its items. A tab click sets the case id and calls UpdateStates, which clears the
 * list root and rebuilds it. Each group gets the OnSellItems delegate. HandleSellItems removes the
 * sold entries, adds the sum to the main resource and rebuilds again.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using HoneyClicker.Interface.Lists;
using HoneyClicker.Model;
using ScottGarland;

namespace HoneyClicker.Interface.Tabs
{
    public class TabInventory : BaseTab
    {

        private int currentTabCaseId = 201;
        public delegate void SellItems(List<Inventory> inventories, BigInteger sum);
        /// <summary>
        /// Delegates are immutable, so each group keeps the invocation list it held when
        /// UpdateStates passed it in.
        /// </summary>
        public SellItems OnSellItems;

        public Transform listRoot;
        public QualityGroupItem prefabQualityGroupItem;
        public GameObject prefabDownAnchor;

        public int curTabIndex = 0;
        public TabCaseGroup[] caseTabs;
        public Color selectedColor;
        public Color unselectedColor;


        private void Awake()
        {
            // Awake runs before OnEnable, so the groups built here get OnSellItems before
            // HandleSellItems is added; the rebuild in OnEnable replaces them.
            SetSelected(curTabIndex, true);
            UpdateStates();
        }
        
        /// <summary>
        /// Replaces BaseTab's refresh, so it rebuilds the groups itself, now with the sell handler.
        /// </summary>
        private void OnEnable()
        {
            OnSellItems += HandleSellItems;
            UpdateStates();
        }
        private void OnDisable()
        {
            OnSellItems -= HandleSellItems;
        }

        public void HandleSellItems(List<Inventory> inventories, BigInteger sum)
        {
            // Removes each sold entry by its weaponType key, not by the Inventory object.
            inventories.ForEach(inventory => GameController.Instance.game.inventories.Remove(inventory.weaponType));

            GameController.Instance.AddMainResource(sum);

            UpdateStates();
        }
        
        
        public override void UpdateStates()
        {
            Clear();

            var monufacture = GameController.Instance.game.secondMonufactureDict[currentTabCaseId];
            var inventories = GameController.Instance.game.inventories;
            var types = GameController.Instance.game.types;

            var qualities = GameController.Instance.game.qualities.Values;
            var groupCount = 0;

            // For example, with three qualities and items in only two of them, two group rows are
            // made, then the anchor.
            foreach (var quality in qualities)
            {
                var inventoryList = new List<Inventory>();
                foreach (var type in monufacture.types)
                {
                    Inventory inventory;
                    if (inventories.TryGetValue(type, out inventory))
                    {
                        // Keeps an item only when its type's quality matches the quality of this
                        // pass.
                        if(types[inventory.weaponType].qualityId == quality.id) 
                        {
                            inventoryList.Add(inventory);
                        }
                    }
                }
                if (inventoryList.Count != 0)
                {
                    var listItem = Instantiate(prefabQualityGroupItem, listRoot, false);
                    listItem.SetItems(OnSellItems, quality, inventoryList);
                    groupCount++;
                }
            }
            // The anchor is always added after the groups. Its children are switched on only when
            // no group was made.
            var downAnchor = Instantiate(prefabDownAnchor, listRoot, false);
            if(groupCount == 0)
            {
                foreach (Transform child in downAnchor.transform)
                {
                    child.gameObject.SetActive(true);
                }
            }  
        }

        public void OnClickTab(int btnIndex)
        {
            // The old tab is deselected before curTabIndex changes, so only one background keeps
            // the selected colour.
            SetSelected(curTabIndex, false);
            curTabIndex = btnIndex;
            SetSelected(curTabIndex, true);

            currentTabCaseId = caseTabs[btnIndex].caseId;
            UpdateStates();

            GameController.AUDIO.PlayClick();
        }

        private void SetSelected(int index, bool isSelected)
        {
            caseTabs[index].background.color = isSelected ? selectedColor : unselectedColor;
        }

        public void Clear()
        {

            var childrenToDestroy = new List<Transform>();
            foreach (Transform child in listRoot)
            {
                childrenToDestroy.Add(child);
            }
            // Unity's Destroy is deferred to the end of the frame, so the old rows stay children
            // of listRoot while the new ones are added.
            childrenToDestroy.ForEach(child => Destroy(child.gameObject));

        }


    }
}
