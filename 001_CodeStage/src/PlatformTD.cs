/*
 * A build platform: the spot in a battle that a tower is built on; taps to build land on its
 * collider.
 */
using UnityEngine;

public class PlatformTD : MonoBehaviour {
}
