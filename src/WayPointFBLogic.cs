/*
 * Waypoint that adds a fireball count and a wave index to the base setup.
 */
using UnityEngine;

public class WayPointFBLogic : WayPointLogic {

	public int totalFireBalls;
	public int waveThrowIndex;
	// Use this for initialization
	protected override void Awake() {
		base.Awake();
		useGUILayout = false;

	}
}
