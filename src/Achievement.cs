/*
 * One entry of the achievement list. AchievementsUIManager gives it its AchievementItem and calls
 * Refresh, which shows the item's name, description, progress and icon, the lock mark while
 * the achievement is still locked, the claim button once it is earned and its reward not yet
 * taken, and the taken mark after. The claim button sends Claim, which takes the reward.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {

	public AchievementItem achievementitem;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel progressLabel;
	public UISprite icon;
	public UISprite lockMark;
	public GameObject claimButton;
	public UISprite rewardTakenMark;

	public void Refresh() {
		nameLabel.text = achievementitem.ࡵ;
		descriptionLabel.text = achievementitem.ࢣ;
		progressLabel.text = achievementitem.nf + "/" + achievementitem.ࠋ;
		icon.spriteName = achievementitem.ng;
		lockMark.enabled = achievementitem.ࡽ;
		claimButton.SetActive(!achievementitem.ࡽ && !achievementitem.ne);
		rewardTakenMark.enabled = achievementitem.ne;
	}

	void Claim() {
		AchievementManager.instance.GotReward(achievementitem.ࡵ);
		Refresh();
	}
}
