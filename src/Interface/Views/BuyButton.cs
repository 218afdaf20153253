/*
 * Holds a buy button's name and price text labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Views
{
    public class BuyButton : MonoBehaviour
    {
        public Text productName;
        public Text productPrice;
        public Button button;

        private void Awake()
        {
            // Replaces any button assigned in the Inspector with this GameObject's own Button
            // component.
            button = GetComponent<Button>();
        }
    }
}
