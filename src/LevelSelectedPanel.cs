/*
 * Reads the chosen level's energy cost from LevelManager.levels, indexed by the level field the
 * map sets before calling UpdateInfo. Play checks energy, spends it, stores the level in
 * LevelManager.selectedLevel for the battle scene, and fills the analytics context before loading
 * the scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The chosen level: its number and energy cost. Play spends the energy and loads the battle.</summary>
public class LevelSelectedPanel : MonoBehaviour
{
    public Text levelText;
    public Text energyText;
    public Button playButton;
    public string levelScene = "2_Level";

    [HideInInspector]
    public int level;

    public void UpdateInfo()
    {
        int cost = LevelManager.instance.levels[level].energy;
        levelText.text = (level + 1).ToString();
        energyText.text = cost.ToString();
        // Turns grey when current energy is below the cost.
        energyText.color = UserManager.instance.GetEnergy() >= cost ? Color.white : Color.grey;
    }

    /// <summary>With too little energy the level does not start and the energy offer opens instead.</summary>
    public void Play()
    {
        int cost = LevelManager.instance.levels[level].energy;
        if (UserManager.instance.GetEnergy() < cost)
        {
            Utils.Log("Not enough energy for level " + (level + 1));
            GUIManagerMenu.instance.playerInfoPanelScript.OpenBuyMoreEnergy();
            return;
        }
        // Energy is spent before selectedLevel is set and the scene loads, so backing out after
        // this point does not refund it.
        UserManager.instance.ModifyEnergy(-cost);
        LevelManager.selectedLevel = level;
        GUIManagerMenu.instance.equipmentPanelScript.EnsureBasicArrow();

        // Starting battles 2 to 6 are FTUE landmarks.
        if (level >= 1 && level <= 5)
        {
            // Level 1 gives PulsaStartBattle_2, level 2 gives the member three places later, and
            // level 5 gives the member twelve places later.
            PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.PulsaStartBattle_2 + 3 * (level - 1));
            AnalyticsManager.instance.FtueStepEvent();
        }

        PersistentDataObject.instance.SetString(STRING_PARAMS.screenNext, SCREENS.batalla.ToString());
        AnalyticsManager.instance.ScreenChange();
        PersistentDataObject.instance.SetString(STRING_PARAMS.commonScreen, SCREENS.batalla.ToString());
        PersistentDataObject.instance.SetInt(INT_PARAMS.missionLabel, level);
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.isTutorial, false);
        // True on a replay. For example, with levelsCompleted at 3, level 2 is marked clear but
        // level 3 is not.
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionClear, GameManager.instance.levelsCompleted > level);
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.missionContinue, false);
        // Each press of Play gets a fresh mission id.
        PersistentDataObject.instance.SetString(STRING_PARAMS.missionID, System.Guid.NewGuid().ToString());

        GUIManagerMenu.instance.CloseLevelSelectedPanel();
        GUIManagerMenu.ShowLoadingScreen(GUIManagerMenu.instance.loadingScreen, levelScene);
    }
}
