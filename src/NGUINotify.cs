/*
 * Shows short notices on a fixed set of labels used in turn. AddNotify fills the next label and
 * restarts its TweenColor, and CloseMe hides the label owning a TweenColor and resets it to white.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUINotify : MonoBehaviour {

    public static NGUINotify instance;

    public UIGrid grid;
    public UILabel[] labels;

    public int index= 0 ;
    private List<UILabel> label_table = new List<UILabel>();

    void Awake() {
        instance = this;
    }

    void Start () {
    }

    void Update () {
    }

    public void AddNotify(string text) {
    
        // Wraps to the first label after the last, overwriting the oldest notice.
        if (index > labels.Length-1) {
            index = 0;
        }
        labels[index].text = text;
        labels[index].gameObject.SetActive(true);
        labels[index].gameObject.GetComponent<TweenColor>().enabled = true;
        labels[index].gameObject.GetComponent<TweenColor>().Reset();
        grid.Reposition();

        index++;
    }

    public void CloseMe(Object o) {
        (o as TweenColor).gameObject.SetActive(false);
        (o as TweenColor).gameObject.GetComponent<UILabel>().color = Color.white;
        grid.Reposition();
    }
}
