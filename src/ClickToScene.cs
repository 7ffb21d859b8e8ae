/*
 * A left mouse press on any frame starts a fade to the Story scene through the shared FadeAnim.
 */
using UnityEngine;

public class ClickToScene : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{	
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{	
			FadeAnim.Instance.FadeAnimToScene("Story");
		}
	}
}
