/*
 * Waypoint that lays out totalRails positions one unit apart along x around itself, each with its
 * own enemy list, and hands itself to any enemy whose root object enters its trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class WayPointLogic : MonoBehaviour {

	public Vector3[] rails;
	public int totalRails=3;
	public List<EnemyIAController>[] railsEnemies;
	public Transform nextWP;
	public EnemyIAController.ENEMY_STATE exitState;
	public GameObject cover;
	// Use this for initialization
	protected virtual void Awake () {
		useGUILayout = false;
	
		rails = new Vector3[totalRails];
		railsEnemies = new List<EnemyIAController>[totalRails];
		for (int i=0; i<totalRails; i++) {
			Vector3 vaux=this.transform.position;
			// Integer division centres the rails: with 3 rails, the x offsets are +1, 0 and -1.
			vaux.x-=(i-(totalRails/2));
			rails[i]=vaux;
			railsEnemies[i]=new List<EnemyIAController>();
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Cover-based exit states fall back to STOP once the cover object has been destroyed.
		if ((exitState==EnemyIAController.ENEMY_STATE.COVER_MOVE) || (exitState==EnemyIAController.ENEMY_STATE.COVER_STATIC_MOVE)) {
			if (cover==null)
				exitState=EnemyIAController.ENEMY_STATE.STOP;
		}
	}
	public virtual void ResizeCollider(int n)
	{
		totalRails = n;
		Vector3 aux = this.GetComponent<BoxCollider>().size;
		aux.x = totalRails;
		this.GetComponent<BoxCollider>().size = aux; 
	}
	void OnTriggerEnter(Collider collider){
		if (Utils.SafeCompare(collider.transform.root.tag, "enemy"))
			collider.transform.root.GetComponent<MoveEnemyController> ().ChangeWP (this);
	}
}
