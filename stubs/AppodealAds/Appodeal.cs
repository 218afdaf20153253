// Stand-in for the Appodeal ad SDK (Unity plugin): no ads are shown; a rewarded video
// "plays" at once and reports through the listener's callbacks.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        private static int initializedTypes;
        private static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes)
        {
            initializedTypes |= adTypes;
        }

        public static bool isLoaded(int adType)
        {
            // True once the type has been initialized, with nothing fetched; the SDK reports true
            // only after an ad has actually loaded.
            return adType != 0 && (initializedTypes & adType) == adType;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static bool show(int adType)
        {
            IRewardedVideoAdListener listener = rewardedVideoListener;
            if (!isLoaded(adType) || listener == null)
                return false;
            listener.onRewardedVideoShown();
            listener.onRewardedVideoFinished(1, "reward");
            listener.onRewardedVideoClosed(true);
            return true;
        }
    }
}
