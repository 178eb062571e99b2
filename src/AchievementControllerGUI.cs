/*
 * Builds the achievements menu once from a prefab and restyles its entries on request. Init
 * creates one list item for each achievement and names each item with the achievement's name.
 * loadAchievements later finds each item by that name and applies the locked or unlocked look.
 * Init must run before loadAchievements, because only Init sets achievementController and
 * achievementScroll. Show and Hide act on the SGImage attached to this component's own GameObject.
 */
using UnityEngine;

public class AchievementControllerGUI : MonoBehaviour {

	public Texture2D achievementUncompleteBackground;
	public Texture2D achievementCompleteBackground;
	
    private AchievementController achievementController;

    private SGImage achievementMenu;
    private SGScroll achievementScroll;

    /// <summary>
    /// Set only at the end of Init, so the menu and its items are built once however often Init is
    /// called.
    /// </summary>
    public bool initialized = false;

    /// <summary>
    /// Text colour for the name and description of locked achievements; normalFontColorTexture is
    /// used for unlocked ones.
    /// </summary>
    public Color veiledFontColorTexture = Color.grey;
    public Color normalFontColorTexture = Color.black;

    void Awake() {
        useGUILayout = false;
    }

    /// <summary>
    /// Creates the menu and its items and wires the back button; calls after the first return at
    /// once.
    /// </summary>
    public void Init() {
        if (initialized) {
            return;
        }

        achievementController = AchievementController.GetInstance();
        
		achievementMenu = SGUtils.CreateSGObject<SGImage>("0_box_Menu", "Prefabs/GUI/scenes/InitMenu/Achievements/AchievementsGUI");

        achievementMenu.transform.parent = transform;

        achievementMenu.FindChild<SGLabel>("0_label_Name").SetText(Lang.getText("ACHIEVEMENTS_TITLE"));
        achievementScroll = achievementMenu.FindChild<SGScroll>("1_scroll_List");

        // Create a panel achivement for every achivement
        foreach (Achievement achievement in achievementController.GetAchievements().Values) {
			// The item GameObject takes the achievement's name, which loadAchievements uses to
			// look it up again, so names must differ for each item to be found.
			SGImage achievementTest = SGUtils.CreateSGObject<SGImage>(achievement.GetName(), "Prefabs/GUI/sceneS/InitMenu/Achievements/AchievementItemTest");

			achievementTest.FindChild<SGImage>("0_image_Icon").SetImageTexture(achievement.GetNormalIcon());
			achievementTest.FindChild<SGLabel>("1_label_Name").SetText(achievement.GetName());
			achievementTest.FindChild<SGLabel>("2_label_Description").SetText(achievement.GetDescription());

			// Parenting under the scroll is what lets loadAchievements reach the item through
			// achievementScroll.FindChild.
			achievementTest.transform.parent = achievementScroll.transform;
        }

        achievementMenu.FindChild("2_button_BackButton").FindChild<SGLabel>("0_label_Text").SetText(Lang.getText("ACHIEVEMENTS_BACK_BUTTON"));
        // The back button leaves this screen by asking the ScreenControllerGUI singleton for the
        // main menu state.
        achievementMenu.FindChild<SGButton>("2_button_BackButton").OnClickAction = (eventDown, eventUp) => {
            ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
        };

        initialized = true;
    }

    /// <summary>
    /// Restyles items that already exist from each achievement's current unlocked state and star
    /// count; it creates no items.
    /// </summary>
    public void loadAchievements() {

        foreach (Achievement achievement in achievementController.GetAchievements().Values) {
			SGImage achievementTest = achievementScroll.FindChild<SGImage>(achievement.GetName());

            // Unlocked: complete background, normal text colour, all three star images hidden and
            // barred, and the completed marker shown.
            if (achievement.IsUnlocked()) {
                achievementTest.SetImageTexture(achievementCompleteBackground);

                achievementTest.FindChild<SGLabel>("1_label_Name").SetColor(normalFontColorTexture);
                achievementTest.FindChild<SGLabel>("2_label_Description").SetColor(normalFontColorTexture);

                achievementTest.FindChild<SGImage>("3_image_Star").Hide();
                achievementTest.FindChild<SGImage>("4_image_Star").Hide();
                achievementTest.FindChild<SGImage>("5_image_Star").Hide();

                achievementTest.FindChild<SGImage>("3_image_Star").properties.canShow = false;
                achievementTest.FindChild<SGImage>("4_image_Star").properties.canShow = false;
                achievementTest.FindChild<SGImage>("5_image_Star").properties.canShow = false;

                achievementTest.FindChild<SGImage>("6_image_Completed").properties.canShow = true;
                achievementTest.FindChild<SGImage>("6_image_Completed").Show();
            } else {
                achievementTest.SetImageTexture(achievementUncompleteBackground);

                achievementTest.FindChild<SGLabel>("1_label_Name").SetColor(veiledFontColorTexture);
                achievementTest.FindChild<SGLabel>("2_label_Description").SetColor(veiledFontColorTexture);

                // Locked: stars are granted from 5_image_Star downward. With 3 stars, images 3, 4
                // and 5 are allowed. With 2, image 3 is hidden and 4 and 5 are allowed. With 1,
                // only 5 is allowed. Any other count leaves the star images as they were.
                switch (achievement.GetStars()) {
                case 3:
                    achievementTest.FindChild<SGImage>("3_image_Star").properties.canShow = true;
                    achievementTest.FindChild<SGImage>("4_image_Star").properties.canShow = true;
                    achievementTest.FindChild<SGImage>("5_image_Star").properties.canShow = true;
                    break;
                case 2:
                    achievementTest.FindChild<SGImage>("3_image_Star").Hide();
                    achievementTest.FindChild<SGImage>("3_image_Star").properties.canShow = false;
                    achievementTest.FindChild<SGImage>("4_image_Star").properties.canShow = true;
                    achievementTest.FindChild<SGImage>("5_image_Star").properties.canShow = true;
                    break;
                case 1:
                    achievementTest.FindChild<SGImage>("3_image_Star").Hide();
                    achievementTest.FindChild<SGImage>("4_image_Star").Hide();
                    achievementTest.FindChild<SGImage>("3_image_Star").properties.canShow = false;
                    achievementTest.FindChild<SGImage>("4_image_Star").properties.canShow = false;
                    achievementTest.FindChild<SGImage>("5_image_Star").properties.canShow = true;
                    break;
                }

                // The completed marker is hidden for every locked achievement, whatever its star
                // count.
                achievementTest.FindChild<SGImage>("6_image_Completed").Hide();
                achievementTest.FindChild<SGImage>("6_image_Completed").properties.canShow = false;
            }
        }

        // The list is laid out once, after every item has been restyled.
        achievementScroll.UpdateScrollList();
    }

    /// <summary>
    /// Needs an SGImage on this same GameObject; this is not the achievementMenu object created in
    /// Init.
    /// </summary>
    public void Show() {
        GetComponent<SGImage>().Show();
    }

    public void Hide() {
        GetComponent<SGImage>().Hide();
    }
}
