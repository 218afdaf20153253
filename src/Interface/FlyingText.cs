/*
 * Animates one floating text popup. Each time the object is enabled, it resets to a small, centred
 * state in textColor. It then grows, fades toward endColor and drifts up to a random horizontal
 * offset within ±range. When the move ends it deactivates itself, so it can be enabled again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HoneyClicker.Interface
{
    public class FlyingText : MonoBehaviour
    {
        public Color textColor;
        public Color endColor;
        
        public float startScale = 0.2f;
        public float endScale = 1f;
        public float range = 100f;
        public float height = 350f;
        public float scaleDuration = 1.5f;
        public float transformDuration = 1.6f;
        
        private RectTransform rect;
        private Text text;
        
        private void Awake()
        {
            // Awake runs before the first OnEnable, so text is already set when OnEnable colours
            // it.
            text = GetComponent<Text>();
        }

        private void OnEnable()
        {
            if (rect == null)
            {
                rect = gameObject.GetComponent<RectTransform>();
            }
            
            rect.localScale = new Vector3(startScale, startScale, startScale);
            rect.anchoredPosition = Vector2.zero;
     
            text.color = textColor;
            text.DOColor(endColor, transformDuration).SetEase(Ease.InSine);
            
            rect.DOScale(endScale, scaleDuration);
            rect.DOAnchorPos(new Vector2(Random.Range(-range, range), height), transformDuration)
                .OnComplete(() => gameObject.SetActive(false));
        }

        public void SetText(string text)
        {
            this.text.text = text;
        }
    }
}
