/*
 * Runs a tutorial that is shown once. PlayNextGuide steps from hint[0] to hint[1] and then starts
 * Guide5. Guide5, Guide6 and Guide7 each move the active arrow and click objects one index along.
 */
using UnityEngine;
using System.Collections;

public class TechnicGuide : MonoBehaviour
{
    public GameObject guide;
    public GameObject[] arrow;
    public GameObject[] hint;
    public UIButton[] click;
    public GameObject black;

    int guideStep;

    bool hintAcknowledged;



    bool firstStep = true;



    // Use this for initialization
    IEnumerator Start()
    {
        guideStep = 0;

        // Guide[1] is set to 1 and saved before the guide is shown, so it appears only while the
        // flag is still 0. Otherwise the whole object is switched off.
        if (PlayerData.ࢽ.ࢮ == _TutorialLevel.Level3 && PlayerData.ࢽ.Guide[1] == 0)
        {
            PlayerData.ࢽ.Guide[1] = 1;
            PlayerData.ࢽ.SavePlayerData();

            yield return null;

            guide.SetActive(true);
            hint[0].SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void PlayNextGuide()
    {
        if (hint[0].activeInHierarchy)
        {
            hint[0].SetActive(false);
            if (!hint[1].activeInHierarchy)
            {
                hint[1].SetActive(true);
                hintAcknowledged = false;
            }
        }
        else if (hint[1].activeInHierarchy)
        {
            hint[1].SetActive(false);
            StartCoroutine("Guide5");
        }
    }

    public IEnumerator Guide5()
    {
        guideStep = 5;

        firstStep = false;

        arrow[0].SetActive(true);
        click[0].gameObject.SetActive(true);

        yield return null;
    }
    public IEnumerator Guide6()
    {
        guideStep = 6;

        arrow[0].SetActive(false);
        click[0].gameObject.SetActive(false);

        arrow[1].SetActive(true);
        click[1].gameObject.SetActive(true);

        hint[6].GetComponent<UISprite>().enabled = true;

        yield return null;

        // One frame after this step is set up, black fades to alpha 0 over 0.8 seconds.
        TweenAlpha.Begin(black, 0.8f, 0);
    }
    public IEnumerator Guide7()
    {
        hint[5].SetActive(true);

        arrow[1].SetActive(false);
        click[1].gameObject.SetActive(false);

        arrow[2].SetActive(true);
        click[2].gameObject.SetActive(true);

        // hint[5] stays visible for 6 seconds and is then hidden.
        yield return new WaitForSeconds(6f);

        hint[5].SetActive(false);
    }
}
