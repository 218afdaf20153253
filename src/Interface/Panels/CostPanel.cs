/*
 * Panel that lists a product's cost as name and quantity pairs. SetCost fills it in and remembers
 * the product id. While enabled, the panel redraws whenever GameController reports a resource
 * change for that same product.
 */
using HoneyClicker.Model;
using ScottGarland;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Panels
{
    public class CostPanel : MonoBehaviour
    {
        public Text infoPlace;
        public int currentProductId = -1;

        private void Awake()
        {
            infoPlace = this.GetComponentInChildren<Text>();
        }

        private void OnEnable()
        {
            GameController.Instance.OnChangeResources += this.OnChangedResource;
        }

        private void OnDisable()
        {
            GameController.Instance.OnChangeResources -= this.OnChangedResource;
            // Forgetting the id when closed means resource changes are ignored until SetCost is
            // called again.
            this.currentProductId = -1;
        }

        private void OnChangedResource(Product product, BigInteger quantity)
        {
            if(product.id == this.currentProductId)
            {
                // The redraw uses the cost of the changed product itself, whose id equals the
                // panel's id.
                this.SetCost(this.currentProductId, product.cost);
            }
        }

        public void SetCost(int id, Cost[] cost)
        {
            this.currentProductId = id;

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < cost.Length; i++)
            {
                string name = GameController.Instance.GetProduct(cost[i].id).name;
                builder.Append(name).Append(" ").Append(cost[i].quantity.ToString());
                // A line break follows every second entry except the last. Three costs give two
                // lines, and four costs give two lines with no trailing break.
                if ((i + 1) % 2 == 0 && i != cost.Length - 1)
                {
                    builder.Append("\n");
                }
            }

            infoPlace.text = builder.ToString();
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        public void Clear()
        {
            infoPlace.text = string.Empty;
        }
    }
}
