/*
 * Rewarded-video button that doubles Booster for rewardedTime minutes after a video is watched to
 * the end. timer also serves as state: 0 means idle, and any positive value is the number of
 * seconds elapsed in the boost. The ad close callback starts it at 0.1, and Update counts it up
 * until it reaches rewardedTimeSec. While idle, Update polls the ad service every checkTime
 * seconds to show or hide the offer; during a boost, OnGUI shows the remaining time instead. The
 * component registers itself as the ad listener only while it is enabled.
 */
using AppodealAds.Unity.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace HoneyClicker.Interface.Views
{
    public class RewardedVideoTV : MonoBehaviour, IRewardedVideoAdListener
    {
        public int rewardedTime = 10;
        public Image icon;
        public Text x2Text;
        public Text timerText;
        public float endScale = 1.2f;

        private float rewardedTimeSec;
        private float checkTime = 10f;
        private float curTime;
        private float timer;
        private Tweener pulse;

        public float Booster
        {
            get
            {
                // Acts as a multiplier: 2 during a boost and 1 otherwise.
                if (timer > 0)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }

        public void OnClickShowVideo()
        {
            // The dialog opens only when no boost is running.
            if (timer == 0)
            {
                GameController.UI.rewardedVideoDialog.SetActive(true);
            }
        }

        // Use this for initialization
        void Awake()
        {
            icon = GetComponent<Image>();
            SetVisible(false);
            // Converts minutes to seconds, so the default of 10 becomes 600.
            rewardedTimeSec = this.rewardedTime * 60;
        }

        void OnEnable()
        {
            GameController.ADS.SetRewardedVideoCallback(this);
        }

        void OnDisable()
        {
            GameController.ADS.SetRewardedVideoCallback(null);
        }

        // Update is called once per frame
        void Update()
        {
            // curTime always advances and only paces the ad-availability poll.
            curTime += Time.deltaTime;
            if (timer > 0)
            {
                timer += Time.deltaTime;
                // When the elapsed time reaches the limit, the boost ends and timer returns to
                // idle.
                if (timer >= rewardedTimeSec)
                {
                    timer = 0;
                }
            }

            if (curTime >= checkTime)
            {
                curTime = 0;
                // The poll is skipped during a boost, so it does not overwrite the timer display.
                if (timer == 0)
                {
                    SetVisible(GameController.ADS.IsRewardedVideoLoaded());
                }
            }
        }

        void OnGUI()
        {
            if (timer == 0)
            {
                return;
            }
            timerText.gameObject.SetActive(true);
            x2Text.gameObject.SetActive(false);
            icon.enabled = true;
            // Splits the remaining seconds into minutes and zero-padded seconds; 125.4 left shows
            // 2:05.
            float remainder = rewardedTimeSec - timer;
            timerText.text = string.Format("{0}:{1:00}", (int)(remainder / 60), (int)(remainder % 60));
        }

        private void SetVisible(bool isAvailable)
        {
            timerText.gameObject.SetActive(false);
            x2Text.gameObject.SetActive(isAvailable);
            icon.enabled = isAvailable;
            if (isAvailable && pulse == null)
            {
                // Starts an endless yoyo pulse on the x2 label, once: later polls keep it.
                pulse = x2Text.GetComponent<RectTransform>().DOScale(new Vector3(endScale, endScale, endScale), 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        public void onRewardedVideoLoaded()
        {
        }

        public void onRewardedVideoFailedToLoad()
        {
        }

        public void onRewardedVideoShown()
        {
            Debug.Log("onRewardedVideoShown");
        }

        public void onRewardedVideoFinished(int amount, string name)
        {
            Debug.Log("onRewardedVideoFinished");
        }

        public void onRewardedVideoClosed(bool finished)
        {
            Debug.Log("onRewardedVideoClosed " + finished);
            if (finished)
            {
                // A small positive value is enough to start the count in Update. A video that was
                // closed before finishing starts nothing.
                this.timer += 0.1f;
            }
        }
    }
}
