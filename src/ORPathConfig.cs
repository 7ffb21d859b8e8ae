/*
 * The timing of one camera path, kept on the path's object: the flight takes duration seconds, and
 * the effect starts effectDelay seconds in and lasts effectLength seconds (ORNavigation.
 * SetConfigedPath makes its cue points from them). DynamicMovieCameraManager sets all four from
 * the boss's settings before each flight; nothing in the code reads effectPeek.
 */
using UnityEngine;

public class ORPathConfig : MonoBehaviour
{
	public float duration = 2.5f;
	public float effectDelay = 0.3f;
	public float effectLength = 0.1f;
	public float effectPeek = 5f;
}
