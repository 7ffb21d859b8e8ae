/*
 * Holds a turret's shoot-point transforms and barrel pivot, assigned in the inspector.
 */
using UnityEngine;

public class TurretObject : MonoBehaviour {
	
	public Transform[] shootPoint;
	public Transform barrelPivotPoint;
}
