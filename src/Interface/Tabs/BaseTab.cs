/*
 * Base for tabs that redraw their contents through UpdateStates each time they are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class BaseTab : MonoBehaviour
    {
        public string tag;

        private void OnEnable()
        {
            UpdateStates();
        }

        public virtual void UpdateStates() { }

    }
}
