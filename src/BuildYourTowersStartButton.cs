/*
 * Switches the start button between two sprite states and plays its particles only when the battle
 * can start; isActive keeps the last state so that a pause can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildYourTowersStartButton : MonoBehaviour {
	
	public ParticleSystem ectoplasmParticles;
	public ParticleSystem starsParticles;
	
	[Header("Normal State Sprites")]
	public SpriteState phase1State;
	[Header("No Ectoplasm Left State Sprites")]
	public SpriteState phase2State;

	private Button button;
	private Image image;

    public bool isActive;

	void Awake() {
		this.button = GetComponent<Button>();
		this.image = GetComponent<Image>();
	}

	public void UpdateSprites(bool canStartGame) {
		this.isActive = canStartGame;
		if (canStartGame) {
			this.ectoplasmParticles.Play();
			this.starsParticles.Play();
			this.button.spriteState = this.phase2State;
		} else {
			this.ectoplasmParticles.Stop();
			this.starsParticles.Stop();
			this.button.spriteState = this.phase1State;
		}
	}
}
