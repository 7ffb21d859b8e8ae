using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Auto reg user.
/// </summary>
public class AutoRegUser : MonoBehaviour {
	
	/// <summary>
	/// The debug text.
	/// </summary>
	public GUIText debugTxt;	
	/// <summary>
	/// The wpath.
	/// </summary>
	public string wpath;	
	/// <summary>
	/// The vstr.
	/// </summary>
	public int vstr;	
	/// <summary>
	/// The smes.
	/// </summary>
	public string smes;
	
	private int userIdLength;// length of user id
	//strings are fixed - password=123, 
	//username= deviceModel+deviceUniqueIdentifier	   
	IEnumerator Start ()
	{	
		userIdLength = string.Concat(SystemInfo.deviceModel,SystemInfo.deviceUniqueIdentifier).Length;
		
		userIdLength = Mathf.Clamp(userIdLength,1,50);
		
		yield return new WaitForSeconds(2.00f);	
		
		if(!ObscuredPrefs.HasKey("_DAU_Created_"))
		{//new device, no records, create account	     	
			CBManager.instance.OnCreateUser+= OnCreateUser; //set callback - only needed once
			CBManager.instance.CreateUser( string.Concat(SystemInfo.deviceModel,SystemInfo.deviceUniqueIdentifier).Substring(0,userIdLength) , "123", "123", new Hashtable());
			//checks the remote app version
			StartCoroutine("Check");
		}
		else
		{
			if(ObscuredPrefs.GetInt("_DAU_Created_")!=1)
			{//new device, no records, create account			   
			   CBManager.instance.OnCreateUser+= OnCreateUser; //set callback - only needed once
			   CBManager.instance.CreateUser( string.Concat(SystemInfo.deviceModel,SystemInfo.deviceUniqueIdentifier).Substring(0,userIdLength) , "123", "123", new Hashtable());
			   //checks the remote app version
			   StartCoroutine("Check");
			}
			else
			{// device already has played, login			    
			   CBManager.instance.Login(string.Concat(SystemInfo.deviceModel,SystemInfo.deviceUniqueIdentifier).Substring(0,userIdLength),"123");			 
			   //checks the remote app version
			   StartCoroutine("Check");
			   yield break;
			}
		}
		
	}
	
	IEnumerator Check()
	{
		WWW checkTimeTxt = new WWW(wpath);
			
			yield return checkTimeTxt;
			
			if(checkTimeTxt.text!=string.Empty)
			{
				int x = System.Convert.ToInt32(checkTimeTxt.text);;
				
				if(vstr<x)
				{// check for late versions of app					
					debugTxt.text = smes;
					Invoke("DoLogic",3.00f);
				}
			}	
	}
	void Update () {
	  //do Nothing here
	}
	void DoLogic()
	{
	  Application.Quit();
	}
	
	// USER CREATED!!
	void OnCreateUser(CBUser usr , string create_msg)
	{		
		//flag player as being set up so they don't have to do CBManager.instance.CreateUser() on every subsequent app start
		ObscuredPrefs.SetInt("_DAU_Created_",1);		
		
		// Now log the user in.
		CBManager.instance.Login(string.Concat(SystemInfo.deviceModel,SystemInfo.deviceUniqueIdentifier).Substring(0,userIdLength) ,"123");	
	}		

	void OnDisable()
	{
		CBManager.instance.OnCreateUser-= OnCreateUser; //remove callback
	}
}
