using UnityEngine;

/// <summary>The parts a chest model throws out when it opens (set in the scene).</summary>
public class EjectParts : MonoBehaviour
{
}
