/*
 * Moves a single blinking hand image over a target, either a world object projected through the
 * main camera or a UI rect, and hides it on StopFollow. Every Follow overload first stops the
 * previous follow, so only one target is tracked at a time; only the overload that takes a
 * callback leaves the clickable hand button shown. Pause stops the coroutine but keeps
 * currentStatus, which Resume uses to follow the same target again.
 */
using UnityEngine;
using System.Collections;

public class HandTutorialController : MonoBehaviour
{

    /// <summary>
    /// Snapshot of the current follow, kept so that following can restart after a pause.
    /// </summary>
    private class HandStatus {
        public GameObject target;
        public float clickTime;
        public bool isRectTransform;

        public HandStatus(GameObject t, float ct, bool isRect) {
            this.target = t;
            this.clickTime = ct;
            this.isRectTransform = isRect;
        }
    }

    public static HandTutorialController Instance { get; private set; }

	// Editor public.
    public Camera canvasCamera;
	public RectTransform canvasRect;
	public RectTransform handTransform;
    public UnityEngine.UI.Button handButton;

	// Private attributes.
	private GameObject trackingObject;
    private HandStatus currentStatus;
    
	private float lastBlinkTime;
	public float clickTime = 0.5f;

    private UnityEngine.UI.Image handImage;

    // MonoBehaviour methods.
    void Awake() {
        this.handImage = handTransform.GetComponent<UnityEngine.UI.Image>();
        HandTutorialController.Instance = this;
		// Hides the hand and the button at start.
		StopFollow (null);

        OptionsPanel.OnPauseRaiseEvent += Pause;
        OptionsPanel.OnPauseDismissEvent += Resume;
	}

    void ShowHand(bool doShow) {
        this.handImage.enabled = doShow;
    }

    internal void Pause() {
        this.StopAllCoroutines();
        this.ShowHand(false);
    }

    public void Resume() {
        if (this.currentStatus != null) {
            StartCoroutine(this.FollowCoroutine(this.currentStatus.target, this.currentStatus.clickTime, this.currentStatus.isRectTransform));
        }
    }

    public void StopFollow(GameObject o) {
        this.trackingObject = null;
        this.currentStatus = null;
        StopAllCoroutines();
        this.ShowHand(false);
        handTransform.gameObject.SetActive(false);
        handButton.gameObject.SetActive(false);
    }

    internal void Follow(GameObject target, System.Action touched) {
        StopFollow (null);
        handButton.gameObject.SetActive(true);
        handButton.onClick.RemoveAllListeners();
        handButton.onClick.AddListener(() => {
            // The listener removes itself first, so the callback fires only once per Follow.
            handButton.onClick.RemoveAllListeners();
            touched.SafeInvoke(false);
        });
        StartCoroutine (FollowCoroutine (target, clickTime));
    }

	public void Follow(GameObject target) {
		Follow (target, clickTime);
	}

	public void Follow(GameObject target, float blinkTime) {
		StopFollow (null);
		StartCoroutine (FollowCoroutine (target, blinkTime));
	}

    public void Follow(RectTransform target)
    {
        Follow(target, clickTime);
    }

    public void Follow(RectTransform target, float blinkTime)
    {
        StopFollow(null);
        StartCoroutine(FollowCoroutine(target.gameObject, blinkTime, true));
    }

    private Vector2 ToScreenPosition(Transform t) {
        return canvasCamera.WorldToScreenPoint(t.position);
    }
        
    private IEnumerator FollowCoroutine (GameObject target, float clickTime, bool isRectTranform = false) {
        currentStatus = new HandStatus(target, clickTime, isRectTranform);
        this.trackingObject = target;
        this.handTransform.gameObject.SetActive (true);
        this.ShowHand(false);
        // Blinks on unscaled time, so it still works while time scale is zero; with clickTime 0.5
        // the hand first appears 0.5 s after start and then toggles every 0.5 s.
        var nextToggleTime = Time.unscaledTime + clickTime;
        // Ends when the target is destroyed or when StopFollow clears trackingObject.
        while (trackingObject != null && trackingObject.transform != null) {
            if (!isRectTranform) {
                var newPosition = Camera.main.WorldToViewportPoint(trackingObject.transform.position);
                // World targets map viewport coordinates to canvas pixels: viewport (0.5, 0.25) on
                // a 1080 by 1920 canvas gives (540, 480).
                this.handTransform.anchoredPosition = new Vector2 (newPosition.x * canvasRect.sizeDelta.x, newPosition.y * canvasRect.sizeDelta.y);
            }
            else {
                this.handTransform.position = (Vector2)target.GetComponent < RectTransform>().position;
                // Drops the z component so the hand stays on the canvas plane.
                handTransform.localPosition = (Vector2)handTransform.localPosition;
            }
            if (Time.unscaledTime > nextToggleTime) {
                nextToggleTime = Time.unscaledTime + clickTime;
                ShowHand(! this.handImage.enabled);
            }

            yield return null;
        } 
    
        this.ShowHand(false);
        currentStatus = null;
    }
}
