/*
 * Draws one achievement row: visibility, a localized name, an icon, a progress bar toward the next
 * threshold, and a collect button. UpdateViewState redraws everything from the bound Achievement.
 * OnCollectClick advances the achievement through its type's Sequence of thresholds and then
 * redraws. Visibility depends on the achievement's availability and, for achievements outside the
 * reserved id range, on how many of a related Monufacture are owned.
 */
using HoneyClicker.Model;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class ListItemAchievement : BaseListItem<Achievement>
    {
        public Achievement achievement;
        public Text name;
        public RawImage achieveIcon;
        public Button collectButton;
        public ProgressBar progress;

        public override void BindItem(Achievement item)
        {
            this.achievement = item;
            base.BindItem(item);
        }

        public override void UpdateViewState()
        {
            // A hidden row returns before its texts and icon are set, so those fields stay as they
            // were until the row is shown again.
            bool show = this.IsShow();
            this.gameObject.SetActive(show);

            if (!show) { return; }

            // вид ачивки
            name.text = this.BuildName();
            achieveIcon.texture = GetAchievementIcon();

            // прогресс бар
            ulong upEdge = this.achievement.NextEdge;
            // NextEdge is the current threshold. The bar fills by curState / upEdge; for example,
            // curState 250 and upEdge 1000 give 0.25. Collecting is enabled only once curState
            // reaches or passes the threshold, and then the bar is drawn full.
            this.progress.text.text = string.Format("{0} / {1}",
                GameController.UI.FormatValue(this.achievement.curState),
                GameController.UI.FormatValue(upEdge));

            // заполнение 
            if (this.achievement.curState < upEdge)
            {
                this.progress.SetProgress((float)this.achievement.curState / upEdge);
                this.collectButton.interactable = false;
            }
            else
            {
                this.progress.SetProgress(1);
                this.collectButton.interactable = true;
            }
        }

        /// <summary>
        /// The threshold is checked again here, so a click on a stale button does nothing except
        /// play the click sound, which plays on every call.
        /// </summary>
        public void OnCollectClick()
        {
            AchievementType type = this.achievement.Type;
            ulong upEdge = this.achievement.NextEdge;
            if (this.achievement.curState >= upEdge)
            {
                GameController.Instance.IncrementExperience(1);
                // Each collect awards one experience and moves to the next threshold. After the
                // last entry of Sequence, the achievement is marked unavailable instead, which
                // hides the row through IsShow. For example, with a Sequence of length 3 and
                // curIndex 2, 3 >= 3 makes it unavailable.
                if ((this.achievement.curIndex + 1) >= type.Sequence.Length)
                {
                    this.achievement.available = false;
                }
                else
                {
                    this.achievement.curIndex++;
                }
                this.UpdateViewState();
            }
            GameController.AUDIO.PlayClick();
        }

        private string BuildName()
        {
            StringBuilder nameBuilder = new StringBuilder();

            // Ids at or above LastFreeId are tied to a manufactory and get the localized base
            // prefix in front of their name.
            if (achievement.id >= ReservedAchievements.LastFreeId)
            {
                nameBuilder.Append(LocalizationService.SGetTextByKey("achieve_base_prefix"))
                    .Append(" ");
            }


            string noOpenText = LocalizationService.SGetTextByKey(achievement.name);
            if (this.achievement.openCases)
            {
                // With openCases set, only the second space-separated word of the localized text
                // is shown; for a text "A B C" the name becomes "B".
                string[] split = noOpenText.Split(' ');
                nameBuilder.Append(split[1]);
            }
            else
            {
                nameBuilder.Append(noOpenText);
            }

            return nameBuilder.ToString();
        }

        private bool IsShow()
        {
            if (!achievement.available)
            {
                return false;
            }

            // Reserved achievements below LastFreeId are shown whenever they are available.
            if (achievement.id < ReservedAchievements.LastFreeId)
            {
                return true;
            }

            // Other achievements are shown when no manufactory is found for factoryId - 1, or when
            // at least one of that manufactory is owned.
            Monufacture monufactory = GameController.Instance.SearchMonufactory(achievement.factoryId - 1);
            if (monufactory == null || monufactory.quantity > 0)
            {
                return true;
            }

            return false;
        }

        private Texture2D GetAchievementIcon()
        {
            if (achievement.id < ReservedAchievements.LastFreeId)
            {
                // Each of the four reserved ids has its own named texture; any other reserved id
                // gets no icon.
                switch (achievement.id)
                {
                    case ReservedAchievements.TotalMoney: return GameLoader.LoadOtherTexture("money");
                    case ReservedAchievements.ClickerMoney: return GameLoader.LoadOtherTexture("clickermoney");
                    case ReservedAchievements.TotalInventory: return GameLoader.LoadOtherTexture("totalinv");
                    case ReservedAchievements.TotalMoneyInventory: return GameLoader.LoadOtherTexture("totalinvmoney");
                }

                return null;
            }
            else
            {
                // Manufactory-tied achievements use that manufactory's texture, looked up by
                // factoryId, or no icon if none is found.
                Monufacture monufactory = GameController.Instance.SearchMonufactory(achievement.factoryId);

                if (monufactory != null)
                {
                    return GameLoader.LoadMonufactoryTexture(monufactory.id);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
