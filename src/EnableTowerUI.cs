/*
 * Runs a two-page tower info popup. OnEnable clears the circle menu, plays a sound, shows
 * levelToActive and, when BigMapUI.version is 1, slows time to 0.1. NextPage and PrevPage swap the
 * pages; the close button is visible only on page 2. Close hides the popup and sets time back to 1
 * in that version.
 */
using UnityEngine;

public class EnableTowerUI : MonoBehaviour {
	
	float oriTimeScale = 1f;
	public GameObject levelToActive;
	public GameObject page1;
	public GameObject page2;
	public GameObject nextBt;
	public GameObject prevBt;
	public GameObject clostBt;
	
	/// <summary>
	/// Returns early while a fade runs, while the game is paused (timeScale 0) or while a movie
	/// runs, so none of the setup below happens then.
	/// </summary>
	void OnEnable () {
		if(FadeAnim.isFading)
			return;
    
	    if(Time.timeScale==0f)
		    return;
	    if (DynamicMovieCameraManager.instance.PlayingMovie) 
		   return;
		
  
		GameCircleMenu.instance.ClearAllButtons();
		GameCircleMenu.instance.menu.enabled = false;
        SoundManager.PlaySFX(SoundManager.Load("winShow"));
		
		if(levelToActive){
		   levelToActive.SetActive(true);
		}
		
		
		
		if(BigMapUI.version==1){
		  Time.timeScale = 0.1f;
		}
	}
	
	void NextPage(){
		nextBt.SetActive(false);
		prevBt.SetActive(true);
		page1.SetActive(false);
		
		if(!page2.activeInHierarchy){
		   page2.SetActive(true);
		}
		clostBt.SetActive(true);
	}
	
	void PrevPage(){
		prevBt.SetActive(false);
		nextBt.SetActive(true);
		page2.SetActive(false);
		
		if(!page1.activeInHierarchy){
		   page1.SetActive(true);
		}
		clostBt.SetActive(false);
	}
	
	void Close(){
		this.gameObject.SetActive(false);
		SoundManager.PlaySFX(SoundManager.Load("clickItem"));
		
		if(BigMapUI.version==1){
		  Time.timeScale = 1f;
		}
	}
}
