/*
 * Holds a static instance that other scripts use to request ground painting at a world position.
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
	}	
	
	public void PaintOnce(Vector3 pos, float strength = 0.2f, int cap = 0)
	{
		
		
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
