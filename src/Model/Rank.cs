/*
 * Rank entry; GameView.Parse finds it by its position in the array.
 */
namespace HoneyClicker.Model
{
    [System.Serializable]
    public class Rank
    {
        public int id;
        public string name;
        public int exp;
    }
}
