/*
 * Shows or hides the shop narrator by toggling all its skinned mesh renderers. Show also starts
 * the idle animation through an AnimationNarratorController, which must be on the same GameObject.
 */
using UnityEngine;

public class ShopNarratorController : MonoBehaviour {
  void Awake () {
    useGUILayout = false;
  }


  public void Init () {
    Show();
  }


  public void End () { }
	public SkinnedMeshRenderer[] meshRenderers;
  public void Show () {
    for (int i = 0; i < meshRenderers.Length; i++) {
      meshRenderers[i].enabled = true;
    }
    GetComponent<AnimationNarratorController>().PlayIddleInit();
  }


  public void Hide () {
    for (int i = 0; i < meshRenderers.Length; i++) {
      meshRenderers[i].enabled = false;
    }
  }

}
