/*
 * Settings tab: a refresh copies the saved sound flag into the toggle, toggling saves the flag and
 * reapplies the audio volume, and a button opens a store page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class TabSettings : BaseTab
    {
        public Toggle soundToogle;

        public override void UpdateStates()
        {
            soundToogle.isOn = GameLoader.IsPlaySound();
        }

        public void OnToggleSound()
        {
            GameLoader.SetIsPlaySound(soundToogle.isOn);
            GameController.AUDIO.UpdateVolume();
        }

        public void OpenMarket()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.casemagnate");
        }
    }
}
