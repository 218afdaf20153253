using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace HoneyClicker
{
    /// <summary>
    /// Rewarded video through the ad service, set up with the app key from the scene.
    /// </summary>
    public class AdsHelper : MonoBehaviour
    {
        public string appKey;

        private void Awake()
        {
            Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
        }

        public void ShowRewardedVideo()
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }

        public void SetRewardedVideoCallback(IRewardedVideoAdListener listener)
        {
            Appodeal.setRewardedVideoCallbacks(listener);
        }

        public bool IsRewardedVideoLoaded()
        {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
        }
    }
}
