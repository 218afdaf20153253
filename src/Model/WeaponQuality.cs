/*
 * Serializable weapon quality record: id, name and main hex color.
 */
namespace HoneyClicker.Model
{
    [System.Serializable]
    public class WeaponQuality
    {
        public int id;
        public string name;
        public string mainHexColor;
    }
}
