/*
 * Stores a start and an end transform per shop in one array: shop 2 uses entries 4 and 5, and
 * Distance is the straight line between them.
 */
using UnityEngine;

public class ShoppingArmPoints : MonoBehaviour 
{
	public Transform[] armTransform;
	
	private void Awake()
	{
		useGUILayout = false;
	}
	
	public Transform GetArmsStartTransform(int shop)
	{
		return armTransform[shop*2];
	}
	
	public Transform GetArmsEndTransform(int shop)
	{
		return armTransform[shop*2+1];
	}
	
	public float Distance(int shop)
	{
		return (armTransform[shop*2].position - armTransform[shop*2+1].position).magnitude;
	}
}
