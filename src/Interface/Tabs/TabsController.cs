/*
 * Horizontal tab strip: clicking a button slides a panel so the chosen tab fills the view,
 * recolors the button titles and refreshes the tab. Tabs are looked up by their GameObject tag
 * through a dictionary built in Awake. tabButtons and tabs are matched by array position, so both
 * arrays must list the same tabs in the same order. Clicks are ignored while a slide runs, and
 * only the selected tab stays active once the slide ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Tabs
{
    public class TabsController : MonoBehaviour
    {
        public delegate void TabChanged(string tabTag);
        public RectTransform smoothPanel;
        public Color selectedColor;
        public Color unselectedColor;
        public Button[] tabButtons;
        public BaseTab[] tabs;
        public TabChanged OnTabChanged;
        public bool isColorText = true;
        public int tabWidth = 720;
        public float tabAnimDuration = 0.60f;

        private Dictionary<string, BaseTab> tabsDict = new Dictionary<string, BaseTab>();
        private bool isTabAnimation = false;
        private int currentTabIndex = 0;

        private void Awake()
        {
            // Dictionary.Add throws on a repeated key, so every tab needs a distinct tag.
            for (int i = 0; i < tabs.Length; i++)
            {
                tabsDict.Add(tabs[i].tag, tabs[i]);
            }
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < tabButtons.Length; i++)
            {
                SetTitleColor(i, i == currentTabIndex);
            }
        }

        public BaseTab GetTabByTag(string tag)
        {
            BaseTab result = null;
            if (tabsDict.TryGetValue(tag, out result))
            {
                return result;
            }
            return null;
        }

        public void HandleTabClick(int tabId)
        {
            if (isTabAnimation)
            {
                return;
            }
            GameController.AUDIO.PlayClick();
            SetTitleColor(currentTabIndex, false);
            isTabAnimation = true;
            currentTabIndex = tabId;
            SetTitleColor(currentTabIndex, true);
            // The target tab is activated before the slide so its contents are visible while it
            // moves in; the other tabs are switched off only when the tween completes.
            tabs[currentTabIndex].gameObject.SetActive(true);
            tabs[currentTabIndex].UpdateStates();

            // Listeners hear of the change when the slide starts, not when it ends.
            if (OnTabChanged != null)
            {
                OnTabChanged(tabs[currentTabIndex].tag);
            }

            // The target x is minus index times tabWidth, so tab 2 with width 720 slides the panel
            // to -1440. The snapping flag rounds positions to whole units.
            smoothPanel.DOLocalMoveX(currentTabIndex * (tabWidth * -1), tabAnimDuration, true).OnComplete(() =>
            {
                isTabAnimation = false;
                for (int i = 0; i < tabs.Length; i++)
                {
                    tabs[i].gameObject.SetActive(currentTabIndex == i);
                }
            });
        }

        public void UpdateStates()
        {
            tabs[currentTabIndex].UpdateStates();
        }

        public void SetTitleColor(int index, bool isSelected)
        {
            Button button = tabButtons[index];
            Color color = isSelected ? selectedColor : unselectedColor;
            if (isColorText)
            {
                // Only the first Text found under the button is tinted.
                Text text = button.GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.color = color;
                    return;
                }
            }
            else
            {
                // Iterating a Transform visits only direct children, so the first child that holds
                // an Image is recolored, not the button's own Image.
                foreach (Transform tr in button.transform)
                {
                    Image image = tr.GetComponent<Image>();
                    if (image != null)
                    {
                        image.color = color;
                        return;
                    }
                }
            }
        }
    }
}
