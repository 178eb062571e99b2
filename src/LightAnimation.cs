using UnityEngine;

/// <summary>The light of a chest model (set in the scene).</summary>
public class LightAnimation : MonoBehaviour
{
}
