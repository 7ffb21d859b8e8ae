/*
 * A tower. Once built it turns its turret to the creep that is furthest along its path within its
 * range (ground creeps, flyers or both, as its target mode says) and fires its shoot object at it
 * every cooldown. Its damage, range and cooldown, the cost of building it and what selling it gives
 * back count the bonuses of the technics the player has learned for its class.
 * Level 1 has baseStat, level n upgradeStat[n-2]; each level's stat names the levels it upgrades to
 * (one for a plain upgrade, two where the tower branches, none at the top).
 */
using UnityEngine;

[System.Serializable]
public class TowerStat{
	public int[] cost=new int[1];
	public float damage=5;
	public float cooldown=1;
	public float range=5;
	public int[] nextLevels=new int[0];
	//the looks of the buttons of the levels this one branches to, by their order
	public Texture2D[] overrideLevelActiveTex=new Texture2D[0];
	public Texture2D[] overrideLevelInActiveTex=new Texture2D[0];
}

public class UnitTower : Unit{
	
	public _TowerClass towerClass;
	public _TargetMode targetMode;
	public TowerStat baseStat=new TowerStat();
	public TowerStat[] upgradeStat=new TowerStat[0];
	
	public Texture icon;
	public Texture iconBW;
	//barracks, whose soldiers fight for them
	public bool humanTower;
	//where the ring menu stands around the tower
	public Transform towerPos;
	
	public Transform turretObject;
	public Transform shootPoint;
	public GameObject shootObject;
	
	//the share of what was paid that selling gives back, before the technic bonus
	public float sellRatio=0.5f;
	
	private int towerID=-1;
	private bool built;
	private int level=1;
	private float damageAdd;
	private int[] spent=new int[0];
	private Unit target;
	private float shootReady;
	
	public override void Start(){
		gameObject.layer=LayerManager.LayerTower();
		base.Start();
	}
	
	//readies a tower that stands on its spot; bought says it was paid for, so selling gives some back
	public void InitTower(int ID, bool bought){
		Init();
		built=false;
		towerID=ID;
		level=1;
		damageAdd=0;
		spent=bought ? GetCost() : new int[baseStat.cost.Length];
		built=true;
	}
	
	public int GetLevel(){
		return level;
	}
	
	public TowerStat GetCurrentStat(){
		return level==1 ? baseStat : upgradeStat[level-2];
	}
	
	public bool IsLevelCapped(){
		return GetCurrentStat().nextLevels.Length==0;
	}
	
	//the cost of raising the tower to the given level, less the technic discount
	public int[] GetSpeicfyLevelCost(int lev){
		float discount=TechnicManager.instance.GetTowerUpgradeDiscountByTechnic(this);
		int[] cost=new int[upgradeStat[lev-2].cost.Length];
		for(int i=0; i<cost.Length; i++) cost[i]=(int)(upgradeStat[lev-2].cost[i]*discount);
		return cost;
	}
	
	//raises the tower to its next level when the player can pay for it
	public bool Upgrade(){
		if(IsLevelCapped())	return false;
		int next=GetCurrentStat().nextLevels[0];
		if(ResourceManager.GetMoney()<GetSpeicfyLevelCost(next)[0])	return false;
		UpgradeToSpecifyLevel(next);
		return true;
	}
	
	public void UpgradeToSpecifyLevel(int lev){
		int[] cost=GetSpeicfyLevelCost(lev);
		GameControl.GainResource(-cost[0]);
		for(int i=0; i<cost.Length && i<spent.Length; i++) spent[i]+=cost[i];
		UpgradeToSpecifyLevelFree(lev);
	}
	
	//raises the tower to the given level for nothing; a barracks sends out the soldiers of that level
	public void UpgradeToSpecifyLevelFree(int lev){
		level=lev;
		if(this is UnitHeroTower)	((UnitHeroTower)this).UpgradeSoidler(lev);
	}
	
	public void AddDamage(float value){
		damageAdd+=value;
	}
	
	public bool IsBuilt(){
		return built;
	}
	
	//the cost of building the tower, or, once built, of its next level
	public int[] GetCost(){
		if(built)	return IsLevelCapped() ? new int[baseStat.cost.Length] : GetSpeicfyLevelCost(GetCurrentStat().nextLevels[0]);
		float discount=TechnicManager.instance.GetTowerBuildDiscountByTechnic(this);
		int[] cost=new int[baseStat.cost.Length];
		for(int i=0; i<cost.Length; i++) cost[i]=(int)(baseStat.cost[i]*discount);
		return cost;
	}
	
	public int[] GetTowerSellValue(){
		float ratio=sellRatio+TechnicManager.instance.GetTowerSellRatioByTechnic(this);
		int[] value=new int[spent.Length];
		for(int i=0; i<value.Length; i++) value[i]=(int)(spent[i]*ratio);
		return value;
	}
	
	public void Sell(){
		int[] value=GetTowerSellValue();
		if(value.Length>0) GameControl.GainResource(value[0]);
		built=false;
		ObjectPoolManager.Unspawn(gameObject);
	}
	
	public float GetSimpleDamage(){
		return GetCurrentStat().damage+damageAdd;
	}
	
	public float GetDamage(){
		return GetSimpleDamage()+TechnicManager.instance.GetTowerDamageByTechnic(this);
	}
	
	public float GetRange(){
		return GetCurrentStat().range+TechnicManager.instance.GetTowerRangeByTechnic(this);
	}
	
	public float GetCooldown(){
		return GetCurrentStat().cooldown*(1-TechnicManager.instance.GetTowerCDTimeReduceByTechnic(this));
	}
	
	public override void Update(){
		base.Update();
		
		if(!built || stunned || shootObject==null)	return;
		
		if(target!=null && (target.IsDead() || !target.gameObject.activeInHierarchy
			|| Vector3.Distance(target.cachedTransform.position, cachedTransform.position)>GetRange())){
			target=null;
		}
		if(target==null)	target=ScanForTarget();
		if(target==null)	return;
		
		if(turretObject!=null){
			Vector3 dir=target.cachedTransform.position-turretObject.position;
			dir.y=0;
			if(dir!=Vector3.zero)	turretObject.rotation=Quaternion.Slerp(turretObject.rotation, Quaternion.LookRotation(dir), turnSpeed*Time.deltaTime);
		}
		
		if(Time.time>=shootReady){
			Transform sp=shootPoint!=null ? shootPoint : cachedTransform;
			GameObject obj=ObjectPoolManager.Spawn(shootObject, sp.position, sp.rotation);
			obj.GetComponent<ShootObject>().Shoot(target, this, sp);
			shootReady=Time.time+GetCooldown();
		}
	}
	
	Unit ScanForTarget(){
		int mask=0;
		if(targetMode!=_TargetMode.Air)		mask|=1<<LayerManager.LayerCreep();
		if(targetMode!=_TargetMode.Ground)	mask|=1<<LayerManager.LayerCreepF();
		
		Unit furthest=null;
		foreach(Collider col in Physics.OverlapSphere(cachedTransform.position, GetRange(), mask)){
			Unit unit=col.GetComponent<Unit>();
			if(unit!=null && !unit.IsDead() && (furthest==null || unit.GetDistanceMovedCreep()>furthest.GetDistanceMovedCreep())){
				furthest=unit;
			}
		}
		return furthest;
	}
	
	public void HitTarget(Unit t){
		t.ApplyDamage(GetDamage(), damageType, this);
	}
}
