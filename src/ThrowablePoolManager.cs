/*
 * Destroys every ThrowableObject or MagicThrowable found in the scene on request, refreshing its
 * array with a new scene search before each reset.
 */
using UnityEngine;

public class ThrowablePoolManager : SingletonManager<ThrowablePoolManager> {

	ThrowableObject[] _throwPool;
	MagicThrowable[] _magicPool;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	protected void SetThrowablePool()
	{
		_throwPool = FindObjectsOfType<ThrowableObject> ();
	}
	protected void SetMagicPool()
	{
		_magicPool = FindObjectsOfType<MagicThrowable> ();
	}

	public void ResetThrowablePool()
	{
		SetThrowablePool ();
		if (_throwPool.Length > 0) {
			for (int i=0; i<_throwPool.Length; i++) {
				// Destroy takes effect at the end of the frame, so these objects still exist until
				// then.
				Destroy(_throwPool[i].gameObject);		
			}
			_throwPool.Initialize();
			Debug.LogWarning ("EL POOOOOOL!! " + _throwPool.Length);
		}

	}
	public void ResetMagicPool()
	{
		SetMagicPool ();
		if (_magicPool.Length > 0) {
			for (int i=0; i<_magicPool.Length; i++) {
				Destroy(_magicPool[i].gameObject);		
			}
			_magicPool.Initialize();
		}

	}


}
