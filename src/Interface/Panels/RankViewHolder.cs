/*
 * Holds the image, name text and progress bar of the rank display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HoneyClicker.Interface.Panels
{
    public class RankViewHolder : MonoBehaviour
    {
        public RawImage rankImage;
        public Text rankName;
        public ProgressBar rankProgress;
    }
}
