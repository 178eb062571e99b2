/*
 * An item quest that targets the unlocked bracer type from the user manager once base start-up has
 * run.
 */
using UnityEngine;

public class BracersQuest : ItemQuest {
	public override void StartQuest(){
		base.StartQuest();
		itemType = UserManager.instance.GetUnlockedBracer();
	}
}
