/*
 * Supplies the narrator's start and end world positions, choosing the iPad or iPhone transform
 * pair by Device.IsIPad on every read, so moving those transforms changes the result.
 */
using UnityEngine;

public class NarratorPosition : MonoBehaviour
{
	public Transform initPosIpad;
	public Transform endPosIpad;
	public Transform initPosIphone;
	public Transform endPosIphone;
	
	public Vector3 initPosition{ get{
		if(Device.IsIPad)
		{
			return initPosIpad.position;
		}
		return initPosIphone.position;
	}}
	
	public Vector3 endPosition{ get{
		if(Device.IsIPad)
		{
			return endPosIpad.position;
		}
		return endPosIphone.position;
	}}
	
	private void Awake()
	{
		useGUILayout = false;
	}
}
