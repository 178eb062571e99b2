/*
 * Drives a reusable purchase dialog. Callers first open it with OpenBuyMore or OpenBuyItem, which
 * show the menu's buy-more view, hide all four action buttons and fill in the localized title, the
 * question and the cost texts. Then they call AddAction or AddVideoAction to reveal and wire only
 * the buttons they need. The close button is wired once in Awake and plays the close sound before
 * closing. Each wiring call removes the button's earlier listeners, so reopening the panel for
 * another purpose leaves no old callback attached.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class BuyMorePanel : MonoBehaviour {

	public LocalizedAsset title;
	public LocalizedAsset question;
	public Text cost;
	public Text costSmall;

	public Button buyMoreButton;
	public Button buyMoreSmallButton;
	public Button videoButton;
	public Button videoRightButton;
	public Button closeButton;

	void Awake(){
		closeButton.onClick.AddListener (() => {
			SoundManager.instance.PlayClip (GUIManagerMenu.instance.closeSound, false);
			GUIManagerMenu.instance.CloseBuyMore ();
		});
	}

	public void OpenBuyMore(string titleKey, string questionKey, int c){
		GUIManagerMenu.instance.OpenBuyMore ();
		// Hiding every action button here lets each caller show only the ones it wires afterwards,
		// so AddAction or AddVideoAction must come after this call or its button is hidden again.
		buyMoreButton.gameObject.SetActive (false);
		buyMoreSmallButton.gameObject.SetActive (false);
		videoButton.gameObject.SetActive (false);
		videoRightButton.gameObject.SetActive (false);
		title.localizedKey = titleKey;
		title.UpdateText ();
		question.localizedKey = questionKey;
		question.UpdateText ();
		// The value shown is c converted through UserManager.GetGemsPerGold, while OpenBuyItem
		// shows c unchanged.
		cost.text = UserManager.instance.GetGemsPerGold(c).ToString();
		costSmall.text = cost.text;
	}

	public void OpenBuyItem(string titleKey, string questionKey, int c){
		GUIManagerMenu.instance.OpenBuyMore ();
		buyMoreButton.gameObject.SetActive (false);
		buyMoreSmallButton.gameObject.SetActive (false);
		videoButton.gameObject.SetActive (false);
		videoRightButton.gameObject.SetActive (false);
		title.localizedKey = titleKey;
		title.UpdateText ();
		question.localizedKey = questionKey;
		question.UpdateText ();
		cost.text = c.ToString();
		costSmall.text = cost.text;
	}

	public void AddAction(System.Action action, bool small = false){
		if (!small) {
			buyMoreButton.gameObject.SetActive (true);
			// Clearing first keeps only the latest action; without it, one click would also run
			// the actions wired by earlier openings.
			buyMoreButton.onClick.RemoveAllListeners ();
			buyMoreButton.onClick.AddListener (() => {
				action ();
			});
		} else {
			buyMoreSmallButton.gameObject.SetActive (true);
			buyMoreSmallButton.onClick.RemoveAllListeners ();
			buyMoreSmallButton.onClick.AddListener (() => {
				action ();
			});
		}
	}

	public void AddVideoAction(System.Action action, bool right = false){
		if (!right) {
			videoButton.gameObject.SetActive (true);
			videoButton.onClick.RemoveAllListeners ();
			videoButton.onClick.AddListener (() => {
				action ();
			});
		} else {
			videoRightButton.gameObject.SetActive (true);
			videoRightButton.onClick.RemoveAllListeners ();
			videoRightButton.onClick.AddListener (() => {
				action ();
			});
		}
	}
}
