/*
 * On Awake, initializes the attached CharacterPreview, then looks up the prefabs for
 * GameInfoController's default bow and bracer and passes their names to the preview.
 */
using UnityEngine;

public class CharacterPreviewInit : MonoBehaviour
{
    void Awake()
    {
        GetComponent<CharacterPreview>().Init();

        GameObject bow = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BOW, GameInfoController.Instance.GetDefaultBow());
        GetComponent<CharacterPreview>().ChangeBow(bow.name);

        GameObject bracer = GameController.GetInstance().GetPrefab(PrefabManager.GameElement.BOW, GameInfoController.Instance.GetDefaultBracer());
        GetComponent<CharacterPreview>().ChangeBracer(bracer.name);
    }  	
}
