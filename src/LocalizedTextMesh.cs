/*
 * Keeps a TextMeshPro filled with the localized string for localizedKey. It refreshes on enable
 * and on each language change while enabled, turning literal backslash-n into newlines.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;

[RequireComponent(typeof(TextMeshPro))]
public class LocalizedTextMesh : MonoBehaviour {
	private TextMeshPro text;
	public string localizedKey = "INSERT_KEY_HERE";

	void Awake(){
		text = GetComponent<TextMeshPro>();
	}

	void OnEnable(){
		UpdateText();
		GameManager.OnLanguageChanged += UpdateText;
	}

	void OnDisable(){
		GameManager.OnLanguageChanged -= UpdateText;
	}

	public void UpdateText(){
		text.SetText(LanguageManager.Instance.GetTextValue(localizedKey).Replace("\\n", "\n"));
	}
}
