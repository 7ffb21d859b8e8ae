/*
 * Plays a slash that starts at scale 4 with a random roll and then stretches each frame.
 */
using UnityEngine;

public class Slash : MonoBehaviour {
    Vector3 oldS;
    public Vector3 speed = Vector3.one;
    bool rolled;
    // Use this for initialization
    void Awake()
    {
        oldS = transform.localScale;
    }
    void OnEnable()
    {
        // The integer overload of Random.Range gives a whole number from 80 to 239. With 100, x
        // grows by 200 per second.
        speed.x = Random.Range(80, 240);
        transform.localScale = Vector3.one * 4;
        rolled = false;
    }
	// Update is called once per frame
	void Update () {
        if (!rolled)
        {
            // The random roll is set on the first Update rather than in OnEnable.
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0,360));
            rolled = true;
        }
        transform.localScale += speed * Time.deltaTime * 2;
        // When y turns negative, y and z are set to zero and x is kept.
        if (transform.localScale.y < 0)
        {
            transform.localScale = new Vector3(transform.localScale.x, 0, 0);
        }
	}
}
