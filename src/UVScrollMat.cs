using UnityEngine;

/// <summary>
/// U v scroll mat.
/// </summary>
public class UVScrollMat : MonoBehaviour {
	
	/// <summary>
	/// The index of the mat.
	/// </summary>
	public int matIndex; 	
	/// <summary>
	/// The scroll speed x.
	/// </summary>
	public float scrollSpeedX = 0.5f;
	/// <summary>
	/// The scroll speed y.
	/// </summary>
	public float scrollSpeedY = 0.5f;	
    private Vector2 m_offset;
 
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Using Time.time to create the scrolling effect
        m_offset.x = Time.time * scrollSpeedX;
        m_offset.y = Time.time * scrollSpeedY;
 		// Applying the UV effect
        this.renderer.materials[matIndex].mainTextureOffset = new Vector2(m_offset.x, m_offset.y);	
	}
}
