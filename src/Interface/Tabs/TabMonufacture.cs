/*
 * Builds a list of Monufacture entries, with one bound list item per entry, and appends a
 * placeholder when the last entry still has zero quantity. UpdateStates hides that placeholder
 * once the last entry gains any quantity, so it has nothing to hide until SetItems has run.
 */
using HoneyClicker.Interface.Lists;
using HoneyClicker.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace HoneyClicker.Interface.Tabs
{
    public class TabMonufacture : BaseListTab<Monufacture>
    {
        public GameObject unknowItemPrefab;
        private GameObject unknownItem;
        private Monufacture lastMonufacture;

        public override void UpdateStates()
        {
            base.UpdateStates();

            // Hiding is one-way: nothing here shows the placeholder again. The reference stays
            // null when SetItems added no placeholder.
            if (unknownItem != null && lastMonufacture != null && lastMonufacture.quantity > 0)
            {
                unknownItem.SetActive(false);
            }
        }

        public override void SetItems(List<Monufacture> items)
        {

            foreach (Monufacture m in items)
            {
                MonoBehaviour item = Instantiate(prefabListItem, listRoot, false);
                item.GetComponent<BaseListItem<Monufacture>>().BindItem(m);
            }

            if (items.Count > 0 && items[items.Count - 1].quantity == 0)
            {
                // The placeholder is instantiated after all entries, so it sits below them under
                // listRoot; the down anchor, added next, ends up last.
                unknownItem = Instantiate(unknowItemPrefab, listRoot, false);
                lastMonufacture = items[items.Count - 1];
            }
            if (items.Count > 0 && downAnchorPrefab != null)
            {
                Instantiate(downAnchorPrefab, listRoot, false);
            }
        }
    }
}
