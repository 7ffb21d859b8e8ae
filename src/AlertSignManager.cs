/*
 * Links enemies entering this trigger to alert-sign markers. On each entering collider tagged
 * "Enemy", it gives the enemy's UnitCreep to the first marker whose target is empty.
 */
using UnityEngine;

public class AlertSignManager : MonoBehaviour {

    AttatchUIToEdge[] ats;
	// Use this for initialization
	void Start () {
        // Cached once at Start from the children of GameMainUI2's alertSign.
        ats = GameMainUI2.Instance.alertSign.GetComponentsInChildren<AttatchUIToEdge>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider collider )
    {
        if (collider.tag == "Enemy")
        {
            foreach (AttatchUIToEdge at in ats)
            {
                if (at.target == null)
                {
                    at.target = collider.GetComponent<UnitCreep>();
                    // Stops after one marker, so each enemy fills at most one free slot. When
                    // every marker already has a target, the enemy gets none.
                    break;
                }
            }
        }
    }
}
