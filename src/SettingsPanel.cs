using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel for music, sound effects, privacy and credits.
/// </summary>
public class SettingsPanel : MonoBehaviour
{
    // Botón de cerrar el panel
    public Button closeButton;
    // Botón para activar volumen de la música
    public Button musicOnButton;
    // Botón para desactivar volumen de la música
    public Button musicOffButton;
    // Botón para activar los efectos de sonido
    public Button soundsOnButton;
    // Botón para desactivar los efectos de sonido
    public Button soundsOffButton;
    // Botón para abrir la ventana de preferencias de privacidad
    public Button privacySettingsButton;
    // Botón para restaurar el progreso a una version mas antigua de este
    public Button restoreButton;
    // Botón para mostrar los Credits
    public Button creditsButton;

    private void Awake()
    {
        closeButton.onClick.AddListener(GUIManagerMenu.instance.CloseSettingsPanel);

    }

    #region CONTROLS AC
    /// <summary>
    /// Activar la música
    /// </summary>
    public void SetMusic(bool actived)
    {
        if(actived)
        {
            // Volume is only ever 0 or 1, an on/off switch.
            GameManager.instance.musicVolume = 1;
            SoundManager.instance.PlayMusic(GameManager.instance.menuMusic, true);
        }
        else
        {
            GameManager.instance.musicVolume = 0;
        }

        SoundManager.instance.SetVolumeMusic(GameManager.instance.musicVolume);
        // Saves the sound setting after applying it.
        GameManager.instance.UpdateSoundInfo();
    }

    /// <summary>
    /// Activar los efectos de sonido
    /// </summary>
    public void SetSounds(bool actived)
    {
        if (actived)
        {
            GameManager.instance.soundVolume = 1;
        }
        else
        {
            GameManager.instance.soundVolume = 0;
        }

        SoundManager.instance.SetVolumeAll(GameManager.instance.soundVolume);
        GameManager.instance.UpdateSoundInfo();
    }
    #endregion

    /// <summary>
    /// Mostrar los creditos
    /// </summary>
    public void ShowCredits()
    {
        //Analytics
        PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "creditos");
        AnalyticsManager.instance.UseGUI();
    }
    /// <summary>
    /// Mostrar las preferencias de privacidad
    /// </summary>
    public void ShowPrivacySettings()
    {
        // The privacy page opens only with network access; offline the tap does nothing.
        if (!Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            //Analytics
            PersistentDataObject.instance.SetString(STRING_PARAMS.guiInteractor, "privacidad");
            AnalyticsManager.instance.UseGUI();

            Application.OpenURL("https://studio.example/product-privacy/");
        }
    }
}
