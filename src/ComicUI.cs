/*
 * Steps through an intro comic on taps. Each pageGroup entry is a comma-separated list of child
 * names under pageParent. A tap before finished is set speeds time up through Fast. A tap after it
 * fades out the current group and shows the next. After the last group, or through SkipToGame, it
 * sets Level1 and version 1 and fades to LevelDetail. Start marks Guide[5] as seen.
 */
using UnityEngine;
using System.Collections;

public class ComicUI : MonoBehaviour {
	
	public GameObject pageParent;
	public string[] pageGroup;
	int index = 0;
	bool finished = false;
	IEnumerator Start () {
		yield return new WaitForSeconds(0.3f);
		PlayerData.instance.Guide[5] = 1;
		PlayerData.instance.SavePlayerData();
	}

	void Update () {
		
	}
	
	void OnTapOnce(){
	  if(!finished){
	    StartCoroutine("Fast");					
	  }else{
	    if(index<pageGroup.Length-1){
		    // Example: an entry "3,4" parses to [3, 4]. Children "3" and "4" then get TweenColor
		    // off, TweenScale off if they have one, and TweenAlpha on.
		    int[] currentPages = new int[pageGroup[index].Split(new char[]{','}).Length];
		    for(int i=0;i<currentPages.Length;i++){
		        currentPages[i] = int.Parse(pageGroup[index].Split(new char[]{','})[i]);
		        pageParent.transform.Find(currentPages[i]+"").GetComponent<TweenColor>().enabled = false;
		        // A child without TweenScale makes GetComponent return null, and the resulting
		        // exception is swallowed here so the loop goes on.
		        try{
	              pageParent.transform.Find(currentPages[i]+"").GetComponent<TweenScale>().enabled = false;
	            }catch{
		    
		        }
		        pageParent.transform.Find(currentPages[i]+"").GetComponent<TweenAlpha>().enabled = true;		
		    }
			
			index++;
		    int[] nextPages = new int[pageGroup[index].Split(new char[]{','}).Length];
		    for(int i=0;i<nextPages.Length;i++){
		        nextPages[i] = int.Parse(pageGroup[index].Split(new char[]{','})[i]);
		        pageParent.transform.Find(nextPages[i]+"").gameObject.SetActive(true);
		    }
		}else{
		    BigMapUI.CurrentLevel = "Level1";
	        BigMapUI.version = 1;
	        FadeAnim.Instance.FadeAnimToScene("LevelDetail");
			return;
		}
		// Resetting finished makes the next tap speed through the newly shown group before
		// advancing again; a speed-up still running for the old group ends here, so it cannot set
		// finished for the new one.
		StopCoroutine("Fast");
		Time.timeScale = 1;
		finished = false;
	  }

    }
    void SkipToGame(){
		BigMapUI.CurrentLevel = "Level1";
	    BigMapUI.version = 1;
	    FadeAnim.Instance.FadeAnimToScene("LevelDetail");
	}
	
	IEnumerator Fast(){  
		Time.timeScale = 50;         
	    // WaitForSeconds counts scaled time: 50 × 0.3 = 15 scaled seconds, which at timeScale 50
	    // pass in about 0.3 real seconds.
	    yield return new WaitForSeconds(Time.timeScale * 0.3f);  
	    Time.timeScale = 1;
	    finished = true;
	}  

	void Finished(){
		finished = true;
	}
}
