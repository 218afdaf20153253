/*
 * Dialog that either closes or starts a rewarded video through GameController.ADS and then closes.
 */
using UnityEngine;

namespace HoneyClicker.Interface
{
    public class RewardedVideoDialog : MonoBehaviour
    {
        public void Cancel()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowRewardedVideo()
        {
            GameController.ADS.ShowRewardedVideo();
            gameObject.SetActive(false);
        }
    }
}
