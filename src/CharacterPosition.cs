/*
 * Holds four Inspector-assigned Transforms for normal and construction character positions.
 */
using UnityEngine;

public class CharacterPosition : MonoBehaviour {

    public Transform iphonePos;

    public Transform ipadPos;

    public Transform iphoneConstructionPos;

    public Transform ipadConstructionPos;
}
