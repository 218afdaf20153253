/*
 * Base for tabs that show one row per item. SetItems adds a prefab instance for each item, binds
 * it through its BaseListItem component, and ends the list with an optional anchor object.
 * UpdateStates redraws every child that has a BaseItem.
 */
using HoneyClicker.Interface.Lists;
using HoneyClicker.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class BaseListTab<T> : BaseTab
    {
        public Transform listRoot;
        public MonoBehaviour prefabListItem;
        public GameObject downAnchorPrefab;

        public override void UpdateStates()
        {
            for (int i = 0; i < listRoot.childCount; i++)
            {
                // Children without a BaseItem, such as the anchor added by SetItems, are skipped.
                BaseItem item = listRoot.GetChild(i).GetComponent<BaseItem>();
                if (item != null)
                {
                    item.UpdateViewState();   
                }
            }
        }

        public virtual void SetItems(List<T> items)
        {
            foreach (var it in items)
            {
                MonoBehaviour child = GameObject.Instantiate(prefabListItem, listRoot, false);
                child.GetComponent<BaseListItem<T>>().BindItem(it);
            }

            // The anchor is added after the rows only when at least one item was given. SetItems
            // adds to the children already present.
            if (items.Count != 0 && downAnchorPrefab != null)
            {
                GameObject.Instantiate(downAnchorPrefab, listRoot, false);
            }
        }
    }
}
