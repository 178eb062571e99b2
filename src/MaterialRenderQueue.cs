/*
 * On Awake, gives the listed materials consecutive render queue values from
 * initRenderQueuePosition upward, skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialRenderQueue : MonoBehaviour {

	public List<Material> materialList;
	public int initRenderQueuePosition=1000;

	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	
		int index = initRenderQueuePosition;

		foreach(Material mat in materialList)
		{
			if(mat!=null){
				mat.renderQueue=index;
				index++;
			}
		}
	}
}
