using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Map chest that shows a sprite for its type and, when unlocked, shakes and glows until tapped to
/// open.
/// </summary>
public class MapChestButton : MonoBehaviour
{
    // El estado del cofre (bloqueado, desbloqueado, etc...)
    public LevelManager.CHEST_STATE state;
    // El tipo de cofre
    public GachaManager.CHEST_TYPES type;
    // El tween de "sacudida" del cofre
    private Tweener shakeTween;
    // La imagen del cofre
    private Image image;
    // El botón del cofre
    private Button openButton;
    // El efecto que aparece cuando está desbloqueado el cofre
    public ParticleSystem glowChest;
    /// <summary>
    /// EmissionModule is a struct that wraps the particle system, so it is cached once here.
    /// </summary>
    private ParticleSystem.EmissionModule emission;

    /// <summary>
    /// Conseguir los componentes necesarios
    /// </summary>
    private void Awake()
    {
        image = this.GetComponent<Image>();
        openButton = this.GetComponent<Button>();
        emission = glowChest.emission;
    }

    /// <summary>
    /// Actualizar la informacion del cofre
    /// </summary>
    public void InitChest()
    {
        // Components are fetched again in case InitChest runs before Awake.
        if(image == null)
        {
            image = this.GetComponent<Image>();
        }

        if(openButton == null)
        {
            openButton = this.GetComponent<Button>();
        }

        // Si se trata de un cofre vacio, desactivar el objeto
        if(type.Equals(GachaManager.CHEST_TYPES.NO_CHEST))
        {
            // NO_CHEST hides the object and skips the state handling entirely.
            this.gameObject.SetActive(false);
            return;
        }
        else
        {
            // Escoger el sprite correspondiente al tipo de cofre
            switch (type)
            {
                case GachaManager.CHEST_TYPES.WOODEN_CHEST:
                    image.sprite = LevelManager.instance.woodenChestSprite;
                    break;
                case GachaManager.CHEST_TYPES.EPIC_CHEST:
                    image.sprite = LevelManager.instance.epicChestSprite;
                    break;
                case GachaManager.CHEST_TYPES.EVIL_CHEST:
                    image.sprite = LevelManager.instance.evilChestSprite;
                    break;
                case GachaManager.CHEST_TYPES.MAGIC_CHEST:
                    image.sprite = LevelManager.instance.magicChestSprite;
                    break;
                // Types without a case keep whatever sprite the Image already has.
                default:
                    break;
            }
        }

        // Comportamiento general de cada tipo de cofre
        switch (state)
        {
            // En estado bloqueado, desactiva el efecto
            case LevelManager.CHEST_STATE.LOCKED:
                glowChest.gameObject.SetActive(false);
                break;
            // En estado desbloqueado, e inicializa el cofre para ser abierto
            case LevelManager.CHEST_STATE.UNLOCKED:
                UnlockChest();
                break;
            // En estado abierto, desactiva los componentes relacionados con la apertura
            case LevelManager.CHEST_STATE.OPENED:
                glowChest.gameObject.SetActive(false);
                openButton.gameObject.SetActive(false);    
                break;
        }
    }
   
    /// <summary>
    /// Desbloquear el cofre para que el usuario pueda abrirlo
    /// Hacerlo interactivo
    /// </summary>
    public void UnlockChest()
    {
        Utils.Log("UnlockChest");

        // Typo de DOTween para generar la "sacudida" del cofre
        if (shakeTween != null)
            shakeTween.Kill(true);
        shakeTween = this.transform.DOShakePosition(3, 5, 30, 90f, false, true).SetLoops(-1).SetEase(Ease.InOutExpo);
        glowChest.gameObject.SetActive(true);
        state = LevelManager.CHEST_STATE.UNLOCKED;
        // Listeners are cleared first so repeated unlocks never stack several OpenChest calls.
        openButton.onClick.RemoveAllListeners();
        openButton.onClick.AddListener(OpenChest);
    }

    /// <summary>
    /// Abre el cofre e informa al GUIManager para que abra el panel en consccuencia
    /// Detiene la "sacudida" del cofre
    /// </summary>
    public void OpenChest()
    {
        Utils.Log("OpenChest");
        // Removing the listener before anything else stops a second tap from opening the chest
        // twice.
        openButton.onClick.RemoveAllListeners();
        glowChest.gameObject.SetActive(false);
        state = LevelManager.CHEST_STATE.OPENED;
        openButton.gameObject.SetActive(false);
        GUIManagerMenu.instance.OpenChestPanel(type, false, false);

        // Kill(true) completes the tween first, so the shake ends at its final position.
        shakeTween.Kill(true);

        AnalyticsManager.instance.MapChest();
    }
}
