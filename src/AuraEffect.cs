/*
 * Pulses the attached Image's alpha up and down between minAlpha and maxAlpha, reversing
 * alphaIncrement's sign at each bound. Start caches the Image, and Update then calls CreateEffect
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]
public class AuraEffect : MonoBehaviour
{
    public float alphaQuantity;    
    public float alphaIncrement = 1;

    public float maxAlpha;
    public float minAlpha;

    private Image _imageComponent;

    // Use this for initialization
    void Start ()
    {
        _imageComponent = GetComponent<Image>();   
    }
	
	// Update is called once per frame
	void Update ()
    {
        CreateEffect();
	}

    public void CreateEffect()
    {
        // The step scales with frame time, so with alphaIncrement 1 and a 0.02 s frame the alpha
        // moves 0.02. It is not clamped, so it can pass a bound by up to one step before turning
        // back.
        alphaQuantity += alphaIncrement * Time.deltaTime;

        _imageComponent.color = new Color(255,255,255, alphaQuantity);

        if(_imageComponent.color.a <= minAlpha)
        {
            if(alphaIncrement < 0)
            {
                alphaIncrement = alphaIncrement * -1;
            }
        }
        else if (_imageComponent.color.a >= maxAlpha)
        {
            if(alphaIncrement > 0)
            {
                alphaIncrement = alphaIncrement * -1;
            }
        }
    }
}
