/*
 * Holds a prefab list and reports load and unload completion through events. Load and LoadAsync
 * only count the entries already in prefabList, fire OnLoadEndedEvent and then replace the load
 * handlers with empty delegates, so subscribers must subscribe again before each load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PrefabLoad : MonoBehaviour {
	public List<string> prefabNames; //Lista de nombres de prefabs ( player.prefab, gunSilenced.prefab)
	public List<GameObject> prefabList = new List<GameObject>();
	public string nameType = string.Empty;
	public string path = string.Empty;

	public float perc = 0f;
	public event Action<float> OnLoadProgressEvent = delegate(float obj) {};
	public event Action OnLoadEndedEvent = delegate {};
	public event Action OnUnloadEndedEvent = delegate {};
	int numPrefabsLoaded;

	/// <summary>
	/// Throws if prefabNames is null; otherwise true once the counted list size equals the number
	/// of names.
	/// </summary>
	public bool PrefabsLoaded{
		get{ return numPrefabsLoaded == prefabNames.Count;}
	}

	public void LoadAsync(){
		StartCoroutine( LoadCoroutine ( ) );
	}

	public IEnumerator LoadCoroutine(){
		 // Waits one frame before counting and signalling.
		 yield return null; 

		numPrefabsLoaded = prefabList.Count;
		OnLoadEndedEvent();
		ResetLoadEventManagers();
	}

	public void Unload(){
		prefabList.Clear ();
		numPrefabsLoaded = prefabList.Count;
		// An empty list, not null, so Load or LoadAsync can run again.
		prefabList = new List<GameObject>();
		Resources.UnloadUnusedAssets();
		
		// Unlike the load handlers, unload subscribers stay attached after firing.
		OnUnloadEndedEvent();
		
	}

	public void Load(){
		numPrefabsLoaded = prefabList.Count;
		OnLoadEndedEvent();
		ResetLoadEventManagers();
	}

	void Awake () 
	{
		useGUILayout = false;
		perc = 0f;
	}

	private void ResetLoadEventManagers()
	{
		OnLoadProgressEvent = delegate(float obj) {};
		OnLoadEndedEvent = delegate {};
	}

	private void ResetUnloadEventManagers()
	{
		OnUnloadEndedEvent = delegate {};
	}
}
