using ScottGarland;

namespace HoneyClicker.Model
{
    /// <summary>
    /// A factory. Non-storable ones deliver productQuantity of their product every time seconds;
    /// storable ones pay singleCost per cycle and keep up to quantity units in productQuantity.
    /// </summary>
    [System.Serializable]
    public class Monufacture : Product
    {
        public int productId;
        public Product product;
        public BigInteger quantity;
        public BigInteger productQuantity;
        public float factor;
        public float time;
        public float curTime;
        public float priceFactor;
        public bool storable;
        public Cost[] singleCost;
        /// <summary>
        /// Ids of the weapon types a case can hold.
        /// </summary>
        public int[] types;
        public int mainAchievementId;
        public int singleOpenAchievementId;
    }
}
