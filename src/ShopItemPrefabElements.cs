/*
 * Drives the display of one shop item. Awake places a copy of priceSignPrefab under the
 * ItemSignsPos child, turns off the item's colliders and hides every sign child. SetLocked,
 * SetUnlocked and SetSold each show one sign child and swap the renderers' material. Assigning
 * GameItemPrefab reads that prefab's price and writes it into the sign's PriceText.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemPrefabElements : MonoBehaviour {
  void Awake () {
    useGUILayout = false;
    itemSignPosTransform = transform.FindChild("ItemSignsPos");
    GameObject gO = (GameObject)Instantiate(priceSignPrefab);
    priceSignTransform = gO.transform;
    priceSignTransform.parent = itemSignPosTransform;
    priceSignTransform.localPosition = Vector3.zero;
    priceSignTransform.localRotation = Quaternion.identity;
    SetCollidersEnabled(false);
    int i = 0;
    // Children are cached in sibling order, and the sign needs at least three: 0 is shown when
    // locked, 1 holds PriceText and is shown when unlocked, and 2 is shown when sold.
    childTrans = new Transform[priceSignTransform.childCount];
    foreach (Transform child in priceSignTransform) {
      childTrans[i++] = child;
      child.gameObject.SetActive(false);
    }
    textMesh = childTrans[1].FindChild("PriceText").GetComponent<TextMesh>();
    gO = null;
  }


  void Start () {
    // Turns lockedMessageKey into display text through Lang; lockedMessage stays empty until Start
    // has run.
    lockedMessage = Lang.getText(lockedMessageKey);
  }


  public void SetCollidersEnabled (bool enable) {
    foreach (Collider item in colliders) {
      item.enabled = enable;
    }
  }


  void SetColor (Color color) {
    foreach (Renderer renderer in renderers) {
      // Reading .material makes Unity give each renderer its own material instance, so the color
      // change does not alter the shared asset.
      renderer.gameObject.GetComponent<Renderer>().material.color = color;
    }
  }


  void SetMaterial (Material material) {
    foreach (Renderer renderer in renderers) {
      // A null material leaves the current one in place instead of clearing it.
      if (material != null) {
        renderer.gameObject.GetComponent<Renderer>().material = material;
      }
    }
  }

  public int prize;
  public GameObject priceSignPrefab;
  public List<Renderer> renderers;
  public List<Collider> colliders;
  public Material unlockedMat;
  public Material lockedMat;
  public string lockedMessageKey = "SHOP_ITEM_LOCKED_MESSAGE_DEFAULT";
  public string lockedMessage = string.Empty;
  private GameObject priceSignInstantiated;
  private Transform[] childTrans;
  private GameObject gameItemPrefab;
  private TextMesh textMesh;
  private Transform priceSignTransform;
  private Transform itemSignPosTransform;

  public GameObject GameItemPrefab {
    get {
      return gameItemPrefab;
    } set {
      gameItemPrefab = value;
      // Potion is checked first. Any other prefab must carry an Item, and Awake must already have
      // set textMesh, or this setter throws.
      if (gameItemPrefab.GetComponent<Potion>() != null) {
        prize = gameItemPrefab.GetComponent<Potion>().getPrice();
      }
      else {
        prize = gameItemPrefab.GetComponent<Item>().getPrice();
      }
      textMesh.text = prize.ToString();
    }
  }

  public GameObject GetOriginalPrefab () {
    return gameItemPrefab;
  }


  public void SetUnlocked () {
    SetMaterial(unlockedMat);
    childTrans[0].gameObject.SetActive(false);
    childTrans[1].gameObject.SetActive(true);
    childTrans[2].gameObject.SetActive(false);
  }


  public void SetLocked () {
    SetMaterial(lockedMat);
    childTrans[0].gameObject.SetActive(true);
    childTrans[1].gameObject.SetActive(false);
    childTrans[2].gameObject.SetActive(false);
  }


  public void SetSold () {
    SetMaterial(unlockedMat);
    childTrans[0].gameObject.SetActive(false);
    childTrans[1].gameObject.SetActive(false);
    childTrans[2].gameObject.SetActive(true);
  }
}
