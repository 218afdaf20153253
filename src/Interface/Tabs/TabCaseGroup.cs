/*
 * Holds a case group tab's button, background and case id; the button is taken from the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class TabCaseGroup : MonoBehaviour
    {
        public Button button;
        public Image background;
        public int caseId = 201;

        private void Awake()
        {
            this.button = this.GetComponent<Button>();
        }
    }
}
