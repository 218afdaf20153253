/*
 * Base of resources, factories and upgrades: id, name and cost list.
 */
namespace HoneyClicker.Model
{
    [System.Serializable]
    public class Product
    {
        public int id;
        public string name;
        public Cost[] cost;
    }
}
