/*
 * A pooled battle prompt image. Generate clones the object under the battle GUI, inactive, for the
 * pool. ChangeMessage sets the sprite and starts DOTween fade and scale tweens; when the fade-out
 * completes, EndMessage hides the image and clears isShowing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Message : MonoBehaviour, FenvotiaPool.IPooleableObject {
	public MESSAGE_TYPE type;
	private Image img;
	public bool isShowing;
	private Vector3 startScale;

	void Awake(){
		img = GetComponent<Image>();
		img.enabled = false;		
		// Captured once, so every show restarts from the prefab's scale rather than from the
		// enlarged scale of the last show.
		startScale = transform.localScale;
	}

	public FenvotiaPool.IPooleableObject Generate(){
		GameObject message;
		message = GameObject.Instantiate(this.gameObject, LevelSettings.instance.guiManager.transform);
		message.SetActive(false);
		return message.GetComponent<Message>();
	}

	public void DestroyObject(){
		Destroy(this.gameObject);
	}

	public void ChangeMessage(MESSAGE_TYPE t, Sprite sp, float duration = 1f, float delayInScreen = 1f, float scale = 2f, bool ignoreTimescale = false){
		type = t;
		img.enabled = true;
		img.sprite = sp;
		isShowing = true;
		StartFadeScale(duration, delayInScreen, scale, ignoreTimescale);
	}

	public void StartFadeScale(float duration, float delayInScreen, float scale, bool ignoreTimescale){
		img.DOFade(1f, duration).SetUpdate(ignoreTimescale);
		transform.localScale = startScale;
		transform.DOScale(scale, duration).SetUpdate(ignoreTimescale);
		// Fade-out starts delayInScreen seconds after the call. With the defaults (1 and 1), it
		// begins just as the fade-in ends, so there is no hold. With ignoreTimescale true, the
		// tweens keep running while the game is paused.
		img.DOFade(0f, duration).SetDelay(delayInScreen).OnComplete(EndMessage).SetUpdate(ignoreTimescale);
	}

	public void EndMessage(){
		isShowing = false;
		img.enabled = false;
	}
}
