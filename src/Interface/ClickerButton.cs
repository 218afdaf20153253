/*
 * Handles the hold-to-earn clicker. While the pointer is held down, Update credits the main
 * resource through GameController each time the accumulated frame time passes the game's
 * clickSpeed, and shows the amount on the next FlyingText child in turn. Pointer down and up only
 * set the pressed flag and shrink or restore the parent.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HoneyClicker.Interface
{
    public class ClickerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Color to;
        public List<FlyingText> flyingTexts = new List<FlyingText>();
        
        public float colorAnimTime = 1f;
        
        private float curTime = 0f;
        private int curPosition = 0;
        private bool isPressed = false;
        private Tweener colorTween;
        public RectTransform parentRect;
        
        /// <summary>
        /// en-us makes the decimal separator a dot whatever the device locale is.
        /// </summary>
        CultureInfo culture = new CultureInfo("en-us");

        private void OnEnable()
        {
            parentRect = transform.parent.GetComponent<RectTransform>();
            
            for (int i = 0; i < transform.childCount; i++)
            {
                var component = transform.GetChild(i).GetComponent<FlyingText>();
                if (component != null)
                {
                    flyingTexts.Add(component);
                    component.gameObject.SetActive(false);
                }
            }
            
            var image = GetComponent<Image>();
            // The colour tween loops forever, swinging between the image's colour and to; the null
            // check keeps a re-enable from adding a second tween.
            if (colorTween == null)
            {
                colorTween = image.DOColor(to, colorAnimTime).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void Update()
        {
            curTime += Time.deltaTime;
            // The timer runs and resets whether or not the button is held, so a new press can wait
            // up to one clickSpeed interval before its first credit.
            if (curTime > GameController.Instance.game.clickSpeed)
            {
                curTime = 0f;
                if (isPressed)
                {
                    var money = GameController.Instance.IncrementMainResource();
                    // Children are reused in turn, and enabling one restarts its animation: with 3
                    // texts the indices run 0, 1, 2, 0.
                    flyingTexts[curPosition].gameObject.SetActive(true);
                    flyingTexts[curPosition].SetText(FormatMoney(money));
                    
                    curPosition++;
                    if (curPosition >= flyingTexts.Count)
                    {
                        curPosition = 0;
                    }
                }
            }
        }

        private string FormatMoney(float value)
        {
            // For example, 3.5 becomes "+$3.50".
            return string.Format("+${0}", value.ToString("F02", culture));
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ChangeState(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ChangeState(false);
        }

        public void ChangeState(bool isPressed)
        {
            this.isPressed = isPressed;

            var scale = isPressed ? 0.97f : 1f;
            parentRect.localScale = new Vector3(scale, scale, scale);
        }
    }
}
