/*
 * Disposes of a spent arrow object. Desactive destroys the "Particles" child found in Start, turns
 * off any LineRenderer and hides the "Model" child. It then destroys the whole object after time
 * seconds. Hide instead moves the object far out of view.
 */
using UnityEngine;
using System.Collections;

public class DesactiveArrow : MonoBehaviour
{
		public float time = 4f;
		private GameObject particleSyst;

		void Awake ()
		{
				useGUILayout = false;
		}

		// Use this for initialization
		void Start ()
		{
				if (transform.FindChild ("Particles") != null) {
						particleSyst = transform.FindChild ("Particles").gameObject;
				}
		}

		public void Hide ()
		{
				this.transform.position = Vector3.one * 1000f;
		}

		public void Desactive ()
		{
				if (this.particleSyst != null) {
						Destroy (this.particleSyst);
				}
				if (this.GetComponent<LineRenderer> () != null) {
						this.GetComponent<LineRenderer> ().enabled = false;
				}
				// Needs a "Model" child; without one, FindChild returns null and this line throws.
				this.transform.FindChild ("Model").gameObject.SetActive (false);
				StartCoroutine (DestroyThis ());
		}

		private	IEnumerator DestroyThis ()
		{
				yield return new WaitForSeconds (this.time);
				Destroy (this.gameObject);
		}
}
