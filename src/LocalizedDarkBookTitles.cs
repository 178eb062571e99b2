/*
 * Splits a localized title across two Text components, refreshing on enable and on language
 * change. The first character goes to this object's Text and the rest goes to a child named Text.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalizedDarkBookTitles : MonoBehaviour {
	private Text capital;
	private Text text;
	public string localizedKey = "INSERT_KEY_HERE";
		
	void Awake(){
		capital = GetComponent<Text>();
		text = transform.Find("Text").GetComponent<Text>();
	}

	void OnEnable(){
		UpdateText();
		GameManager.OnLanguageChanged += UpdateText;
	}

	void OnDisable(){
		GameManager.OnLanguageChanged -= UpdateText;
	}

	public void UpdateText(){		
		string m = LanguageManager.Instance.GetTextValue(localizedKey).Replace("\\n", "\n");
		// For example, "Hello" gives a capital of "H" and a remaining text of "ello".
		capital.text = m.Substring(0, 1);
		text.text = m.Substring(1, m.Length-1);
	}
}
