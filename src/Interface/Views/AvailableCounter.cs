/*
 * Badge that shows how many upgrades or achievements are available, chosen by type: 0 selects
 * upgrades and any other value selects achievements. Awake snapshots the items from the game
 * model, which must already exist at that point. OnGUI recounts them on every GUI event and shows
 * an empty text and no red background when the count is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using HoneyClicker.Model;

namespace HoneyClicker.Interface.Views
{
    public class AvailableCounter : MonoBehaviour
    {
        public Text text;
        public GameObject redBackground;
        [Header("0 - upgrades; 1 - achievements")]
        public int type;

        private List<IAvailable> checkList;

        private void Awake()
        {
            // Replaces any Text assigned in the Inspector with the Text on this same object.
            text = GetComponent<Text>();
            checkList = new List<IAvailable>();
            if (type == 0)
            {
                // Only upgradesDict is read, and items added to the model after Awake are never
                // counted.
                foreach(Upgrade u in GameController.Instance.game.upgradesDict.Values)
                {
                    checkList.Add(u);
                }
            } else
            {
                foreach (Achievement a in GameController.Instance.game.achievements.Values)
                {
                    checkList.Add(a);
                }
            }
        }


        void OnGUI()
        {
            int count = 0;
            foreach (IAvailable item in checkList)
            {
                if (item.IsAvailable())
                {
                    count++;
                }
            }
            text.text = count == 0 ? string.Empty : count.ToString();
            redBackground.SetActive(count > 0);
        }
    }
}
