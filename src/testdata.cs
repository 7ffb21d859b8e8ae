/*
 * Exposes only an AchievementManager field, to be assigned in the Unity inspector.
 */
using UnityEngine;

public class testdata : MonoBehaviour {
	
	public AchievementManager achievementManager;
		
}
