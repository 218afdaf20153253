namespace HoneyClicker.Model
{
    /// <summary>
    /// Multiplies the factor and the time of a factory, or of the clicker when product is 0.
    /// </summary>
    [System.Serializable]
    public class Upgrade : Product, IAvailable
    {
        public int product;
        public float priceFactor;
        public float factor;
        public float timeFactor;
        public int generation;

        /// <summary>
        /// True when its row is shown (clicker, or its factory is owned) and its cost can be paid now.
        /// </summary>
        public bool IsAvailable()
        {
            Monufacture monufacture = GameController.Instance.SearchMonufactory(product);
            if (monufacture != null && monufacture.quantity == 0)
            {
                return false;
            }

            return GameController.Instance.CheckForBuy(cost);
        }
    }
}
