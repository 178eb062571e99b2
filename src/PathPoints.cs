/*
 * Keeps an ordered array of transforms whose positions are looked up by shop index, and draws a
 * wire sphere at each one in the editor.
 */
using UnityEngine;

public class PathPoints : MonoBehaviour 
{
	public Transform[] points;
	public Color gizmoColor;
	public float pointGizmoRadius = 0.5f;


	private void Awake()
	{
		useGUILayout = false;
	}
	
	public Vector3 GetPosition(int shopIndex)
	{
		return points[shopIndex].position;
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.color = gizmoColor;
		foreach (Transform point in points)
		{
			Gizmos.DrawWireSphere(point.position, pointGizmoRadius);
		}
	}
}
