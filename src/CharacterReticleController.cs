/*
 * Shows the aiming reticle while a shot is being tensed. UpdatePosition shrinks the reticle and
 * moves its colour along a gradient as tense time approaches timeTense, then places it at
 * offsetPointer inside the canvas. It also publishes CurrentRectPointer in reference-resolution
 * units, which the character uses as its aiming point. The reticle is hidden at Start;
 * UpdatePosition shows it, and DisableReticle hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterReticleController : MonoBehaviour
{
    public RectTransform canvasRect;
    public Gradient reticleColors; 

    /// <summary>
    /// x and y are the offset times the reference resolution; width and height shrink to zero at
    /// full tension.
    /// </summary>
    public Rect CurrentRectPointer { get; private set; }

    private RawImage image;
    private Canvas canvas;
    private RectTransform myRect;

    private Vector2 referenceResolution;

    public float reticleYOffset = 0;

    private float currentAlpha = 1.0f;

    public float screenPointerMinSize = 0.1f;
    public float screenPointerMaxSize = 0.2f;

    private void Awake()
    {
        image = GetComponentInChildren<RawImage>();
        canvas = canvasRect.GetComponent<Canvas>();
        myRect = GetComponent<RectTransform>();
    }

    void Start()
    {
        DisableReticle();
        // The reference resolution is cached here and must be set before the first UpdatePosition
        // call.
        referenceResolution = LevelSettings.instance.guiManager.referenceResolution;
    }

    public void UpdatePosition(float currentTenseTime, float timeTense , Vector2 offsetPointer)
    {
        if (currentTenseTime > timeTense) {
            // Clamping keeps every ratio below within 0 to 1.
            currentTenseTime = timeTense;
        }


        float pointerMinSize = referenceResolution.y * screenPointerMinSize;
        float pointerMaxSize = referenceResolution.y * screenPointerMaxSize;
        float pointerDeltaSize = pointerMaxSize - pointerMinSize;

        // Example: with a reference height of 1080, min 0.1 and max 0.2, size runs from 216 down
        // to 108, and is 162 at half tension.
        float size = pointerMaxSize - (pointerDeltaSize * (currentTenseTime / timeTense));

        Vector2 pointerSize = new Vector2(size, size);

        // At half tension the rect side is 162 times 0.5, which is 81.
        CurrentRectPointer = new Rect( offsetPointer.x * referenceResolution.x, offsetPointer.y * referenceResolution.y, size * (1 - currentTenseTime / timeTense), size * (1 - currentTenseTime / timeTense));
    
        EnableReticle();

        float colorOffset = currentTenseTime / timeTense;
        // The y value is flipped only for on-screen placement; the rect above already used the
        // unflipped value.
        offsetPointer.y = 1 - offsetPointer.y;

        // Scales reference units to the canvas's actual size, so the reticle keeps its proportion
        // on any canvas.
        float xScaleFactor = canvasRect.sizeDelta.x / referenceResolution.x;
        float yScaleFactor = canvasRect.sizeDelta.y / referenceResolution.y;

        Vector2 sizeDelta = new Vector2(pointerSize.x * xScaleFactor, pointerSize.y * yScaleFactor);

        image.rectTransform.sizeDelta = sizeDelta;

        Vector2 localPoint = new Vector2(referenceResolution.x * offsetPointer.x, referenceResolution.y * offsetPointer.y);
        Vector2 anchoredPosition = Vector2.zero;

        // For Screen Space - Camera canvases:
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, localPoint, LevelSettings.instance.guiCamera, out anchoredPosition);

        image.rectTransform.anchoredPosition = anchoredPosition - Vector2.up * reticleYOffset;

        Color color = reticleColors.Evaluate(colorOffset);
        // The alpha from SetVisible replaces the gradient's alpha.
        color.a = currentAlpha;

        image.color = color;     
    }

    internal void DisableReticle()
    {
        if (image.enabled)
        {
            image.enabled = false;
        }
    }

    internal void EnableReticle()
    {
        if (!image.enabled)
        {
            image.enabled = true;
        }
    }

    public void SetVisible(bool v)
    {
        // Only the stored alpha changes; it takes effect on the next UpdatePosition.
        if (v)
        {
            currentAlpha = 1.0f;
        }
        else
        {
            currentAlpha = 0.0f;
        }
    }
}
