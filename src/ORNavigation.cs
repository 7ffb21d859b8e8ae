/*
 * Moves a transform along a path: cameraTransform when one is given, else its own. Play puts it at
 * the start (t 0, or t 1 in reverse), and each update of the chosen loop moves it on, at speed
 * units a second or over duration seconds. It faces as lookMode says: along the path, at the
 * path's object, at lookPoint or at transformTarget. At the end it stops (Once), starts over
 * (Loop) or turns back (PingPong). The listeners get OnNavigationStart and OnNavigationEnd with the
 * navigation, and OnCuePoint with an ORCuePointParams whenever t passes a cue point's time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ORNavigation : MonoBehaviour
{
	public ORPath path;
	public ORMovementMode movementMode = ORMovementMode.Velocity;
	public float speed = 1f;
	public float duration = 1f;
	public ORLookMode lookMode = ORLookMode.None;
	public ORPoint lookPoint = new ORPoint();
	public Transform transformTarget;
	public Transform cameraTransform;
	public ORNavigationDirection direction = ORNavigationDirection.Normal;
	public ORNavigationWrapMode wrapMode = ORNavigationWrapMode.Once;
	public ORUpdateMode updateMode = ORUpdateMode.Update;
	/// <summary>
	/// A cue point's time is a t on the path, from 0 to 1.
	/// </summary>
	public List<ORCuePoint> cuePoints = new List<ORCuePoint>();
	public List<GameObject> listeners = new List<GameObject>();

	private float m_t;
	private bool m_playing;

	public void Play() {
		m_t = (direction == ORNavigationDirection.Normal) ? 0f : 1f;
		m_playing = true;
		Notify("OnNavigationStart", this);
		Place();
	}

	/// <summary>
	/// Flies the path that carries the config, whole in config.duration seconds. Cue 0 comes
	/// effectDelay seconds in and cue 1 effectLength seconds after it, so a listener's effect runs
	/// between the two.
	/// </summary>
	public void SetConfigedPath(ORPathConfig config) {
		path = config.GetComponent<ORPath>();
		movementMode = ORMovementMode.Duration;
		duration = config.duration;
		cuePoints.Clear();
		cuePoints.Add(new ORCuePoint(config.effectDelay / config.duration));
		cuePoints.Add(new ORCuePoint((config.effectDelay + config.effectLength) / config.duration));
	}

	void Update() {
		if (updateMode == ORUpdateMode.Update)
			Move(Time.deltaTime);
	}

	void LateUpdate() {
		if (updateMode == ORUpdateMode.LateUpdate)
			Move(Time.deltaTime);
	}

	void FixedUpdate() {
		if (updateMode == ORUpdateMode.FixedUpdate)
			Move(Time.deltaTime);
	}

	private void Move(float dt) {
		if (!m_playing)
			return;

		float dT = (movementMode == ORMovementMode.Duration) ? dt / duration : dt * speed / path.PathLength();
		float from = m_t;
		float end = (direction == ORNavigationDirection.Normal) ? 1f : 0f;
		m_t += dT * (int)direction;

		if ((m_t - end) * (int)direction > 0f) {
			switch (wrapMode) {
			case ORNavigationWrapMode.Once:
				m_t = end;
				break;
			case ORNavigationWrapMode.Loop:
				// Going on from the other end: 1.05 becomes 0.05, and -0.05 becomes 0.95.
				FireCuePoints(from, end);
				from = 1f - end;
				m_t += from - end;
				break;
			case ORNavigationWrapMode.PingPong:
				// Turning back at the end: 1.05 becomes 0.95, now in reverse.
				FireCuePoints(from, end);
				from = end;
				m_t = 2f * end - m_t;
				direction = (ORNavigationDirection)(-(int)direction);
				break;
			}
		}
		FireCuePoints(from, m_t);
		Place();

		if (wrapMode == ORNavigationWrapMode.Once && m_t == end) {
			m_playing = false;
			Notify("OnNavigationEnd", this);
		}
	}

	/// <summary>
	/// Fires each cue point that t passed going from one value to the other, either way; a cue
	/// lying on the first value was passed before.
	/// </summary>
	private void FireCuePoints(float from, float to) {
		for (int i = 0; i < cuePoints.Count; i++) {
			float time = cuePoints[i].time;
			if ((from < time && time <= to) || (to <= time && time < from))
				Notify("OnCuePoint", new ORCuePointParams(this, cuePoints[i], i, to));
		}
	}

	private void Place() {
		Transform moved = cameraTransform ? cameraTransform : transform;
		moved.position = path.PointOnPath(m_t);

		switch (lookMode) {
		case ORLookMode.OrientToPath:
			moved.rotation = Quaternion.LookRotation(path.Derivative(m_t) * (int)direction);
			break;
		case ORLookMode.Path:
			moved.LookAt(path.transform);
			break;
		case ORLookMode.Point:
			moved.LookAt(lookPoint.wPosition);
			break;
		case ORLookMode.Target:
			moved.LookAt(transformTarget);
			break;
		}
	}

	private void Notify(string message, object value) {
		foreach (GameObject listener in listeners)
			listener.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
}
