/*
 * Pairs an integer id with a BigInteger quantity, with constructors that set neither, only the id,
 * or both.
 */
using ScottGarland;

namespace HoneyClicker.Model
{
    [System.Serializable]
    public class Cost
    {
        public int id;
        public BigInteger quantity;

        public Cost() { }

        public Cost(int id)
        {
            this.id = id;
        }

        public Cost(int id, BigInteger quantity)
        {
            this.id = id;
            this.quantity = quantity;
        }
    }
}
