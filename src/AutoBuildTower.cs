/*
 * Builds a tower on the buildPos spot without player input. It picks the tower by towerID, places
 * it at buildPos with its PlatformTD, waits, then raises it to toLevel when that is above 1. Start
 * does this once after delay when autoStart is set, and AutoBuild and the Lv1 methods run the same
 * steps through the Build coroutine. The spot's collider stays off from the start of a build until
 * after the upgrade.
 */
using UnityEngine;
using System.Collections;

public class AutoBuildTower : MonoBehaviour {

    public Transform buildPos;
	public bool autoStart=true;
	public float delay = 3f;

	public bool hidePlatform = false;
	public int towerID = 1;
	public int toLevel = 4;

	private UnitTower builtTower;

	public AutoBuildTower()
	{

	}

	// Use this for initialization
	IEnumerator Start () 
	{
		if(hidePlatform)
		{
			buildPos.gameObject.SetActive(false);
		}

		if(autoStart)
		{
			yield return null;

			// Prevent player to build tower here
			buildPos.GetComponent<Collider>().enabled=false;
			
			yield return null;
			
			yield return new WaitForSeconds(delay);

            builtTower = BuildManager.BuildTowerPointNBuildAuto(BuildManager.GetTower(towerID), buildPos.position, buildPos.GetComponent<PlatformTD>());
            
            // Waits 1.1 seconds between placing and upgrading. A toLevel of 1 or less skips the
            // upgrade, so the tower stays at its built level.
            yield return new WaitForSeconds(1.1f);
            
            if(toLevel>1)
            {
                builtTower.UpgradeToSpecifyLevelFree(toLevel);
            }
            
            

			buildPos.GetComponent<Collider>().enabled=true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void BuildArrowLv1()
	{
		// Each Lv1 method runs only when autoStart is off and towerID already equals the ID it
		// would set. It then forces delay to 0 and toLevel to 1, so the build starts one frame
		// later and skips the upgrade.
		if(autoStart)
		{
			return;
		}

        if(towerID != 0)
        {
            return;
        }


		delay = 0f;

		towerID = 0;
		toLevel = 1;

		StartCoroutine("Build");
	}

	void BuildPaoLv1()
	{
		if(autoStart)
		{
			return;
		}

        if(towerID != 2)
        {
            return;
        }

		delay = 0f;
        
		towerID = 2;
		toLevel = 1;

		StartCoroutine("Build");
	}
	
	void BuildMoFaLv1()
	{
		if(autoStart)
		{
			return;
		}

        if(towerID != 3)
        {
            return;
        }

		delay = 0f;
		
		towerID = 3;
		toLevel = 1;
		
		StartCoroutine("Build");
	}

	void BuildBarrackLv1()
	{
		if(autoStart)
		{
			return;
		}

		if(towerID != 1)
		{
			return;
		}


		towerID = 1;
		delay = 0f;
		toLevel = 1;

		StartCoroutine("Build");
	}

	public void AutoBuild()
	{
		StartCoroutine("Build");
	}

	IEnumerator Build()
	{
		buildPos.GetComponent<Collider>().enabled=false;
		yield return null;
		yield return new WaitForSeconds(delay);
        builtTower = BuildManager.BuildTowerPointNBuildAuto(BuildManager.GetTower(towerID), buildPos.position, buildPos.GetComponent<PlatformTD>());
		yield return new WaitForSeconds(1.1f);
		
		
		if(toLevel>1)
		{
			builtTower.UpgradeToSpecifyLevelFree(toLevel);
		}
		buildPos.GetComponent<Collider>().enabled=true;
	}
}
