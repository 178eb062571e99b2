using UnityEngine;

/// <summary>
/// Marks a preview child with the item type it represents.
/// </summary>
public class PreviewElement : MonoBehaviour
{
    // El tipo de elemento de la preview (producto)
    public ELEMENT_TYPE type;
}
