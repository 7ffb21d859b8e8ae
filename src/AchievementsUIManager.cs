/*
 * Builds one "Achievement" prefab for each entry in AchievementManager.instance.achievements under
 * Camera/Anchor/DragPanel, then passes it its item and refreshes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsUIManager : MonoBehaviour {
	
	private Dictionary <int, AchievementItem> achievements = new Dictionary < int, AchievementItem > ();

	GameObject newitem;

	void Start () {	

		achievements = AchievementManager.instance.achievements;
		foreach (int i in achievements.Keys){
			newitem = Instantiate(Resources.Load("Achievement")) as GameObject;			
			newitem.transform.parent = transform.Find("Camera").Find("Anchor").Find("DragPanel").transform;
			// Two columns: even keys sit at x -180 and odd keys at 180; keys 0 and 1 sit at y 45,
			// keys 2 and 3 at y -155.
			newitem.transform.localPosition = new Vector3(Mathf.Pow(-1.0f, (float)(i))*(float)(-180), (float)(45 - Mathf.FloorToInt(i/2)*200), -1);
			newitem.transform.localScale = new Vector3(1, 1, 1);
			newitem.GetComponentInChildren<Achievement>().achievementitem = achievements[i];
			newitem.GetComponentInChildren<Achievement>().Refresh();

		}
	}
	
}
