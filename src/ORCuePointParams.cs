/// <summary>
/// Groups a navigation, a cue point, its index and a time into one argument object.
/// </summary>
public class ORCuePointParams
{
	public ORNavigation navigation;
	public int cuepointIdx;
	public ORCuePoint cuepoint;
	public float t;

	public ORCuePointParams (ORNavigation nav, ORCuePoint cue, int idx, float time)
	{
		navigation = nav;
		cuepoint = cue;
		cuepointIdx = idx;
		t = time;
	}
}//EOC
