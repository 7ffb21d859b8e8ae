/*
 * On click, resets time scale to 1, plays a sound and sends the optional message unless a fade is
 * running, then always requests a fade to ToScene.
 */
using UnityEngine;

public class GoToScene : MonoBehaviour {
	public string ToScene = string.Empty;

	public AudioClip closeA;

	public GameObject msgObj;
	public string msgSend;

	// Use this for initialization
	void Start () {
	}

	void OnClick(){
		Time.timeScale=1;
		if(!FadeAnim.isFading){
			if (closeA != null) {
				SoundManager.PlayCappedSFX (closeA, "clickMove");
			}

			if(msgSend!=string.Empty && msgObj!=null){
				msgObj.SendMessage(msgSend, SendMessageOptions.DontRequireReceiver);
			}
		}
		FadeAnim.Instance.FadeAnimToScene (ToScene);
	}
}
