/*
 * Runs a one-time shop tutorial: when the level-3 guide flag is unset, Start records and saves the
 * flag, then opens the arrow-and-button stage; otherwise the object is hidden. Guide1 to Guide4
 * form a hint chain in which each step swaps the visible hint and schedules the next one six
 * seconds later. Guide5 to Guide7 step a highlighted arrow and button pair along through indices
 * 0, 1 and 2. The state field tracks which step is current.
 */
using System.Collections;
using UnityEngine;

public class ShopGuide : MonoBehaviour
{
    public GameObject guide;
    private int state = 0;
    public GameObject[] arrow;
    public GameObject[] hint;
    public UIButton[] click;
    public GameObject black;

    private bool waitingForHints = true;

    private static bool guideShown = false;

    IEnumerator Start()
    {
        state = 0;
		// The flag is set and saved before the guide is shown, so on later loads of the saved data
		// this branch is skipped.
		if((PlayerData.instance.currentLevel == 3)&&(PlayerData.instance.Guide[3] == 0))
		{
			PlayerData.instance.Guide[3] = 1;
			PlayerData.instance.SavePlayerData();
            // Starting by string name only works while the method is still called Guide5.
            StartCoroutine("Guide5");
            yield return null;
            yield break;
        }
        gameObject.SetActive(false);
	}

    public IEnumerator Guide1()
    {
        yield return null;
        hint[0].SetActive(false);
        hint[1].SetActive(true);
        state = 1;

        yield return new WaitForSeconds(6);
        // The chain advances only if this hint is still visible after six seconds, so code that
        // hides it stops the chain.
        if (hint[1].activeSelf)
        {
            StartCoroutine("Guide2");
        }
    }

    public IEnumerator Guide2()
    {
        hint[1].SetActive(false);
        hint[2].SetActive(true);
        state = 2;

        yield return new WaitForSeconds(6);
        if (hint[2].activeSelf)
        {
            StartCoroutine("Guide3");
        }
    }

    public IEnumerator Guide3()
    {
        hint[2].SetActive(false);
        hint[3].SetActive(true);
        state = 3;

        yield return new WaitForSeconds(6);
        if (hint[3].activeSelf)
        {
            StartCoroutine("Guide4");
        }
    }

    public IEnumerator Guide4()
    {
        hint[3].SetActive(false);
        hint[4].SetActive(true);
        state = 4;

        yield return new WaitForSeconds(6);
        if (hint[4].activeSelf)
        {
            StartCoroutine("Guide5");
        }
    }

    public IEnumerator Guide5()
    {
        state = 5;
        waitingForHints = false;
        // arrow and click each need at least three entries, because Guide7 uses index 2.
        arrow[0].SetActive(true);
        click[0].gameObject.SetActive(true);

        yield return null;
    }

    public IEnumerator Guide6()
    {
        state = 6;
        arrow[0].SetActive(false);
        click[0].gameObject.SetActive(false);
        arrow[1].SetActive(true);
        click[1].gameObject.SetActive(true);
        yield return null;
    }

    public IEnumerator Guide7()
    {
        arrow[1].SetActive(false);
        click[1].gameObject.SetActive(false);
        arrow[2].SetActive(true);
        click[2].gameObject.SetActive(true);
        yield return null;
    }

    private IEnumerator close()
    {
        // Waits 0.6 seconds, then hides the whole guide object.
        yield return new WaitForSeconds(0.6f);
        gameObject.SetActive(false);
    }
}
