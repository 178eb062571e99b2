/*
 * Shows an idle hint: after waitTime seconds with no soul update, the hand points at the first
 * empty, buildable slot for up to handShowTime seconds, or until souls change or a box menu opens.
 * Show must run first, because Setup fills the collector and slot list that the coroutines use;
 * Hide removes the handler and stops everything.
 */
using UnityEngine;
using System.Collections;

public class BuildYourTowersFingerTutorial : MonoBehaviour
{

	public float waitTime = 7;
	public float handBlinkTime = 1;
	public float handShowTime = 3.5f;

	private float timeSinceLastUsage;
	private Collector collector;

	private BaseElement[] elements;

	private BoxMenuContext menu;

	private void Setup () {
		this.collector = FindObjectOfType<Collector> ();
		elements = FindObjectsOfType<BaseElement> ();
	}

	public void Show() {
		Setup ();
		StartCoroutine (this.FingerTutorialCoroutine ());
		this.collector.UpdateSoulsEvent += ResetTimer;
	}

	public void Hide() {
		if (collector != null) {
			this.collector.UpdateSoulsEvent -= ResetTimer;
		}
		StopAllCoroutines ();
        HandTutorialController.Instance.StopFollow (null);
	}

	private void ResetTimer () {
		this.timeSinceLastUsage = 0;
	}

	private IEnumerator FingerTutorialCoroutine() {
		while(true) {
			yield return null;
			// Counts scaled time, so the idle clock stops while time scale is zero, and it does
			// not advance while the hand is shown.
			this.timeSinceLastUsage += Time.deltaTime;
			if(this.timeSinceLastUsage >= this.waitTime) {
				yield return StartCoroutine(this.ShowHandCoroutine());
				this.timeSinceLastUsage = 0;
			}
		}
	}

	private IEnumerator ShowHandCoroutine() {
		var target = this.FindBuildableElement ();
		if(target != null && !IsMenuOpen()) {
            HandTutorialController.Instance.Follow(target, this.handBlinkTime);
			var timeLeft = this.handShowTime;
			// A soul update resets the timer to zero, which ends this loop early.
			while(this.timeSinceLastUsage > waitTime && timeLeft > 0 && !IsMenuOpen()) {
				timeLeft -= Time.deltaTime;
				yield return null;
			}
            HandTutorialController.Instance.StopFollow(null);
		}
	}

	private bool IsMenuOpen() {
		// Keeps the first menu found; while none exists it stays null and the search is repeated.
		if (menu == null) {
			menu = FindObjectOfType<BoxMenuContext> ();
		}
		return menu != null && menu.IsVisible();
	}

	private GameObject FindBuildableElement() {
	    if (elements != null) {
	        foreach (var elem in elements) {
	            if (elem.IsEmpty() && elem.CanBuild())
	                return elem.gameObject;
	        }
	    }
	    else {
	        Debug.LogError("No buildable elements for level: " + LevelController.GetInstance().GetCurrentLevel());
	    }
	    return null;

	}

}
