/*
 * Plays a four-frame flipbook on this object's mesh, then hides and destroys the object. Init must
 * run before Play: it fills uvs with the four corner coordinates of each quarter of the texture
 * and resets the frame index. ChangeUV writes one frame every speed seconds and restarts itself
 * until all four frames have been shown. DestroyThis then hides the renderer and destroys the
 * object.
 */
using System.Collections;
using UnityEngine;

public class HitAnimation : MonoBehaviour
{
		public float speed = 0.1f;
		protected Mesh hitMesh;
		protected Vector2[,] uvs;
		protected int indexUV;

		void Awake ()
		{
				useGUILayout = false;
		}

		public virtual void Init ()
		{
				this.uvs = new Vector2[4,4];
				this.hitMesh = GetComponent<MeshFilter> ().mesh;

				uvs [0, 0] = new Vector2 (0f, 0.5f);
				uvs [0, 1] = new Vector2 (0.5f, 1f);
				uvs [0, 2] = new Vector2 (0.5f, 0.5f);
				uvs [0, 3] = new Vector2 (0f, 1f);
       
				uvs [1, 0] = new Vector2 (0.5f, 0.5f);
				uvs [1, 1] = new Vector2 (1f, 1f);
				uvs [1, 2] = new Vector2 (1f, 0.5f);
				uvs [1, 3] = new Vector2 (0.5f, 1f);
       
				uvs [2, 0] = new Vector2 (0f, 0f);
				uvs [2, 1] = new Vector2 (0.5f, 0.5f);
				uvs [2, 2] = new Vector2 (0.5f, 0f);
				uvs [2, 3] = new Vector2 (0f, 0.5f);
       
				uvs [3, 0] = new Vector2 (0.5f, 0f);
				uvs [3, 1] = new Vector2 (1f, 0.5f);
				uvs [3, 2] = new Vector2 (1f, 0f);
				uvs [3, 3] = new Vector2 (0.5f, 0.5f);
       
				this.indexUV = 0;
		}

		public virtual void Play ()
		{
				GetComponent<MeshRenderer> ().enabled = true;
				StartCoroutine (ChangeUV ());
				if (this.transform.childCount > 0) {
						// Detaches the first child so it outlives this object's destruction.
						this.transform.GetChild (0).parent = null;
				}
		}
  
		protected virtual IEnumerator ChangeUV ()
		{
				Vector2[] newUV = new Vector2[4];
				for (int i = 0; i < 4; i++) {
						newUV [i] = uvs [this.indexUV, i];
				}
				hitMesh.uv = newUV;
				this.indexUV++;
				yield return new WaitForSeconds (speed);
				if (this.indexUV < 4) {
						StartCoroutine (ChangeUV ());
				} else {
						StartCoroutine (DestroyThis ());
				}
		}
  
		protected virtual IEnumerator DestroyThis ()
		{
				GetComponent<MeshRenderer> ().enabled = false;
				// With speed 0.1, the four frames take 0.4 s, followed by 1 s hidden before
				// removal.
				yield return new WaitForSeconds (speed * 10f);
				Destroy (this.gameObject);
		}
}
