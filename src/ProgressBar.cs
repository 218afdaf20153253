/*
 * Horizontal progress bar. It sizes a fill rectangle to a fraction of its own width, can flash the
 * fill colour, and can switch to a separate endless-progress image. Awake records the full width
 * and the fill's default colour, which SetProgress needs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public RectTransform progress;
    public Image progressImage;
    public Text text;
    public RawImage infinityProgress;
    public float width;
    public Color animColor;
    public Color defaultColor;

    private bool isInfinity;

    private void Awake()
    {
        this.width = this.GetComponent<RectTransform>().sizeDelta.x;
        // The fill starts empty until SetProgress is called.
        this.progress.sizeDelta = new Vector2(0, this.progress.sizeDelta.y);
        this.progressImage = this.progress.GetComponent<Image>();
        this.defaultColor = progressImage.color;
    }

    public void SetProgress(float percent, bool isAnimate = false)
    {
        // percent is a fraction of the full width; with width 200, 0.25 gives a fill 50 wide.
        // Animation sets animColor and then fades back to the default colour over 2 seconds.
        progress.sizeDelta = new Vector2(width * percent, progress.sizeDelta.y);

        if (isAnimate)
        {
            this.progressImage.color = animColor;
            this.progressImage.DOColor(defaultColor, 2 );
        }
    }

    public void SetInfinity(bool isInfinity)
    {
        // OnGUI callers set this on every GUI event, so repeated values return early without
        // toggling the image again.
        if (this.isInfinity == isInfinity)
        {
            return;
        }

        if (infinityProgress != null)
        {
            infinityProgress.gameObject.SetActive(isInfinity);
            this.isInfinity = isInfinity;
        }
    }
}
