/*
 * Holds the icon, labels and star images that AchievementsPanel fills for each achievement.
 */
using UnityEngine;

public class AchievementsPanelItem : SGImage {

    public SGImage typeImage;
    public SGLabel nameLabel;
    public SGLabel descriptionLabel;
    public SGImage[] starsImages;

}
