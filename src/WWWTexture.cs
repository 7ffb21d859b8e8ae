/*
 * Downloads an image when enabled and shows it on the attached UITexture. With webUrl set, a text
 * file is fetched first, and the sixth '#' field of its second '|' section replaces url; loading
 * stops if that field is missing or empty. The texture request is kept in a field so OnDisable can
 * dispose it.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// WWW texture.
/// </summary>
public class WWWTexture : MonoBehaviour {
	private WWW wwwTexture;	
	/// <summary>
	/// The web URL.
	/// </summary>
	public string webUrl=string.Empty;	
	/// <summary>
	/// The URL.
	/// </summary>
	public string url=string.Empty;
	
	void OnEnable() 
	{		
    	StartCoroutine("Load");
    }
	
	/// <summary>
	/// Load this instance.
	/// </summary>
	IEnumerator Load ()
	{	
		if(webUrl!=string.Empty)
		{
			WWW www = new WWW(webUrl);
			yield return www;
			string text = www.text;
			www.Dispose();
				
			if(text!=string.Empty)
			{			
				string[] szSplit = text.Split( '|' );
				// Empty text or no '|' leaves url unchanged, and loading continues with it.
				if( szSplit.Length > 1 )
				{
			        string[] msgSplit = szSplit[1].Split('#');
				    if(msgSplit.Length>=6)
					{				
						if(msgSplit[5]!=string.Empty)
						{				   
						  url=msgSplit[5];
						}		
						else
						{
							yield break;
						}
					}
					else
					{
						yield break;
					}
				}
			}
		}
			
        // a texture that needs loading from the web
		wwwTexture = new WWW(url);
		wwwTexture.threadPriority = ThreadPriority.Low;
        yield return wwwTexture;
			
		while(!wwwTexture.isDone) 
		{
           	yield return null;
		}
		// On a download error, the UITexture is left unchanged.
		if(!string.IsNullOrEmpty(wwwTexture.error))
			yield break;
		GetComponent<UITexture>().enabled=true;
		GetComponent<UITexture>().color = Color.white;
		GetComponent<UITexture>().mainTexture=wwwTexture.texture;	
		GetComponent<UITexture>().MakePixelPerfect();			
	}	 
	
	void OnDisable() 
	{
		if (wwwTexture != null)
		{
			wwwTexture.Dispose();
		}
	}
}
