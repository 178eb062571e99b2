using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quiver slot button that hands its arrow back to the arrow list when tapped.
/// </summary>
public class QuiverButton : MonoBehaviour
{
    // El botón de flecha equivalente a este
    public Button arrowButton;
    // El índice de la flecha equivalente a este
    public int index;

    /// <summary>
    /// Descartar la flecha
    /// </summary>
    public void OnClickButton()
    {
        // Si el botón tiene una flecha, la descarta y reproduce el sonido del botón
        if (arrowButton != null)
        {
            // Re-enables the matching arrow button so that arrow can be picked again.
            arrowButton.interactable = true;
            GUIManagerMenu.instance.equipmentPanelScript.RemoveArrow(index);
            SoundManager.instance.PlayClip(GUIManagerMenu.instance.equipmentPanelScript.discardSound, false);
        }
    }
}
