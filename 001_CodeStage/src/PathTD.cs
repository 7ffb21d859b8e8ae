/*
 * A creeps' path: the waypoints walked in turn, the first being where creeps come in and the last
 * where they get through to the player.
 */
using UnityEngine;

public class PathTD : MonoBehaviour {
	public Transform[] ࡉ;
}
