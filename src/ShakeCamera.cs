/*
 * Jolts the object by tweening its position toward a small random positive offset on each axis and
 * back again.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShakeCamera: MonoBehaviour {
	
	public ShakeCamera () {
		
	}
	

	public void ShakeIt () {
		
		Vector3 random = new Vector3(Random.Range(0,.35f),Random.Range(0,.35f),Random.Range(0,.35f));
		
		// Two yoyo loops of 0.05 seconds go out and return, ending at the start position.
		HOTween.To (transform,.05f,new TweenParms()
			.Loops(2,LoopType.YoyoInverse)
			.Prop("position",transform.position+ random)
			.Ease(EaseType.EaseOutBounce)
			);
	}
	
	public void ShakeIt(float probability){
		

		// A probability of 0 or less never shakes.
		if (Random.Range(0f,1f) < probability) 
		{
			Vector3 random = new Vector3(Random.Range(0,.3f),Random.Range(0,.3f),Random.Range(0,.3f));
			
			
			HOTween.To (transform,.05f,new TweenParms()
				.Loops(2,LoopType.YoyoInverse)
				.Prop("position",transform.position+ random)
				.Ease(EaseType.EaseOutBounce)
				);
		}
		
	}
}
