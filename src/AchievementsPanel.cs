/*
 * Drives a pop-up achievements panel that builds its list once and refreshes it each time it
 * opens. Init creates one item for each achievement from the achievementItem prefab and chains the
 * animations. Opening plays a shadow fade-in followed by a box move-in. Closing plays the
 * move-out, then the fade-out, then hides the panel. While open, HidePanel sits on the back-button
 * stack; once closing starts, the map's back handler replaces it.
 */
using UnityEngine;
using System.Collections;

public class AchievementsPanel : SGButton {

    public GameObject achievementItem;

    private AchievementController achievementController;

    public SGScroll achievementScroll;

    public SGButton backButton;

    public SGImage shadowImage;

    public Texture2D lockTexture;
    public Texture2D unlockTexture;

    private SGFadeAnimation fadeIn;
    private SGFadeAnimation fadeOut;
    private SGMoveAnimation moveIn;
    private SGMoveAnimation moveOut;

    /// <summary>
    /// hideMonitor counts the animation endings still expected before animHidden actually hides the
    /// panel.
    /// </summary>
    private bool isHiding;
    private int hideMonitor;

    void Awake() {
        useGUILayout = false;
    }

    /// <summary>
    /// The body runs only while properties.initialized is false, and base.Init is called last.
    /// </summary>
    public override void Init() {
        if (!properties.initialized) {
            // The sort compares objb's instance ID to obja's, which gives descending order. For
            // IDs 5 and 9, 9.CompareTo(5) returns 1, so 9 sorts before 5.
            achievementScroll.SetShortDelegate(
                (obja, objb) => {
                    return objb.GetInstanceID().CompareTo(obja.GetInstanceID());
                }
            );

            achievementController = AchievementController.GetInstance();
            Hashtable achievementsTable = achievementController.GetAchievements();

            foreach (Achievement achievement in achievementsTable.Values) {
                // The item is named with the raw achievement name rather than the localized text,
                // so LoadActualValues can find it; only the displayed labels are localized.
                AchievementsPanelItem achievementButton = SGUtils.CreateSGObject<AchievementsPanelItem>(achievement.GetName(), achievementItem);

                achievementButton.typeImage.SetImageTexture(achievement.GetNormalIcon());

                achievementButton.nameLabel.SetText(LocalizationManager.Instance.GetLocalizedText(achievement.GetName()));
                achievementButton.descriptionLabel.SetText(LocalizationManager.Instance.GetLocalizedText(achievement.GetDescription()));

                achievementButton.transform.parent = achievementScroll.transform;
            }

            //  ANIMACIONES

            moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(this.FindChild<SGImage>("0_box_Achievements").gameObject, "movein");
            moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(this.FindChild<SGImage>("0_box_Achievements").gameObject, "moveout");
            // The close chain runs moveOut, then fadeOut, then animHidden, and then the free-panel
            // countdown on the PlayerControllerGUI found in the scene.
            moveOut.endAnimationAction = () => {
                fadeOut.PlayAnimation();
            };

            fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadein");
            // The open chain runs the shadow fade-in first, and its end starts the box move-in.
            fadeIn.endAnimationAction = () => {
                moveIn.PlayAnimation();
            };

            fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadeout");
            fadeOut.endAnimationAction = () => {
                animHidden();

                FindObjectOfType<PlayerControllerGUI>().ShowFreePanelCountdown();
            };

            base.Init();
        }
    }

    /// <summary>
    /// Needs Init to have run first. Unlocked items get unlockTexture with all stars hidden. Locked
    /// items get lockTexture and show stars [0] to [n-1] for n from 1 to 3; for example, 2 stars
    /// shows [0] and [1] and hides [2]. Other counts leave the stars untouched. starsImages needs
    /// at least three entries.
    /// </summary>
    public void LoadActualValues() {
        Hashtable achievementsTable = achievementController.GetAchievements();

        foreach (Achievement achievement in achievementsTable.Values) {
            AchievementsPanelItem achievementButton = achievementScroll.FindChild<AchievementsPanelItem>(achievement.GetName());

            if (achievement.IsUnlocked()) {
                achievementButton.SetImageTexture(unlockTexture);

                achievementButton.starsImages[0].properties.canShow = false;
                achievementButton.starsImages[0].Hide();

                achievementButton.starsImages[1].properties.canShow = false;
                achievementButton.starsImages[1].Hide();

                achievementButton.starsImages[2].properties.canShow = false;
                achievementButton.starsImages[2].Hide();
            } else {
                achievementButton.SetImageTexture(lockTexture);

                switch (achievement.GetStars()) {
                case 1:
                    achievementButton.starsImages[0].properties.canShow = true;
                    achievementButton.starsImages[0].Show();

                    achievementButton.starsImages[1].properties.canShow = false;
                    achievementButton.starsImages[1].Hide();

                    achievementButton.starsImages[2].properties.canShow = false;
                    achievementButton.starsImages[2].Hide();
                    break;
                case 2:
                    achievementButton.starsImages[0].properties.canShow = true;
                    achievementButton.starsImages[0].Show();

                    achievementButton.starsImages[1].properties.canShow = true;
                    achievementButton.starsImages[1].Show();

                    achievementButton.starsImages[2].properties.canShow = false;
                    achievementButton.starsImages[2].Hide();
                    break;
                case 3:
                    achievementButton.starsImages[0].properties.canShow = true;
                    achievementButton.starsImages[0].Show();

                    achievementButton.starsImages[1].properties.canShow = true;
                    achievementButton.starsImages[1].Show();

                    achievementButton.starsImages[2].properties.canShow = true;
                    achievementButton.starsImages[2].Show();
                    break;
                }
            }
        }

        // Asks for scroll position (0,0) before the list is laid out again.
        achievementScroll.scrollPosition.Set(0, 0);
        achievementScroll.UpdateScrollList();
    }

    /// <summary>
    /// Refreshes the values, hides the main menu countdown and prepares both opening animations. It
    /// starts only fadeIn, because moveIn follows from fadeIn's end action.
    /// </summary>
    public void ShowPanel() {
        properties.canShow = true;

        isHiding = false;

        Show();

        LoadActualValues();

        MainMenuCountdownController.Instance.Hide();

        fadeIn.PrepareAnimation();
        moveIn.PrepareAnimation();

        fadeIn.PlayAnimation();

        // Registers HidePanel on the back-button stack, so pressing back closes this panel.
        PlayerControllerGUI.Instance.backButtonUI.AddFunctionToStack(HidePanel, true);
    }

    public void HidePanel() {
        isHiding = true;
        // Set to 1 because only fadeOut's end action calls animHidden; moveOut's end just starts
        // fadeOut.
        hideMonitor = 1;

        moveOut.PrepareAnimation();
        fadeOut.PrepareAnimation();

        // Only moveOut is started here; fadeOut is prepared above and runs when moveOut ends.
        moveOut.PlayAnimation();

        PlayerControllerGUI.Instance.backButtonUI.AddFunctionToStack(PlayerControllerGUI.Instance.PressButtonBackFromMap, true);
    }

    /// <summary>
    /// Hides the panel and clears canShow when the counter drops to zero.
    /// </summary>
    private void animHidden() {
        --hideMonitor;

        if (hideMonitor == 0) {
            Hide();

            properties.canShow = false;
        }
    }
}
