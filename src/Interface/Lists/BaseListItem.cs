/*
 * Base class for a list row bound to one data item. When the item is a Product, BindItem stores
 * its id. While enabled, the row listens to GameController's item-state event and redraws only for
 * the Product whose id matches.
 */
using HoneyClicker.Model;

namespace HoneyClicker.Interface.Lists
{
    public class BaseListItem<T> : BaseItem
    {
        public int id = -1;

        public virtual void BindItem(T item)
        {
            Product product = item as Product;

            if (product != null)
            {
                id = product.id;
            }

            // Binding always redraws the row, so subclasses that store their item first and then
            // call base get a fully drawn row at once.
            this.UpdateViewState();
        }

        public virtual void ClickInfo() { }

        public virtual void ClickBuy() { }

        private void OnEnable()
        {
            GameController.Instance.OnUpdateItemState += this.UpdateItem;
        }

        private void OnDisable()
        {
            GameController.Instance.OnUpdateItemState -= this.UpdateItem;
        }

        /// <summary>
        /// A row that was never bound to a Product keeps id -1 and redraws only if a Product with
        /// that id is reported.
        /// </summary>
        private void UpdateItem(Product product)
        {
            if (product.id == this.id)
            {
                this.UpdateViewState();
            }
        }
    }
}
