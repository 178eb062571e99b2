/*
 * Builds a separate 3D preview copy of a game item, placed at one of several named anchor children
 * of this object. Awake, or the first GetModel call if it comes earlier, maps each name in
 * listObject to its child transform. GetModel asks GetElementTransform for the anchor that matches
 * the item's component and type. It then clones the item's model child at that anchor's position
 * and rotation and adjusts scale or materials for the item kind. The clone is returned, and the
 * most recent one is also kept in elementModel.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisorElement3D : MonoBehaviour {

	private Dictionary<string, Transform> elementsTable;
	private bool initialized = false;

	GameObject elementModel;

	/// <summary>
	/// Each name must be a direct child of this object and must match the keys that
	/// GetElementTransform looks up.
	/// </summary>
	private string[] listObject = 
	{
		"3Dgui",
		"3Dgui_enemySizeBig",
		"3Dgui_enemySizeMedium",
		"3Dgui_enemySizeSmall",
		"3Dgui_enemySpecialBrujo",
		"3Dgui_enemySpecialFraile",
		"3Dgui_enemyFinal",
		"3Dgui_tower",
		"3Dgui_towerTypeFire",
		"3Dgui_strategic",
		"3Dgui_strategicBarricade",
		"3Dgui_potion",
		"3Dgui_potion_damage",
		"3Dgui_bracer",
		"3Dgui_bow",
		"3Dgui_bowSizeBig",
		"3Dgui_bowSizeMedium",
		"3Dgui_bowSizeSmall",
		"3Dgui_arrow"
	};
	// Use this for initialization
	void Awake( )
	{
		useGUILayout = false;
		
		if(!initialized) 
		{
			init();
		}
	}
	
	private void init()
	{
		elementsTable = new Dictionary<string, Transform>();
		
		foreach(string element in listObject)
		{
			// FindChild returns null for a missing child, and that null is stored; the problem
			// only shows when GetModel reads the anchor's position. Dictionary.Add would throw if
			// the list held a duplicate name.
			Transform element_t = transform.FindChild(element);
			
			elementsTable.Add(element, element_t);
		}	
		
		initialized = true;
	}
	
	
	public GameObject GetModel(GameObject item)
	{
			
		// Lets GetModel run before Awake has built the table.
		if(!initialized) 
		{
			init();
			initialized = true;
		}
		
		Transform element_t = GetElementTransform(item);
		
		// Bracer is checked first and clones "Model_DER"; a final boss clones "Model_Lich" and
		// cross-fades into "Ciclo_Caminar_Lich"; other items clone "Model". If a child name is
		// missing, Find returns null and reading its gameObject throws.
		if(item.GetComponent<Bracer>() != null)
		{
			//The bracer is a special case, we need to create aditional transforms
			elementModel = (GameObject) Instantiate(item.transform.Find("Model_DER").gameObject, element_t.position, element_t.rotation);
			// Only the x component of the model's own scale is used. Example: anchor scale (2,2,2)
			// and model x scale 0.5 give (1,1,1).
			Vector3 scale = element_t.localScale * elementModel.transform.localScale.x; 
			elementModel.transform.localScale = scale;
			
			
		}
		else
		{
			if(item.GetComponent<EnemyIAController>() != null)
			{
				if(	item.GetComponent<EnemyIAController>().type == EnemyIAController.ENEMY_TYPE.FINAL_BOSS)
				{
					elementModel = (GameObject) Instantiate(item.transform.Find("Model_Lich").gameObject, element_t.position, element_t.rotation);
					Vector3 scale = element_t.localScale * elementModel.transform.localScale.x;
					elementModel.transform.localScale = scale;
					elementModel.GetComponent<Animation>().CrossFade("Ciclo_Caminar_Lich");
				}
				else
				{
					elementModel = (GameObject) Instantiate(item.transform.Find("Model").gameObject, element_t.position, element_t.rotation);
				}
						
				// Enemy clones keep their own scale, and every renderer in the clone gets
				// _HemisphereAmount set to 1.
				Renderer[] renderer_element = elementModel.GetComponentsInChildren<Renderer>();
							
				foreach(Renderer hemiclip in renderer_element)
				{
					// Renderer.material gives this copy its own instance; other enemies keep the shared one.
					hemiclip.material.SetFloat("_HemisphereAmount", 1f);
				}
			}
			else
			{
				// Items with no matching branch below, such as bows and arrows, keep the clone's
				// own scale.
				elementModel = (GameObject) Instantiate(item.transform.Find("Model").gameObject, element_t.position, element_t.rotation);
				
				if((item.GetComponent<EnemyIAController>() !=	null))
				{
					Renderer[] renderer_element = elementModel.GetComponentsInChildren<Renderer>();
								
					foreach(Renderer hemiclip in renderer_element)
					{
						hemiclip.material.SetFloat("_HemisphereAmount", 1f);
					}

				}
				else if(item.GetComponent<Towers>() !=null)
				{
					// Towers keep their own scale and get the same _HemisphereAmount value on
					// every renderer.
					Renderer[] renderer_element = elementModel.GetComponentsInChildren<Renderer>();
								
					foreach(Renderer hemiclip in renderer_element)
					{
						hemiclip.material.SetFloat("_HemisphereAmount", 1f);
					}
				}
				else if(item.GetComponent<StrategicObject>() !=null)
				{
					Vector3 scale = element_t.localScale * elementModel.transform.localScale.x;
					elementModel.transform.localScale = scale;
				}
				else if(item.GetComponent<Potion>() != null)
				{
					if(item.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
					{
						// Health potions take the anchor's scale directly; other potions scale
						// like strategic objects, by anchor scale times the model's x scale.
						elementModel.transform.localScale = element_t.localScale;
					}
					else
					{
						Vector3 scale = element_t.localScale * elementModel.transform.localScale.x;
						elementModel.transform.localScale = scale;
					}
				}
			}
			
		}
		
		return elementModel;
	}
	
	/// <summary>
	/// Components are checked in a fixed order: enemy, tower, strategic object, potion, bracer,
	/// bow, arrow; the first match decides. Any other item, and any enemy class not handled below,
	/// gets the generic "3Dgui" anchor.
	/// </summary>
	private Transform GetElementTransform(GameObject item)
	{
		
		if(item.GetComponent<EnemyIAController>() !=	null)
		{
			EnemyIAController enemyController = item.GetComponent<EnemyIAController>();
			
			string classType = enemyController.GetClass();
			
			if(classType.Equals("BIG"))
			{
				return elementsTable["3Dgui_enemySizeBig"];
			}
			else if(classType.Equals("MEDIUM"))
			{
				return elementsTable["3Dgui_enemySizeMedium"];
			}
			else if(classType.Equals("SMALL"))
			{
				return elementsTable["3Dgui_enemySizeSmall"];
			}
			else if(classType.Equals("SPECIAL"))
			{
				// SPECIAL enemies are told apart by their enum name, e.g. SPECIAL_BRUJO has its
				// own anchor. Any other special type falls through to the generic one.
				classType = enemyController.type.ToString();
				if(classType.Equals("SPECIAL_BRUJO"))
				{
					return elementsTable["3Dgui_enemySpecialBrujo"];
				}
				else if(classType.Equals("SPECIAL_FRAILE"))
				{
					return elementsTable["3Dgui_enemySpecialFraile"];	
				}
		   }
		   else if(classType.Equals("FINAL"))
		   {	
				return elementsTable["3Dgui_enemyFinal"];	
		   }
		   return elementsTable["3Dgui"];

		}
		// TOWERS
		else if(item.GetComponent<Towers>() != null)
		{
			string classType	 = item.GetComponent<Towers>().GetClass();
			
			
			if(classType.Equals("FIRE"))
			{
				return elementsTable["3Dgui_towerTypeFire"];
			}
			else
			{
				return elementsTable["3Dgui_tower"];
			}
		}
		// STRATEGIC 
		else if(item.GetComponent<StrategicObject>() !=null)
		{
			StrategicObject.TYPE type = item.GetComponent<StrategicObject>().type;
			
			switch(type)
			{
			case StrategicObject.TYPE.BARRICADE:
				{
					return elementsTable["3Dgui_strategicBarricade"];
				}
			default:
				{
					return elementsTable["3Dgui_strategic"];
				}
			}
		}
		
		// POTIONS
		else if(item.GetComponent<Potion>() != null)
		{
			if(item.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
			{
				return elementsTable["3Dgui_potion"];
				
			}
			else
				return elementsTable["3Dgui_potion_damage"];
		}
		else if(item.GetComponent<Bracer>() != null)
		{
			return elementsTable["3Dgui_bracer"];
		}
		// BOW
		else if(item.GetComponent<Bow>() != null)
		{
			// Bow sizes outside BIG, MEDIUM and SMALL use the generic bow anchor.
			Bow.BOWSIZE size = item.GetComponent<Bow>().GetBowSize();
			
			switch(size)
			{
			case Bow.BOWSIZE.BIG:
				{
					return elementsTable["3Dgui_bowSizeBig"];
				
				}
			case Bow.BOWSIZE.MEDIUM:
				{
					return elementsTable["3Dgui_bowSizeMedium"];
				}
			case Bow.BOWSIZE.SMALL:
				{
					return elementsTable["3Dgui_bowSizeSmall"];
				}
			default:
				{
					return elementsTable["3Dgui_bow"];
				}
			}
		}
		
		// ARROW
		else if(item.GetComponent<Arrow>() != null)
		{
			return elementsTable["3Dgui_arrow"];
		}
		
		return elementsTable["3Dgui"];
	}
	
	private void SetBackFaceCulling(GameObject obj)
	{
		if (obj.GetComponent<Renderer>() != null) 
		{
			obj.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
		}
		
		foreach(MeshRenderer child in obj.GetComponentsInChildren<MeshRenderer>())
		{
			child.sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
		}
		
		foreach(SkinnedMeshRenderer child in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			child.sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
		}
	}
	
	void OnDestroy()
	{
	}
}
