/*
 * Runs a one-time tutorial on level 3. Start checks and saves a flag, then shows the first hint.
 * Each later step is a coroutine named Guide1 to Guide18, and each step changes which hint, arrow
 * or click target is visible. PlayNextGuide advances the shared GuideNo counter and starts the
 * next step by building its name, so these method names must keep that exact pattern. Steps 1 to 4
 * move to the next hint on timers, while later steps wait for another PlayNextGuide call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroGuide : MonoBehaviour {

	public GameObject guide;
	public GameObject[] arrow;
	public GameObject[] hint;
	public UIButton[] click;

	/// <summary>
	/// Each Guide method sets this itself, so a step reached by a timer chain or by ClickBig still
	/// keeps PlayNextGuide in sync. For example, if Guide1's timer starts Guide2, GuideNo becomes 2
	/// and the next call starts Guide3.
	/// </summary>
	int GuideNo;
	bool NoOnce = true;

	IEnumerator Start () {
		GuideNo = 0;
		// A Guide[2] value of 0 means the tutorial has not been shown yet. It is set to 1 and
		// saved before anything is displayed, so it never runs again on later visits.
		if ((int)PlayerData.instance.currentLevel == 3 && PlayerData.instance.Guide[2] == 0) {
			PlayerData.instance.Guide[2] = 1;
			PlayerData.instance.SavePlayerData ();
			yield return null;
			guide.SetActive (true);
			hint[0].SetActive(true);
		} else {
			// Outside level 3, or once shown, the whole object is disabled, which also stops this
			// component.
			gameObject.SetActive (false);
		}
	}
	
	public void PlayNextGuide ()
	{
		// Guide18 is the last step, so a call at 18 does nothing. Otherwise, GuideNo 6 becomes 7
		// and starts "Guide7".
		if (GuideNo < 18) {
			GuideNo++;
			StartCoroutine ("Guide" + GuideNo);
		}
	}
	
	public IEnumerator Guide1 ()//夥计
	{
		yield return new WaitForSeconds (1);
		hint [0].SetActive (false);
		hint [1].SetActive (true);
		GuideNo = 1;
		yield return new WaitForSeconds (6f);
		// Moves on only if the hint is still visible after the wait; if it was hidden meanwhile,
		// the timed chain stops here.
		if (hint [1].activeSelf) {
			StartCoroutine ("Guide2");
		}
	}

	public IEnumerator Guide2 ()//英雄
	{
		hint [1].SetActive (false);
		hint [2].SetActive (true);
		GuideNo = 2;
		yield return new WaitForSeconds (6f);
		if (hint [2].activeSelf) {
			StartCoroutine ("Guide3");
		}
	}

	public IEnumerator Guide3 ()//声望
	{
		hint [2].SetActive (false);
		hint [3].SetActive (true);
		GuideNo = 3;
		yield return new WaitForSeconds (6f);
		if (hint [3].activeSelf) {
			StartCoroutine ("Guide4");
		}
	}

	public IEnumerator Guide4 ()//奇遇
	{
		hint [3].SetActive (false);
		hint [4].SetActive (true);
		GuideNo = 4;
		yield return new WaitForSeconds (6f);
		if (hint [4].activeSelf) {
			StartCoroutine ("Guide5");
		}
	}
	
	void ClickBig ()
	{
		// Works only while the first hint is visible, and skips hints 1 to 4 to go straight to the
		// arrow steps.
		if (hint [0].activeInHierarchy) {
			hint [0].SetActive (false);
			StartCoroutine ("Guide5");
		}
	}

	public IEnumerator Guide5 ()
	{
		GuideNo = 5;
		arrow [0].SetActive(true);
		click [0].gameObject.SetActive (true);
		yield return null;
	}
	
	/// <summary>
	/// From here each step hides the previous arrow and click target and shows the next. The full
	/// order is 0, 4, 1, 2, 6, 2, 7, 2, 8, 2, 9, 2, 3, 5, so both arrays need at least ten entries.
	/// </summary>
	public IEnumerator Guide6 ()
	{
		GuideNo = 6;
		arrow [0].SetActive (false);
		click [0].gameObject.SetActive (false);
		arrow [4].SetActive (true);
		click [4].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide7 ()
	{
		GuideNo = 7;
		arrow [4].SetActive (false);
		click [4].gameObject.SetActive (false);
		arrow [1].SetActive (true);
		click [1].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide8 ()
	{
		GuideNo = 8;
		arrow [1].SetActive (false);
		click [1].gameObject.SetActive (false);
		arrow [2].SetActive (true);
		click [2].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide9 ()
	{
		GuideNo = 9;
		arrow [2].SetActive (false);
		click [2].gameObject.SetActive (false);
		arrow [6].SetActive (true);
		click [6].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide10 ()
	{
		GuideNo = 10;
		arrow [6].SetActive (false);
		click [6].gameObject.SetActive (false);
		arrow [2].SetActive (true);
		click [2].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide11 ()
	{
		GuideNo = 11;
		arrow [2].SetActive (false);
		click [2].gameObject.SetActive (false);
		arrow [7].SetActive (true);
		click [7].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide12 ()
	{
		GuideNo = 12;
		arrow [7].SetActive (false);
		click [7].gameObject.SetActive (false);
		arrow [2].SetActive (true);
		click [2].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide13 ()
	{
		GuideNo = 13;
		arrow [2].SetActive (false);
		click [2].gameObject.SetActive (false);
		arrow [8].SetActive (true);
		click [8].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide14 ()
	{
		GuideNo = 14;
		arrow [8].SetActive (false);
		click [8].gameObject.SetActive (false);
		arrow [2].SetActive (true);
		click [2].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide15 ()
	{
		GuideNo = 15;
		arrow [2].SetActive (false);
		click [2].gameObject.SetActive (false);
		arrow [9].SetActive (true);
		click [9].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide16 ()
	{
		GuideNo = 16;
		arrow [9].SetActive (false);
		click [9].gameObject.SetActive (false);
		arrow [2].SetActive (true);
		click [2].gameObject.SetActive (true);
		yield return null;
	}
	
	public IEnumerator Guide17 ()
	{
		GuideNo = 17;
		arrow [2].SetActive (false);
		click [2].gameObject.SetActive (false);
		arrow [3].SetActive (true);
		click [3].gameObject.SetActive (true);
		yield return null;
	}

	/// <summary>
	/// This is the final step. Arrow 5 and click 5 stay visible, as no step follows 18.
	/// </summary>
	public IEnumerator Guide18 ()
	{
		GuideNo = 18;
		arrow [3].SetActive (false);
		click [3].gameObject.SetActive (false);
		arrow [5].SetActive (true);
		click [5].gameObject.SetActive (true);
		yield return null;
	}
}
