/*
 * One achievement as AchievementManager reads it from the achievement record: its texts, its
 * reward (a type and an amount), its icon, whether it is still locked, whether its reward was
 * taken, and its progress towards the amount that earns it. Progress counts only while it is
 * locked; reaching the maximum unlocks it.
 */
public class AchievementItem
{
	/// <summary>From the record's "name" node.</summary>
	public string ࡵ;
	/// <summary>From "description".</summary>
	public string ࢣ;
	/// <summary>First value of "reward": gem, skillpoint, skill3, skill4 or skill5.</summary>
	public string ࣀ;
	/// <summary>Second value of "reward".</summary>
	public short nd;
	/// <summary>From "aUISpriteName".</summary>
	public string ng;
	/// <summary>From "locked"; true until earned.</summary>
	public bool ࡽ;
	/// <summary>From "gotReward".</summary>
	public bool ne;
	/// <summary>From "currentProgress".</summary>
	public int nf;
	/// <summary>From "maxProgress".</summary>
	public int ࠋ;

	/// <summary>
	/// Adds to the progress of a locked achievement, up to the maximum; true when this earns it.
	/// </summary>
	public bool AddProgress(int progress)
	{
		return SetProgress(nf + progress);
	}

	/// <summary>
	/// Sets the progress of a locked achievement, up to the maximum; true when this earns it.
	/// </summary>
	public bool SetProgress(int progress)
	{
		if (!ࡽ)
			return false;
		nf = progress < ࠋ ? progress : ࠋ;
		if (nf < ࠋ)
			return false;
		ࡽ = false;
		return true;
	}
}
