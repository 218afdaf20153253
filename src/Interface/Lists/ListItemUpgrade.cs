/*
 * Draws one upgrade row: a manufactory or clicker icon, an icon for the upgrade kind, a generated
 * name, and a buy button with its price. OnGUI enables the button on every GUI event while the
 * cost can be paid. A successful ClickBuy refreshes all UI states.
 */
using HoneyClicker.Interface.Views;
using HoneyClicker.Model;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class ListItemUpgrade : BaseListItem<Upgrade>
    {
        public Upgrade upgrade;
        public Product product;

        public Text upgradeName;
        public RawImage factoryIcon;
        public RawImage typeIcon;
        public BuyButton buttonBuy;

        public override void BindItem(Upgrade item)
        {
            this.upgrade = item;
            base.BindItem(item);
            // The product shown in the name is looked up in allProducts by the upgrade's product
            // index, after base binding has already drawn the row once.
            product = GameController.Instance.game.allProducts[item.product];
        }

        public override void ClickInfo()
        {

        }

        public override void ClickBuy()
        {
            // A failed purchase leaves the UI unchanged and silent.
            bool buy = GameController.Instance.BuyUpgrade(this.upgrade);
            if (buy)
            {
                GameController.UI.UpdateStates();
                GameController.AUDIO.PlayClick();
            }
        }

        public override void UpdateViewState()
        {
            // The row appears once the manufactory for upgrade.product is owned. When no
            // manufactory matches, the row is always shown with the clicker texture, as the icon
            // choice below does.
            Monufacture manufactory =  GameController.Instance.SearchMonufactory(upgrade.product);
            if (manufactory == null || manufactory.quantity > 0)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
                return;
            }
            
            // 0 marks an income-factor upgrade and 1 a time-factor upgrade. factor is tested
            // first, so factor 1.2 together with timeFactor 0.9 gives 0. -1, when both are 1.0,
            // leaves out the kind icon and the suffix text.
            int upgType = this.UpgradeType();

            this.factoryIcon.texture = manufactory == null ? 
                GameLoader.LoadOtherTexture("clicker") : 
                GameLoader.LoadMonufactoryTexture(manufactory.id);

            this.typeIcon.texture = this.GetTypeIcon(upgType);
            
            this.upgradeName.text = this.GenerateName(upgType);
            
            this.buttonBuy.productName.text = LocalizationService.SGetTextByKey("text_buy");
            this.buttonBuy.productPrice.text = GameController.UI.MakePriceFor(upgrade.cost);
        }

        private int UpgradeType()
        {
            if (this.upgrade.factor != 1.0f)
            {
                return 0;
            }
            else if (this.upgrade.timeFactor != 1.0f)
            {
                return 1;
            }

            return -1;
        }

        private Texture2D GetTypeIcon(int type)
        {
            if (type == 0)
            {
                return GameLoader.LoadOtherTexture("money");
            }
            else if (type == 1)
            {
                return GameLoader.LoadOtherTexture("time");
            }

            return null;
        }

        private string GenerateName(int type)
        {
            // The product is read again here, so the name follows the current upgrade.product even
            // if the product field was not set by BindItem.
            this.product = GameController.Instance.game.allProducts[this.upgrade.product];

            StringBuilder nameBuilder = new StringBuilder()
                .Append(LocalizationService.SGetTextByKey(this.product.name))
                .Append(" ");

            if (type == 0)
            {
                // Rounded to the nearest whole percent, so factor 1.15 gives "15".
                string value = string.Format("{0}", Mathf.RoundToInt((this.upgrade.factor - 1.0f) * 100));

                nameBuilder.Append(string.Format(
                    LocalizationService.SGetTextByKey("upgrade_increase_perfomance"), value));
            }
            else if (type == 1)
            {
                // Rounded the same way, so timeFactor 0.8 gives "20".
                string value = string.Format("{0}", Mathf.RoundToInt((1.0f - this.upgrade.timeFactor) * 100));

                nameBuilder.Append(string.Format(
                    LocalizationService.SGetTextByKey("upgrade_reduce_time"), value));
            }

            return nameBuilder.ToString();
        }

        private void OnGUI()
        {
            // проверка возможности покупки
            buttonBuy.button.interactable = GameController.Instance.CheckForBuy(this.upgrade.cost);
        }
    }
}
