/*
 * A pooled floating number for damage and similar counts. Generate clones the object under the
 * battle GUI, inactive. ChangeMessage sets the text and styles it as normal or critical, then
 * StartFade runs the fade, rise and optional pulse tweens. The fade-out's completion calls
 * EndMessage, which hides the text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MessageText : MonoBehaviour, FenvotiaPool.IPooleableObject {
	private Text txt;
	public MESSAGE_TYPE type;
	public bool isShowing;
	public Color criticalColor;

	void Awake(){
		txt = GetComponent<Text>();
		txt.enabled = false;
	}

	public FenvotiaPool.IPooleableObject Generate(){
		GameObject message;
		message = GameObject.Instantiate(this.gameObject, LevelSettings.instance.guiManager.transform);
		message.SetActive(false);
		return message.GetComponent<MessageText>();
	}

	public void DestroyObject(){
		Destroy(this.gameObject);		
	}

	public void ChangeMessage(MESSAGE_TYPE t, int amount, float duration = 1f, float delayInScreen = 1f, bool critical = false, bool ignoreTimescale = false){
		type = t;
		txt.enabled = true;
		txt.text = amount.ToString();
		isShowing = true;
		// Critical hits use font size 100 and criticalColor; normal hits reset to size 60 and
		// white, since pooled objects keep their last style.
		if(critical){
			txt.fontSize = 100;
			txt.color = criticalColor;
		} else {
			txt.fontSize = 60;
			txt.color = Color.white;
		}
		StartFade(duration, delayInScreen, ignoreTimescale, critical);
	}

	public void StartFade(float duration, float delayInScreen, bool ignoreTimescale, bool critical){
		txt.DOFade(1f, duration).SetUpdate(ignoreTimescale).SetEase(Ease.Flash);
		txt.DOFade(0f, duration).SetDelay(delayInScreen).OnComplete(EndMessage).SetUpdate(ignoreTimescale);
		// Both targets are taken from the position at call time: the text rises 1 unit during the
		// fade-in, then heads for start + 4 after the delay. These moves run on scaled time.
		txt.transform.DOMoveY(txt.transform.position.y+1f, duration);	
		txt.transform.DOMoveY(txt.transform.position.y+4f, duration).SetDelay(delayInScreen);		
		if(critical){
			// The pulse grows to 2x in 0.2 s, then returns to an absolute scale of 1 starting at
			// 0.2 s.
			txt.transform.DOScale(2f, 0.2f).SetEase(Ease.InOutFlash);
			txt.transform.DOScale(1f, 0.2f).SetEase(Ease.InOutFlash).SetDelay(0.2f);
		}		
	}

	public void EndMessage(){		
		isShowing = false;
		txt.enabled = false;	
	}
}
