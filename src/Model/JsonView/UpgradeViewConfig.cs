/*
 * Reads upgrade configs from JSON. The container's Create converts each UpgradeView in order, and
 * cost lists go through CostView.CreateAll.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class UpgradeViewConfig
    {
        public UpgradeView[] upgrades;

        public Upgrade[] Create()
        {
            Upgrade[] result = new Upgrade[upgrades.Length];
            for (int i = 0; i < upgrades.Length; i++)
            {
                result[i] = upgrades[i].Create();
            }
            return result;
        }
    }

    /// <summary>
    /// JSON shape of an upgrade.
    /// </summary>
    [Serializable]
    public class UpgradeView
    {
        public int id;
        public CostView[] cost;
        public int product;
        public float priceFactor;
        public float factor;
        public float timeFactor;

        /// <summary>
        /// Fields the view does not set, such as generation, keep their default of zero.
        /// </summary>
        public Upgrade Create()
        {
            Upgrade upgrade = new Upgrade();
            upgrade.id = id;
            upgrade.cost = CostView.CreateAll(cost);
            // The product id is copied unchanged. An id of 0 makes the upgrade apply to the
            // clicker.
            upgrade.product = product;
            upgrade.priceFactor = priceFactor;
            upgrade.factor = factor;
            upgrade.timeFactor = timeFactor;
            return upgrade;
        }
    }
}
