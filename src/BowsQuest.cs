/*
 * An item quest that targets the unlocked bow type from the user manager once base start-up has
 * run.
 */
using UnityEngine;

public class BowsQuest : ItemQuest {
	public override void StartQuest(){
		base.StartQuest();
		itemType = UserManager.instance.GetUnlockedBow();
	}
}
