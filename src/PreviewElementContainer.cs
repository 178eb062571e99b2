using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one preview child per item type and shows only the one matching the selected item.
/// </summary>
public class PreviewElementContainer : MonoBehaviour
{
    // Camara para la preview en Iphone
    public GameObject iphoneCamera;
    // Camara para la preview en Ipad
    public GameObject ipadCamera;
    // El padre de todos los elementos preview
    public Transform elementsParent;
    // Nombre del item
    public LocalizedAsset objectName;
    // Descripción del item
    public LocalizedAsset description;
    // La lista de preview elementes
    List<PreviewElement> elements;

    private void Awake()
    {
        // Iniciar la lista de preview elements
        elements = new List<PreviewElement>();
        foreach(Transform child in elementsParent)
        {
            // Every child of elementsParent must carry a PreviewElement or a null entry is added
            // and UpdateElementInfo throws.
            elements.Add(child.GetComponent<PreviewElement>());
        }
    }

    /// <summary>
    /// Actualiza todos los elementos informativo preview
    /// </summary>
    public void UpdateElementInfo(ItemInfo itemInfo)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            // Name and description are updated only when a match exists; with no match all
            // children hide and the old text stays.
            if(elements[i].type.Equals(itemInfo.previewElementType))
            {
                objectName.localizedKey = itemInfo.objectName;
                objectName.UpdateText();
                description.localizedKey = itemInfo.description;
                description.UpdateText();
                elements[i].gameObject.SetActive(true);
            }
            else
            {
                elements[i].gameObject.SetActive(false);
            }
        }
    }
}
