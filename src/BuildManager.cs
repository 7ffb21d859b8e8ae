/*
 * Builds towers. It holds the towers a level offers (a tower's ID is its place in that list) and
 * the build point the player picked: building there takes the tower's cost, or says why it cannot
 * be built. Towers that the level builds by itself are built for nothing wherever it says.
 */
using UnityEngine;

public class BuildManager : MonoBehaviour {
	public static BuildManager instance;
	
	public UnitTower[] towers=new UnitTower[0];
	public float gridSize=2;
	//what the player is told when a tower costs more than he has
	public string notEnoughMoneyMessage="Not enough money";
	
	private PlatformTD buildPoint;
	
	void Awake(){
		instance=this;
	}
	
	public static float GetGridSize(){
		return instance.gridSize;
	}
	
	public static UnitTower[] GetTowerList(){
		return instance.towers;
	}
	
	public static UnitTower GetTower(int ID){
		return instance.towers[ID];
	}
	
	public static void SetBuildPoint(PlatformTD platform){
		instance.buildPoint=platform;
	}
	
	public static Transform GetBuildInfo(){
		return instance.buildPoint.transform;
	}
	
	public static void ClearBuildPoint(){
		instance.buildPoint=null;
	}
	
	//builds on the picked build point; the text says why nothing was built, empty when it was
	public static string BuildTowerPointNBuild(UnitTower tower){
		if(ResourceManager.GetMoney()<tower.GetCost()[0])	return instance.notEnoughMoneyMessage;
		
		GameControl.GainResource(-tower.GetCost()[0]);
		Build(tower, instance.buildPoint.transform.position, true);
		return string.Empty;
	}
	
	public static UnitTower BuildTowerPointNBuildAuto(UnitTower tower, Vector3 pos, PlatformTD platform){
		return Build(tower, pos, false);
	}
	
	static UnitTower Build(UnitTower prefab, Vector3 pos, bool bought){
		UnitTower tower=ObjectPoolManager.Spawn(prefab.gameObject, pos, prefab.transform.rotation).GetComponent<UnitTower>();
		tower.InitTower(System.Array.IndexOf(instance.towers, prefab), bought);
		return tower;
	}
}
