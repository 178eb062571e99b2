/*
 * A quest that passes progress to the base only when the type matches itemType or tower is true.
 */
using UnityEngine;

public class ItemQuest : Quest {
	public override void StartQuest(){
		base.StartQuest();
	}

	public override void AddProgression(int amount, ELEMENT_TYPE type, bool tower = false){
		Utils.Log("ADDPROGRESIONITEM: "+type.ToString());
		if(type == itemType || tower){
			base.AddProgression(amount, type, tower);
		}
	}
}
