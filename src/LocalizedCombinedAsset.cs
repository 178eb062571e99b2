using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[RequireComponent(typeof(Text))]
/// <summary>
/// A greate example on how to write your own extentions to SmartLozalization system.
/// </summary>
public class LocalizedCombinedAsset : MonoBehaviour 
{

	Text text;
	public string firstLocalizedKey = "INSERT_KEY_HERE";
	public string secondLocalizedKey = "INSERT_KEY_HERE";
	
	private void Awake()
	{
		text = GetComponent<Text>();
	}

	// Update the text, when OnEnanble is called.
	void OnEnable ()
	{
		UpdateText();
        // Subscribed only while enabled and removed in OnDisable, so a disabled label is never
        // refreshed and re-enabling never adds a second handler.
        GameManager.OnLanguageChanged += UpdateText;
	}

    private void OnDisable()
    {
        GameManager.OnLanguageChanged -= UpdateText;
    }

    // Combines the values for the two keys with a space between them.
    /// <summary>
    /// Updates the text on the attached UI control.
    /// </summary>
    public void UpdateText()
	{
        // UpdateText is public and may run before Awake caches the component.
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        
			// Turns a literal backslash-n pair into a real line break.
			text.text = LanguageManager.Instance.GetTextValue(firstLocalizedKey).Replace("\\n","\n") + " "
				+ LanguageManager.Instance.GetTextValue(secondLocalizedKey).Replace("\\n","\n");

    }

}
