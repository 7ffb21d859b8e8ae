/*
 * Pops up an icon bubble briefly and then hides it. ShowBob marks the bubble as shown, switches it
 * on and sets the chosen icon texture. OnEnable grows it from zero to 0.6 scale, then OnStep2
 * waits 1.5 seconds and shrinks it to zero, and OnFinish turns it off.
 */
using UnityEngine;
using Holoville.HOTween;

public class BobShow : MonoBehaviour {

	public Texture[] icons;

	Vector3 baseScale;

	bool firstEnabled;

	void OnEnable(){
		//Анимация всплывания колбочки проигрывается только после вызова ShowBob
		baseScale = transform.localScale;
		// Until ShowBob has run once, any activation, such as the object starting active in the
		// scene, turns the object straight back off.
		if (!firstEnabled){
			this.gameObject.SetActive(false);
			return;
		}

		//Всплытие
		transform.localScale = Vector3.zero;
		HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(0.6f, 0.6f, 0.6f)).Ease(EaseType.EaseInOutElastic)
		       .OnComplete(OnStep2));

	}

	void OnDisable(){
		transform.localScale = Vector3.zero;
	}

	void OnStep2(){
		//Исчезновение
		HOTween.To(transform, 0.35f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBounce)
		           .OnComplete(OnFinish).Delay(1.5f));
	}

	void OnFinish(){
		this.gameObject.SetActive(false);
	}

	//Функция всплытия бульки с выбранной иконкой
	public void ShowBob(int index){
		firstEnabled = true;
		this.gameObject.SetActive(true);

		renderer.material.mainTexture = icons[index];
	}
}
