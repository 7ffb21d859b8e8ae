/*
 * Calls ShowPayUI on the current Android activity to open payment. When the result code is "0", it
 * sends the message named by sFunc to a tagged game object, or falls back to GameMainUI2.Instance.
 */
using System;
using UnityEngine;

public class PayManager : MonoBehaviour
{
	private AndroidJavaClass jc;
	
	private AndroidJavaObject jo;

    public static PayManager instance;

    public string sTag;
    public string sFunc;


    void Awake() {
        Init();

        instance = this;
    }

    private void Init() {
		//获取UnityPlayer实例
		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); //包名，类名
		//获取当前的AndroidActivity实例
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");   //获取的是主activity
        
    }

	public void Pay(float money)
	{
        jo.Call("ShowPayUI", money);
	}

    public void ShowMessgae(string code) {
        if (code.Equals("0"))
        {
            GameObject[] go = GameObject.FindGameObjectsWithTag(sTag);

            if (null != go && go.Length > 0)
            {

                for (int i = 0; i < go.Length; i++)
                {
                    // Only the first object whose name also contains sTag gets the message, and
                    // then the method returns.
                    if (go[i].name.Contains(sTag))
                    {
                        go[i].SendMessage(sFunc);
                        return;
                    }
                }
                // This runs only when objects with the tag exist but none has sTag in its name;
                // with no tagged objects, nothing is notified.
                GameMainUI2.Instance.SendMessage(sFunc);
            }
        }
    }
}
