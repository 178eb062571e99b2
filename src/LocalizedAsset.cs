/*
 * Keeps a UI Text filled with the localized string for localizedKey. It refreshes on enable and on
 * each language-change event while enabled, and turns literal backslash-n sequences into real
 * newlines.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[RequireComponent(typeof(Text))]
public class LocalizedAsset : MonoBehaviour {
	private Text text;
	public string localizedKey = "INSERT_KEY_HERE";

	void Awake(){
		text = GetComponent<Text>();
	}

	void OnEnable(){
		UpdateText();
		GameManager.OnLanguageChanged += UpdateText;
	}

	void OnDisable(){
		GameManager.OnLanguageChanged -= UpdateText;
	}

	public void UpdateText(){
		if(text == null){
			text = GetComponent<Text>();
		}

		text.text = LanguageManager.Instance.GetTextValue(localizedKey).Replace("\\n", "\n");
	}
}
