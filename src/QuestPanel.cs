using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Quest list panel: entry 0 is the "All Quests" chest reward, entries from 1 on map to active
/// quests with an offset of one.
/// </summary>
public class QuestPanel : MonoBehaviour
{
    // El objeto del timer para resetear los quests
    public GameObject timerParent;
    // El texto del timer para resetear los quests
    public Text timerText;
    // Icono del oro
    public Sprite goldIcon;
    // Icono de Gemas
    public Sprite gemsIcon;
    // Icono del cofre Gratis
    public Sprite freeChestIcon;
    // Icono del cofre Madera
    public Sprite woodenChestIcon;
    // Icono del cofre Epico
    public Sprite epicChestIcon;
    // El botón de cerrar
    public Button backButton;

    [Header("Quests")]
    // Los objetos de los quests
    public List<GameObject> backQuests;
    // Los nombres de los quests (en archivos localizados)
    public List<LocalizedCombinedAsset> questNames;
    // Los nombres de los quests (en textos)
    public List<Text> questNamesTexts;
    // Los textos con los valores del progreso del quest
    public List<Text> fillTexts;
    // Las imagenes con los valores del progreso del quest
    public List<Image> fillAmounts;
    // Los iconos de las recompensas
    public List<Image> icons;
    // Los textos con las cantidades de las recompensas
    public List<Text> amounts;
    // Los botones para reclamar las recompensas
    public List<Button> claimButtons;
    // Los botones para refrescar los quests
    public List<Button> refreshButtons;
    // Los textos de los botones para reclamar
    public List<Text> claimTexts;
    // Los textos de completado
    public List<Text> completeTexts;
    // Los bloqueadores de los quests
    public List<Image> blockers;

    private void Awake()
    {
        // Ocultar el panel de quests
        backButton.onClick.AddListener(() => {
            SoundManager.instance.PlayClip(GUIManagerMenu.instance.backSound, false);
            GUIManagerMenu.instance.HideQuestsPanel();
        });
    }

    private void OnEnable()
    {
        Utils.Log("Time: "+System.DateTime.Now.ToString());
        timerParent.SetActive(false);
        // Checks for a reset before drawing so a reload shows at once.
        CheckIfReloadQuests();
        UpdateInfo();
    }

    private void OnDisable()
    {
        // Stops the countdown while hidden; OnEnable starts it again when needed.
        this.StopAllCoroutines();
    }

    /// <summary>
    /// Chequea si se pueden reiniciar los quests
    /// </summary>
    public void CheckIfReloadQuests()
    {
        // Conseguir el tiempo entre el ultimo reset de quests y el tiempo actual
        System.TimeSpan passedTime = System.DateTime.Now - GameManager.instance.lastQuestsReload;

        Utils.Log("Time: " + passedTime);

        // Si se completaron todos los quests y pasaron mas de 6 horas, reiniciar los quests
        if(GameManager.instance.questsState == 2 && passedTime.TotalHours >= 6)
        {
            Utils.Log("Reload Quests");
            ReloadQuests();
        }
        // Si se completaron todos los quests y no pasaron 6 horas todavía, comienza la cuenta regresiva
        else if(GameManager.instance.questsState == 2)
        {
            Utils.Log("Cannot Reload Quests");
            timerParent.SetActive(true);
            // The deadline is the last reload plus 6 hours, e.g. a reload at 09:00 allows the next
            // at 15:00.
            QuestManager.instance.nextTimeToReload = GameManager.instance.lastQuestsReload.AddHours(6);
            StartCoroutine(CheckTime());
        }
    }

    /// <summary>
    /// Corutina para manejar la cuenta regresiva y actualizar el texto
    /// </summary>
    IEnumerator CheckTime()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        while(true)
        {
            // Uses local time on both sides, so changing the device clock moves the countdown.
            if (System.DateTime.Compare(System.DateTime.Now, QuestManager.instance.nextTimeToReload) < 0)
            {
                System.TimeSpan time = QuestManager.instance.nextTimeToReload - System.DateTime.Now;
                string hours;
                // Pads each part to two digits, e.g. 5 h 3 min 9 s shows "05:03:09"; days are not
                // shown.
                if (time.Hours < 10)
                {
                    hours = "0" + time.Hours;
                }
                else
                {
                    hours = time.Hours.ToString();
                }
                string minutes;
                if (time.Minutes < 10)
                {
                    minutes = "0" + time.Minutes;
                }
                else
                {
                    minutes = time.Minutes.ToString();
                }
                string seconds;
                if (time.Seconds < 10)
                {
                    seconds = "0" + time.Seconds;
                }
                else
                {
                    seconds = time.Seconds.ToString();
                }
                timerText.text = hours + ":" + minutes + ":" + seconds;
            }
            else
            {
                timerText.text = "00:00:00";
                // Stops this coroutine, so the yield below is never resumed after a reload.
                StopAllCoroutines();
                ReloadQuests();
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Reinicia los quests
    /// </summary>
    public void ReloadQuests()
    {
        timerParent.SetActive(false);
        QuestManager.instance.ResetQuests();
        StopAllCoroutines();
    }

    /// <summary>
    /// Actualiza la info de los quests
    /// </summary>
    public void UpdateInfo()
    {
        //Ocultar el ícono de reclamar
        GUIManagerMenu.instance.canClaimIcon.SetActive(false);

        // Actualizar Quest "All Quests"
        UpdateAllQuestInfo();

        // Actualizar los otros cuatro quests
        for (int i = 1; i < backQuests.Count; i++)
        {
            // Información del progreso del quest
            fillTexts[i].text = QuestManager.instance.activeQuests[i-1].quest.progress + "/" + QuestManager.instance.activeQuests[i-1].quest.target;
            // A target of 0 would divide to infinity or NaN in the fill.
            fillAmounts[i].fillAmount = (float)QuestManager.instance.activeQuests[i-1].quest.progress / QuestManager.instance.activeQuests[i-1].quest.target;

            // Icono de la recompensa
            switch (QuestManager.instance.activeQuests[i-1].quest.rewardType)
            {
                case QuestManager.REWARD_TYPES.GOLD:
                    icons[i].sprite = goldIcon;
                    break;
                case QuestManager.REWARD_TYPES.GEMS:
                    icons[i].sprite = gemsIcon;
                    break;
            }

            // Nombre del quest
            questNames[i].firstLocalizedKey = QuestManager.instance.activeQuests[i-1].quest.questType.ToString();
            // The second key is the item's localized name, taken from its ItemInfo in
            // ElementsStore.
            questNames[i].secondLocalizedKey = ElementsStore.instance.GetElement(QuestManager.instance.activeQuests[i-1].quest.itemType).GetComponent<ItemInfo>().objectName;
            questNames[i].UpdateText();

            // Texto de la cantidad de la recompensa
            amounts[i].text = "x" + QuestManager.instance.activeQuests[i-1].quest.rewardAmount.ToString();

            // Si el quest esta completado, activar el botón de "Reclamar", desactivar el de "Refrescar" y cambiar el color del texto del botón
            // De lo contrario, ocurre lo opuesto
            if (QuestManager.instance.activeQuests[i-1].completed)
            {
                if (!QuestManager.instance.activeQuests[i-1].claimed)
                {
                    GUIManagerMenu.instance.canClaimIcon.SetActive(true);
                }

                claimButtons[i].interactable = true;
                refreshButtons[i].interactable = false;
                claimTexts[i].color = Color.white;
            }
            else
            {
                claimButtons[i].interactable = false;
                refreshButtons[i].interactable = true;
                claimTexts[i].color = Color.grey;
            }

            // Activar los objetos de bloqueo de interacciones, completado y de los botones para cada quest
            bool claimed = QuestManager.instance.activeQuests[i-1].claimed;
            // A claimed quest shows the blocker and "completed" text and hides both buttons,
            // whatever its completed state.
            blockers[i].gameObject.SetActive(claimed);
            completeTexts[i].gameObject.SetActive(claimed);
            claimButtons[i].gameObject.SetActive(!claimed);
            refreshButtons[i].gameObject.SetActive(!claimed);

        }

    }

    /// <summary>
    /// Actualizar el primer quest, el cual es "All Quests"
    /// </summary>
    private void UpdateAllQuestInfo()
    {
        fillTexts[0].text = QuestManager.instance.allQuests.GetCompletedQuests() + "/" + QuestManager.instance.allQuests.quests.Count;
        // An empty quest list divides by zero here.
        fillAmounts[0].fillAmount = (float)QuestManager.instance.allQuests.GetCompletedQuests() / QuestManager.instance.allQuests.quests.Count;

        switch (QuestManager.instance.allQuests.chestReward)
        {
            case GachaManager.CHEST_TYPES.FREE_CHEST:
                icons[0].sprite = freeChestIcon;
                break;
            case GachaManager.CHEST_TYPES.WOODEN_CHEST:
                icons[0].sprite = woodenChestIcon;
                break;
            case GachaManager.CHEST_TYPES.EPIC_CHEST:
                icons[0].sprite = epicChestIcon;
                break;
        }
        // The chest reward has no amount, so the count text is always hidden.
        amounts[0].gameObject.SetActive(false);

        if (QuestManager.instance.allQuests.GetCompletedQuests() >= QuestManager.instance.allQuests.quests.Count)
        {
            if (!QuestManager.instance.allQuests.claimed)
            {
                GUIManagerMenu.instance.canClaimIcon.SetActive(true);
            }
            claimButtons[0].interactable = true;
            claimTexts[0].color = Color.white;
        }
        else
        {
            claimButtons[0].interactable = false;
            claimTexts[0].color = Color.grey;
        }
        bool claimed = QuestManager.instance.allQuests.claimed;
        blockers[0].gameObject.SetActive(claimed);
        completeTexts[0].gameObject.SetActive(claimed);
        claimButtons[0].gameObject.SetActive(!claimed);
        // The "All Quests" entry is never refreshable.
        refreshButtons[0].gameObject.SetActive(false);
    }

    /// <summary>
    /// Reclamar la recompensa del quest
    /// </summary>
    public void ClaimReward(int index)
    {
        QuestManager.instance.ClaimReward(index);
    }

    /// <summary>
    /// Al completar un quest, se actualiza su información en pantalla
    /// </summary>
    public void CompleteQuest(int index)
    {
        // index is the active quest index; the +1 skips the "All Quests" entry in the UI lists.
        LevelSettings.instance.guiManager.popUpQuestScript.AddQuest(questNamesTexts[index + 1].text, fillTexts[index + 1].text, fillAmounts[index + 1].fillAmount);
    }
}
