/*
 * Draws one weapon cell: the frame is tinted with the quality colour, and the cell shows the
 * quantity, a two-line name and the weapon texture. SetInventory uses the frame Image cached in
 * Awake.
 */
using HoneyClicker.Model;
using ScottGarland;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Lists
{
    public class WeaponItem : BaseItem
    {
        public RawImage weaponIcon;
        public Text weaponName;
        public Text quantity;

        private Image frame;

        private void Awake()
        {
            frame = this.GetComponent<Image>();
        }

        public void SetInventory(WeaponType weapon, Inventory inventory, WeaponQuality quality)
        {
            Color c;
            // If the hex colour cannot be parsed, the frame keeps its previous colour.
            if (ColorUtility.TryParseHtmlString(quality.mainHexColor, out c))
            {
                frame.color = c;
            }

            this.quantity.text = "x" + GameController.UI.FormatValue(inventory.quantity);
            // " | " in a weapon name becomes a line break, so "A | B" is shown on two lines.
            this.weaponName.text = weapon.name.Replace(" | ", "\n");

            var texture = GameLoader.LoadWeaponTexture(weapon.id);
            // With no texture, the icon object is hidden instead of showing an empty image.
            if (texture == null)
            {
                this.weaponIcon.gameObject.SetActive(false);
            }
            else
            {
                this.weaponIcon.texture = texture;
            }
        }
    }
}
