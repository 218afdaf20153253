/*
 * Draws one manufactory row and handles its buy and collect buttons. UpdateViewState sets the
 * parts that change only with game state: visibility, owned count, the buy label with its price
 * for the current buy factor, the collect button, and the icon. OnGUI runs on every GUI event and
 * redraws the countdown, the progress bar, the live product count of non-storable items, and
 * whether the buy button is enabled. It reuses a cached price that is recomputed only when the buy
 * factor changes or UpdateViewState clears the cache.
 */
using DG.Tweening;
using HoneyClicker.Model;
using ScottGarland;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class ListItemMonufacture : BaseListItem<Monufacture>
    {
        public Monufacture monufacture;

        public RawImage icon;
        public Text quantity;
        public Text product;
        public Button buttonBuy;
        public Text buyText;
        public Text buyWhat;
        public Button buttonCollect;
        public ProgressBar progress;

        private Cost[] lastKnownPrice;

        private CultureInfo culture = new CultureInfo("en-us");
        /// <summary>
        /// -1 means no price has been cached for any factor yet, which makes OnGUI recompute
        /// lastKnownPrice.
        /// </summary>
        private int lastKnownFactor = -1;

        public override void BindItem(Monufacture monufacture)
        {
            this.monufacture = monufacture;
            base.BindItem(monufacture);
        }

        public override void ClickInfo()
        {
            GameController.UI.ShowCost(monufacture.id, monufacture.cost);
        }

        public override void ClickBuy()
        {
            // A failed purchase changes nothing and plays no sound. A successful one refreshes
            // every UI state, including this row.
            bool result = GameController.Instance.Buy(GameController.Instance.GetCurrentBuyFactor(), monufacture, false);
            if (result)
            {
                GameController.UI.UpdateStates();
                GameController.AUDIO.PlayClick();
            }
        }

        public void ClickCollect()
        {
            // The collected weapons are animated from the collect button's screen position before
            // the row is redrawn with its emptied product count.
            var weapons = GameController.Instance.IncrementInventories(monufacture);

            GameController.UI.AnimateInventory(buttonCollect.transform.position, weapons);

            GameController.AUDIO.PlayCollect(this.monufacture.id);
            this.UpdateViewState();
            GameController.AUDIO.PlayClick();
        }

        public override void UpdateViewState()
        {
            if (monufacture == null) { return; }

            // Clearing the cached factor makes the next OnGUI recalculate the price, so a purchase
            // that changed the cost shows up on the buy button.
            lastKnownFactor = -1;
            var prevMonufactory = GameController.Instance.SearchMonufactory(monufacture.id - 1);

            // A manufactory is listed only once at least one of the previous id is owned; when no
            // previous manufactory is found, the row is always shown.
            if (prevMonufactory == null || prevMonufactory.quantity > 0)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
                return;
            }

            var localName = MonoSingleton<LocalizationService>.Instance.GetTextByKey(monufacture.name);
            int factor = GameController.Instance.GetCurrentBuyFactor();

            this.quantity.text = GameController.UI.FormatValue(monufacture.quantity);
            if (monufacture.storable)
            {
                this.product.text = GameController.UI.FormatValue(monufacture.productQuantity);
            }

            this.buyText.text = "Buy\nx" + factor;
            this.buyWhat.text = localName + " " + GameController.UI.MakePriceFor(factor, monufacture.cost, monufacture.priceFactor);

            // Non-storable items have no collect button, and their product text is drawn in OnGUI
            // instead.
            if (!monufacture.storable)
            {
                this.buttonCollect.gameObject.SetActive(false);
            }
            else
            {
                this.buttonCollect.gameObject.SetActive(true);
                this.buttonCollect.interactable = monufacture.productQuantity > 0;
            }

            var texture = GameLoader.LoadMonufactoryTexture(monufacture.id);
            if (texture != null)
            {
                this.icon.texture = texture;
            }
            else
            {
                this.icon.gameObject.SetActive(false);
            }
        }

        private void OnGUI()
        {
            if (monufacture == null)
            {
                return;
            }

            // отрисовка продукта
            if (!monufacture.storable)
            {
                // Non-storable items show productQuantity multiplied by ADS_BOOSTER, recomputed on
                // every GUI event.
                BigInteger count = BigInteger.Multiply(monufacture.productQuantity,
                            GameController.ADS_BOOSTER, 1000);
                product.text = GameController.UI.FormatValue(count);
            }

            // рисуем прогресс бар
            float time = this.monufacture.time - this.monufacture.curTime;
            StringBuilder builder = new StringBuilder();
            if (this.monufacture.time >= 1.0f)
            {
                // The remaining time is shown as minutes and zero-padded seconds; for example,
                // 125.7 s left is cut to 125 and shows "2:05". Cycles shorter than one second show
                // no timer.
                builder.Append(string.Format("{0}:{1:00}", (int)time / 60, (int)time % 60));
                if (monufacture.storable)
                {
                    builder.Append(" / ");
                }
            }

            if (monufacture.storable)
            {
                // Storable items also show the first singleCost quantity as a dollar value, after
                // the timer and " / " when both are present.
                builder.Append("$" + GameController.UI.FormatValue(this.monufacture.singleCost[0].quantity));
            }

            progress.text.text = builder.ToString();
            // Sub-second cycles switch the bar to its endless mode instead of drawing a fill that
            // would change every frame.
            if (this.monufacture.time < 1.0f)
            {
                progress.SetInfinity(true);
            }
            else
            {
                progress.SetInfinity(false);
                progress.SetProgress(this.monufacture.curTime / this.monufacture.time);
            }

            // проверка возможности покупки
            if (this.lastKnownPrice == null || lastKnownFactor != GameController.Instance.GetCurrentBuyFactor())
            {
                lastKnownFactor = GameController.Instance.GetCurrentBuyFactor();

                this.lastKnownPrice = GameController.Instance.CalcCosts(lastKnownFactor, monufacture.cost, monufacture.priceFactor);
            }
            // The buy button follows whether the cached price for the current factor can be paid
            // right now.
            buttonBuy.interactable = GameController.Instance.CheckForBuy(this.lastKnownPrice);
        }
    }
}
