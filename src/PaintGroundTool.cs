/*
 * Holds a static instance that other scripts use to request ground painting at a world position;
 * each request goes with the brush to the painter on the same object.
 */
using UnityEngine;

public class PaintGroundTool : MonoBehaviour {

	public static PaintGroundTool instance;
	
	private TexturePaintScript texturePaint;

    public TexturePaintInfluenceActor brush;
		
	// Use this for initialization
	void Awake () {
		// If several of these exist, the last one to wake is the one reached.
		instance = this;
		texturePaint = GetComponent<TexturePaintScript>();
	}	
	
	public void PaintOnce(Vector3 pos, float strength = 0.2f, int cap = 0)
	{
		texturePaint.Paint(brush, pos, strength, cap);
	}
	public void PaintRandom(Vector3 pos)
	{
				
	}
	
	public void PaintBloodTrail(Vector3 pos){
		
	}

    public void PaintFireBallDecal(Vector3 pos)
    {
        
    }




}
