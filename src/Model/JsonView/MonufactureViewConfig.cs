/*
 * Reads factory configs from JSON into Monufacture objects. The container's Create converts each
 * entry through MonufactureView.Create, keeping the order. Each entry's cost lists go through
 * CostView.CreateAll.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class MonufactureViewConfig
    {
        public MonufactureView[] monufactures;

        public Monufacture[] Create()
        {
            // The result has one slot per view, in the same order.
            Monufacture[] result = new Monufacture[monufactures.Length];
            for (int i = 0; i < monufactures.Length; i++)
            {
                result[i] = monufactures[i].Create();
            }
            return result;
        }
    }

    /// <summary>
    /// JSON shape of a factory; a new one starts with nothing bought or produced.
    /// </summary>
    [Serializable]
    public class MonufactureView
    {
        public int id;
        public string name;
        public CostView[] cost;
        public int productId;
        public float factor;
        public float time;
        public float priceFactor;
        public bool storable;
        public CostView[] singleCost;
        public int[] types;

        public Monufacture Create()
        {
            Monufacture monufacture = new Monufacture();
            monufacture.id = id;
            monufacture.name = name;
            // Both cost and singleCost go through CreateAll, which reads views.Length, so each
            // array must be present in the config.
            monufacture.cost = CostView.CreateAll(cost);
            monufacture.productId = productId;
            // Owned count and stored product both start at zero for a new factory.
            monufacture.quantity = 0;
            monufacture.productQuantity = 0;
            monufacture.factor = factor;
            monufacture.time = time;
            monufacture.priceFactor = priceFactor;
            monufacture.storable = storable;
            monufacture.singleCost = CostView.CreateAll(singleCost);
            // The same types array is assigned to the factory, not copied.
            monufacture.types = types;
            return monufacture;
        }
    }
}
