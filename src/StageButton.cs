/*
 * Writes the level name to the log when clicked, and loads that scene only if loadOnClick is set.
 */
using UnityEngine;

public class StageButton : MonoBehaviour {

	public string levelName = "noname";
	//在类里面声明变量

	public bool loadOnClick;

	void OnClick()
	{

		Debug.Log("Loading level: " + levelName);

		//如果把loadOnClick设为真
		if (loadOnClick)
		{
			//Application.LoadLevel 方法是使用这个应用的一个场景文件，场景文件可以在编辑器里在编辑窗口创建出来的。
			Application.LoadLevel(levelName);
		}

	}


}
