/*
 * Serializable count of one weapon type, held as a BigInteger. The single-argument constructor
 * starts the count at 1, and Increment adds one.
 */
using ScottGarland;
namespace HoneyClicker.Model
{
    [System.Serializable]
    public class Inventory
    {
        public int weaponType;
        public BigInteger quantity;

        public Inventory() { }

        public Inventory(int weaponType): this(weaponType, 1) {}

        public Inventory(int weaponType, BigInteger quantity) {
            this.weaponType = weaponType;
            this.quantity = quantity;
        }

        public void Increment()
        {
            quantity++;
        }
  
    }
}
