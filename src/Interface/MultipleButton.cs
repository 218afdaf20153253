/*
 * Button that cycles the shared buy multiplier in GameController and shows the current factor as
 * "x" plus its value. It redraws on Awake, on every enable and after each click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface
{
    public class MultipleButton : MonoBehaviour
    {
        public Text text;

        private void Awake()
        {
            text = this.GetComponentInChildren<Text>();
            UpdateViewState();
        }

        private void OnEnable()
        {
            UpdateViewState();
        }

        public void OnClick()
        {
            GameController.Instance.IncrementMultipleIndex();
            GameController.AUDIO.PlayClick();
            UpdateViewState();
        }

        public void UpdateViewState()
        {
            text.text = "x" + GameController.Instance.GetCurrentBuyFactor();
        }
    }
}
