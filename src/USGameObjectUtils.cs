using UnityEngine;

/// <summary>
/// Game object utils.
/// </summary>
public class USGameObjectUtils  {
	/// <summary>
	/// Toggles the object's active state.
	/// </summary>
	/// <param name='go'>
	/// The game object.
	/// </param>
	public static void ToggleObjectActive(GameObject go)
	{
		go.SetActive(!IsObjectActive(go));	 		
	}	
	
	/// <summary>
	/// Sets the object active.
	/// </summary>
	/// <param name='go'>
	/// The game object.
	/// </param>
	/// <param name='val'>
	/// If set to <c>true</c> the object is activated.
	/// </param>
	public static void SetObjectActive(GameObject go, bool val)
	{
		go.SetActive(val);	 		
	}		
	
	/// <summary>
	/// Is the object active.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if active, <c>false</c> otherwise.
	/// </returns>
	public static bool IsObjectActive(GameObject go)
	{
		return go.activeSelf;		
	}
}
