/*
 * Full-screen dialog announcing a new rank. It spins a background, pulses the rank image, and
 * closes on a tap, but only after a short delay. SetRank fills in the rank and shows the dialog,
 * which starts the timer in OnEnable.
 */
using DG.Tweening;
using HoneyClicker.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HoneyClicker.Interface
{
    public class NewRankDailog : MonoBehaviour, IPointerDownHandler
    {
        public RectTransform rotateBackground;
        public Text rankName;
        public RawImage rankImage;

        private float startTime;
        private Tweener pulse;

        public float rotationSpeed = 0.1f;
        public float notClickTime = 2f;
        public float endScale = 0.8f;

        private void OnEnable()
        {
            startTime = Time.time;
            // Pulses the rank image between its scale and endScale every second, endlessly; started
            // on the first show only, later shows keep it.
            if (pulse == null)
            {
                pulse = rankImage.GetComponent<RectTransform>()
                    .DOScale(new Vector3(endScale, endScale, endScale), 1).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void FixedUpdate()
        {
            // The spin runs in physics steps, so its speed is rotationSpeed degrees per fixed
            // step.
            rotateBackground.Rotate(new Vector3(0, 0, rotationSpeed));
        }

        public void SetRank(Rank rank)
        {
            rankName.text = rank.name;
            rankImage.texture = GameLoader.LoadRankTexture(rank.id);

            gameObject.SetActive(true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Taps are ignored for notClickTime seconds after the dialog appears; shown at 10.0 s
            // with the default 2, it can be closed only after 12.0 s.
            if (Time.time > startTime + notClickTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
