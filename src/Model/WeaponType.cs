namespace HoneyClicker.Model
{
    /// <summary>
    /// A weapon that cases hold. It sells for price * Game.WEAPON_PRICE_FACTOR.
    /// </summary>
    [System.Serializable]
    public class WeaponType
    {
        public int id;
        public string name;
        public float price;
        public int qualityId;
    }
}
