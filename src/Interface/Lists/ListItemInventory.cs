/*
 * Shows one inventory entry: the name it is given, and the quantity as "x" followed by the number.
 * The case id is kept on the component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class ListItemInventory : MonoBehaviour
    {
        public int caseId;
        public Text inventoryName;
        public Text inventoryQuantity;

        public void BindItem(int caseId, string name, ScottGarland.BigInteger quantity)
        {
            this.caseId = caseId;
            this.inventoryName.text = name;
            this.inventoryQuantity.text = string.Format("x{0}", quantity);
        }
    }
}
