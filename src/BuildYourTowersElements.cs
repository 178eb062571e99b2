/*
 * Runs a scripted build tutorial over a fixed list of slots: it gifts ectoplasm, then freezes time
 * for each slot in order and points the hand at it until the slot is touched and built. The built
 * callback of each slot calls NextElementInTutorial, which sets IsDone once the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildYourTowersElements : MonoBehaviour {

	private Collector collector;

	public List<BaseElement> elements;
	private List<BaseElement> elementsLeft;

	public int ectoplasmToGift = 200;

    public bool IsDone { get; private set; }

	public void StartTutorial() {
		if (LevelController.GetInstance().GetCurrentLevel() + 1 == 2) {
			SingletonManager<GAManager>.Instance.GADesignHandler("FTUE",":","22",":","Tutorial_Towerbuilder_Start",0f);
		}
		this.collector = FindObjectOfType<Collector> ();
		this.IsDone = false;
		// Works on a copy, so the configured list stays intact for the first-step check.
		this.elementsLeft = new List<BaseElement> (elements);
		this.collector.AddSouls(ectoplasmToGift);
		for(var i = 0; i < elementsLeft.Count; i++) {
			elementsLeft [i].OnElementWasBuiltAction = NextElementInTutorial;
		}
		NextElementInTutorial ();
	}

	private void OnSlotWasTouched(BaseElement selected) {
		StartCoroutine(this.OnStrategicWasTouchedCoroutine(selected));
	}

	private IEnumerator OnStrategicWasTouchedCoroutine(BaseElement selected) {
		yield return new WaitForUnscaledSeconds (0.2f);
		selected.touched(true);
        HandTutorialController.Instance.StopFollow(null);
		elementsLeft.Remove (selected);
	}

	private void NextElementInTutorial() {
		if(elementsLeft.Count > 0) {
			Time.timeScale = 0;
			StartCoroutine(this.WaitAndStartNextCoroutine());
		} else {
            this.IsDone = true;
            Time.timeScale = 1;
        }
	}

	private IEnumerator WaitAndStartNextCoroutine() {
		// After the first slot, time runs for 1.2 s with SGController disabled before it is paused
		// again.
		if (elementsLeft [0] != elements [0]) {
			Time.timeScale = 1;
			SGController.Enabled = false;
			yield return new WaitForSeconds (1.2f);
		}
		SGController.Enabled = true;
		Time.timeScale = 0;
        HandTutorialController.Instance.Follow(elementsLeft[0].gameObject, () => OnSlotWasTouched(elementsLeft[0]));
	}

}
