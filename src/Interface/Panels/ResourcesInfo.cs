/*
 * Top-bar display of the main resource and the current rank. While enabled, it listens to
 * GameController's resource and rank events. Only the product with id 0 updates the money text,
 * and rank updates redraw the name, the image and the progress toward the next rank.
 */
using UnityEngine;
using HoneyClicker.Model;
using UnityEngine.UI;
using ScottGarland;

namespace HoneyClicker.Interface.Panels
{
    public class ResourcesInfo : MonoBehaviour
    {
        public Text mainResoureText;
        public RankViewHolder rankView;

        private void Awake()
        {
            rankView = GetComponentInChildren<RankViewHolder>();
        }

        private void OnEnable()
        {
            GameController.Instance.OnChangeResources += this.HandleResources;
            GameController.Instance.OnUpdateRank += this.UpdateRank;
        }

        private void OnDisable()
        {
            GameController.Instance.OnChangeResources -= this.HandleResources;
            GameController.Instance.OnUpdateRank -= this.UpdateRank;
        }

        private void HandleResources(Product product, BigInteger value)
        {
            Text propText = null;
            switch(product.id)
            {
                // Only product 0 has a text here; changes to every other product are ignored.
                case 0: propText = mainResoureText; break;
                default: return;
            }

            propText.text = "$" + GameController.UI.FormatValue(value);
        }

        private void UpdateRank(Rank cur, Rank next, int exp)
        {
            // With no next rank, the progress bar is hidden and only the current rank is drawn.
            if (next == null)
            {
                rankView.rankProgress.gameObject.SetActive(false);
            }
            else
            {
                // Progress is exp / next.exp; for example, 3 of 10 gives 0.3. The bar flashes
                // unless exp equals next.exp exactly.
                float progress = (float)exp / next.exp;
                rankView.rankProgress.SetProgress(progress, exp != next.exp);   
            }

            rankView.rankName.text = cur.name;
            rankView.rankImage.texture = GameLoader.LoadRankTexture(cur.id);
        }
    }
}
