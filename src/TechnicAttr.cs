/*
 * One technic of the player's save (a tower family's upgrade line, keyed jianta, bingying, mofata
 * or pao): how many of its levels are bought and what each level costs in stars.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class TechnicAttr
{
	/// <summary>
	/// Levels bought, 0 for none; saved as "Technic > key > level".
	/// </summary>
	public ObscuredInt m_index;
	/// <summary>
	/// Stars each level costs, index 0 for the first level.
	/// </summary>
	public ObscuredInt[] m_price;

	/// <summary>
	/// Read by UseTechnic.
	/// </summary>
	public ObscuredInt ࠅ
	{
		get { return m_index; }
	}
}
