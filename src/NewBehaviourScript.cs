/*
 * MyUser keeps first and last name as entries in CBUser's CustomData under the keys "FirstName"
 * and "LastName", and trtr prints the local time once when its object starts.
 */
using UnityEngine;

public class MyUser : CBUser
{
	public MyUser() : base(){
	}

	public string FirstName{
		get{
			return GetString("FirstName");
		}
		set{
			CustomData["FirstName"] = value;
		}
	}

	public string LastName{
		get{
			return GetString("LastName");
		}
		set{
			CustomData["LastName"] = value;
		}
	}

	/// <summary>
	/// Missing or null entries read as an empty string instead of null.
	/// </summary>
	string GetString(string key){
		if(CustomData.ContainsKey(key) && CustomData[key] != null) 
			return CustomData[key].ToString();
		else
			return string.Empty;
	}
}


public class trtr : MonoBehaviour {

	// Use this for initialization
	void Start () {

		print ( System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") );

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
