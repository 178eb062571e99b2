/*
 * An item quest that targets the unlocked arrow type from the user manager once base start-up has
 * run.
 */
using UnityEngine;

public class ArrowsQuest : ItemQuest {
	public override void StartQuest(){
		base.StartQuest();
		itemType = UserManager.instance.GetUnlockedArrow();
	}
}
