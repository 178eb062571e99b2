/*
 * Tower quest that picks an unlocked tower when it starts and counts only towers whose element
 * value lies between itemType and three above it.
 */
using UnityEngine;

public class TowersQuest : ItemQuest {

	public override void StartQuest(){
		base.StartQuest ();
		itemType = UserManager.instance.GetUnlockedTower();
	}

	public override void AddProgression(int amount, ELEMENT_TYPE type, bool tower = false){
		Utils.Log ("ADDPROGRESIONITEM2: " + type.ToString ());
		// With itemType value 8, types 8, 9, 10 and 11 count; any other type is ignored and adds
		// no progress.
		if (type == itemType || (int)type == (int)itemType + 1
		    || (int)type == (int)itemType + 2 || (int)type == (int)itemType + 3) {
			base.AddProgression (amount, type, true);
		}
	}

}
