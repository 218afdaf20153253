/*
 * Turns JSON product and cost entries into model objects, one object per entry.
 */
using System;

namespace HoneyClicker.Model.JsonView
{
    [Serializable]
    public class ProductView
    {
        public int id;
        public string name;

        public Product Create()
        {
            Product product = new Product();
            product.id = id;
            product.name = name;
            return product;
        }
    }

    /// <summary>
    /// JSON shape of a Cost: the quantity is a plain number there.
    /// </summary>
    [Serializable]
    public class CostView
    {
        public int id;
        public long quantity;

        /// <summary>
        /// Builds one Cost per view, in order, passing each view's id and long quantity to the Cost
        /// constructor.
        /// </summary>
        public static Cost[] CreateAll(CostView[] views)
        {
            Cost[] costs = new Cost[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                costs[i] = new Cost(views[i].id, views[i].quantity);
            }
            return costs;
        }
    }
}
