/*
 * Maps a UI control to the name of the tutorial blocker laid over it, using the control's own name
 * and its parent's name. Covers then reads that field from the current device's Blockers set by
 * reflection and reports whether the blocker is active in the hierarchy. It answers false when
 * there is no tutorial, no game manager or no blocker name for the control.
 */
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Which tutorial blocker covers which control, as the blockers are laid over the screen: a tap
    /// on a covered control does not reach it while its blocker is shown.
    /// </summary>
    public static class TutorialBlockers
    {
        public static bool Covers(GameObject control)
        {
            TutorialManager tutorial = TutorialManager.instance;
            string field = BlockerOf(control);
            if (tutorial == null || field == null || GameManager.instance == null) return false;
            // The blockers list is indexed by the device type's enum value, so it needs one
            // Blockers set for each DEVICE_TYPE in use.
            TutorialManager.Blockers set = tutorial.blockers[(int)GameManager.instance.deviceType];
            // The name from BlockerOf must match a public instance field of Blockers exactly.
            var blocker = (GameObject)typeof(TutorialManager.Blockers).GetField(field, BindingFlags.Public | BindingFlags.Instance).GetValue(set);
            return blocker.activeInHierarchy;
        }

        static string BlockerOf(GameObject control)
        {
            string name = control.name;
            string parent = control.transform.parent != null ? control.transform.parent.name : "";
            // Rules run in order and the first match wins. A HUD child that matches none of these
            // four falls through to the general rules below.
            if (parent == "HUD")
            {
                if (name.StartsWith("QuiverSlot")) return "quiverBlocker";
                if (name == "BracerButton") return "bracerBlocker";
                if (name == "PauseButton") return "pauseBlocker";
                if (name == "StartButton") return "startGameBlocker";
            }
            // These two buttons map to destructBlocker under any parent, the HUD included.
            if (name == "SellButton" || name == "RemoveButton") return "destructBlocker";
            if (parent == "PlayerInfo" || name == "SettingsButton") return "topBlocker";
            if (parent == "Canvas" && name == "EquipmentButton") return "inventoryBlocker";
            if (name == "ShopButton") return "shopBlocker";
            if (name == "QuestsButton") return "questsBlocker";
            // Under Map, a child named like "Level2" gives levelBlocker and any other child gives
            // chestsMenuBlocker.
            if (parent == "Map") return name.StartsWith("Level") ? "levelBlocker" : "chestsMenuBlocker";
            if (name == "SkullChestButton") return "chestsMenuBlocker";
            // An EquipmentButton under LevelSelectedPanel matches no rule and yields null, so
            // Covers never reports it covered.
            if (parent == "LevelSelectedPanel" && name != "EquipmentButton") return "levelSelectedBlocker";
            if (parent == "EquipmentPanel")
            {
                if (name == "BackButton") return "backBlocker";
                if (name == "UpgradeButton") return "buttonsInventoryBlocker";
                if (name == "Show_ARROW_BASIC") return "defaultArrowInventoryBlocker";
                if (name.StartsWith("QuiverSlot")) return "quiverBlocker";
                if (name.StartsWith("Arrow_")) return "arrowsBlocker";
                if (name.StartsWith("Bow_")) return "bowsBlocker";
                if (name.StartsWith("Bracer_")) return "bracersBlocker";
                if (name == "GoToBattleButton") return "goToBattleBlocker";
            }
            return null;
        }
    }
}
