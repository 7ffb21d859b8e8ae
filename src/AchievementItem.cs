/*
 * One achievement as AchievementManager reads it from the achievement record: its texts, its
 * reward (a type and an amount), its icon, whether it is still locked, whether its reward was
 * taken, and its progress towards the amount that earns it. Progress counts only while it is
 * locked; reaching the maximum unlocks it.
 */
public class AchievementItem
{
	public string ࡵ;
	public string ࢣ;
	public string ࣀ;
	public short nd;
	public string ng;
	public bool ࡽ;
	public bool ne;
	public int nf;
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
