/*
 * Puts a spent arrow away in two ways. Desactive removes its particles, hides its line and model,
 * and destroys the object after time seconds. Hide only moves it far off.
 */
using UnityEngine;
using System.Collections;

public class DeactiveArrow : MonoBehaviour {
	private GameObject particleSyst;

	public float time = 4;
	private WaitForSeconds t;

	private void Awake(){
		useGUILayout = false;
	}

	private void Start(){
		// The delay is cached once, so changes to time after Start are ignored.
		t = new WaitForSeconds(time);
		if(this.transform.Find("Particles") != null)
			particleSyst = this.transform.Find("Particles").gameObject;
	}

	public void Hide(){
		this.transform.position = Vector3.one * 1000;
	}
	public void Desactive(){
		if(particleSyst != null)
			Destroy(particleSyst);
		if(GetComponent<LineRenderer>() != null){
			GetComponent<LineRenderer>().enabled = false;
		}
		// A child named Model is required, and the root stays active so the coroutine can run.
		this.transform.Find("Model").gameObject.SetActive(false);
		StartCoroutine(DestroyThis());
	}

	IEnumerator DestroyThis(){
		yield return t;
		Destroy(this.gameObject);
	}
}
