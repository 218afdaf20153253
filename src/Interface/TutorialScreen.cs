/*
 * Overlay that ignores taps for notClickTime seconds after each enable and then hides itself on
 * the next tap. If it is enabled at 10 s with the default of 2, only taps after 12 s close it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace HoneyClicker.Interface
{

    public class TutorialScreen : MonoBehaviour, IPointerDownHandler
    {
        private float startTime;
        public float notClickTime = 2f;

        void OnEnable()
        {
            startTime = Time.time;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Time.time > startTime + notClickTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
