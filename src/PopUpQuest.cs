using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Queued pop-up that shows quest progress one entry at a time, sliding in, holding, then sliding
/// back.
/// </summary>
public class PopUpQuest : MonoBehaviour
{
    public class QuestStatus
    {
        public string name;
        public string fillT;
        public float fillA;
    }
    // El texto con el nombre del quest
    public Text questName;
    // El texto con el valor de progreso del quest
    public Text fillText;
    // La imagen con el progreso del quest
    public Image fillAmount;
    // La cola con los PopUps pendientes
    Queue<QuestStatus> quests;
    // Chequeo si el PopUp está en pantalla
    bool isShowing = false;
    // El tiempo es pantalla del PopUp
    public float delayInScreen = 2;
    // Delay para chequear la cola
    public float checkTime = 2;
    // Iniciar la corutina para chequear la cola
    public WaitForSeconds waitTime;
    // La posición de inicio del PopUp
    Vector3 initPosition;
    // La posición destino del PopUp
    public List<Transform> popUpPositions;

    private void Awake()
    {
        // Conseguir la posición inicial
        initPosition = this.transform.position;

        // Built in Awake from checkTime, so changing checkTime later has no effect on the polling
        // interval.
        waitTime = new WaitForSeconds(checkTime);

        // Inicializar la cola
        quests = new Queue<QuestStatus>();

        // Iniciar la corutina
        StartCoroutine(CheckQueue());
    }

    /// <summary>
    /// Corutina que chequea si hay objetos en la cola
    /// </summary>
    IEnumerator CheckQueue()
    {
        // Polls every checkTime seconds; a new entry can wait up to that long before showing.
        while (true)
        {
            // Si no esta en pantalla un PopUp y si hay objetos en la cola mostrar el PopUp
            if (!isShowing && quests.Count > 0)
            {                
                ShowPopUp();
            }

            yield return waitTime;
        }
    }

    /// <summary>
    /// Añadir el quest a la cola de PopUps
    /// </summary>
    public void AddQuest(string name, string fillT, float fillA)
    {
        QuestStatus tmp = new QuestStatus();
        tmp.name = name;
        tmp.fillT = fillT;
        tmp.fillA = fillA;

        quests.Enqueue(tmp);
    }

    /// <summary>
    /// Muestra el siguiente PopUp de la cola
    /// </summary>
    private void ShowPopUp()
    {
        // Only called when the queue is non-empty, so Dequeue does not throw here.
        QuestStatus queststatus = quests.Dequeue();

        questName.text = queststatus.name;
        fillText.text = queststatus.fillT;
        fillAmount.fillAmount = queststatus.fillA;

        //Animación para mostrar el PopUP
        this.transform.DOMove(popUpPositions[(int)GameManager.instance.deviceType].position, 1).SetEase(Ease.OutBack).OnComplete(() => {
            HidePopUp();
        });
        // Set right away so the poll does not start another pop-up while this one animates.
        isShowing = true;
    }

    /// <summary>
    /// Esconde el PopUp
    /// </summary>
    private void HidePopUp()
    {
        //Animacion de vuelta a su posición inicial
        this.transform.DOMove(initPosition, 1).SetDelay(delayInScreen).SetEase(Ease.InBack).OnComplete(()  => {

            // Cleared only after the return tween ends, so one pop-up takes about 2 s in, plus
            // delayInScreen, plus 1 s out.
            isShowing = false;
        });
    }

}
