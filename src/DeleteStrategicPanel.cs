/*
 * On each enable, shows half of strategicDelete's price as the refund and wires the destroy button
 * to remove it and close the panel, so strategicDelete must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteStrategicPanel : MonoBehaviour {

    public Button destroyButton;

    private Text destroyText;

    [HideInInspector]
    public StrategicObject strategicDelete;

    private void Awake()
    {      
        destroyText = destroyButton.transform.Find("Reward").GetComponent<Text>();
    }

    private void OnEnable()
    {
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        // Integer division: a price of 75 shows 37.
        destroyText.text = (strategicDelete.prize / 2).ToString();
        destroyButton.onClick.RemoveAllListeners();
        destroyButton.onClick.AddListener(() => DestroyStrategic());
    }


    private void DestroyStrategic()
    {
        strategicDelete.RemoveStrategic();
        gameObject.SetActive(false);
    }
}
