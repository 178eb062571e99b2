/*
 * Holds references to the parts of a chest model and lets callers swap the material on every chain
 * renderer at once.
 */
using UnityEngine;

public class ChestModel : MonoBehaviour {

	public ParticleSystem auraParticles;
	public Animation chestAnim;
	public LightAnimation lightAnimation;
	public EjectParts ejectParts;
	public SkinnedMeshRenderer model;
	public MeshRenderer[] chains;

	public void UpdateChainsMaterial(Material m){
		for (int i = 0; i < chains.Length; i++) {
			chains [i].material = m;
		}
	}

}
