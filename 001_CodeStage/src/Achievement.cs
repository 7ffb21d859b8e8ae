/*
 * One entry of the achievement list. AchievementsUIManager gives it its AchievementItem and calls
 * Refresh, which shows the item's name, description, progress and icon, and the lock mark while
 * the achievement is still locked.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {

	public AchievementItem achievementitem;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel progressLabel;
	public UISprite icon;
	public UISprite lockMark;

	public void Refresh() {
		nameLabel.text = achievementitem.ࡵ;
		descriptionLabel.text = achievementitem.ࢣ;
		progressLabel.text = achievementitem.nf + "/" + achievementitem.ࠋ;
		icon.spriteName = achievementitem.ng;
		lockMark.enabled = achievementitem.ࡽ;
	}
}
