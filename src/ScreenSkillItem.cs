/*
 * Holds the settings and runtime state of one screen skill and runs the coroutines that carry out
 * its area effects. Each effect coroutine first waits, then uses Physics.OverlapSphere to collect
 * colliders on the ground and flying creep layers, and acts on the Unit or UnitCreep it finds on
 * each. The _Crossed property ties the item to its ScreenSkillSlot, which registers itself in
 * uiSlot, so selecting the skill also shows its cross.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScreenSkillItem {
	[SerializeField]
	public string name = "";
	[SerializeField]
	public int id  = -1;
	[SerializeField]
	public float cooldown = 1f;
	public GameObject effectPrefab;
	public AudioClip effectSfx;
	[SerializeField]
	public GameObject[] buffPrefabs;
	
	private bool _crossed = false;		
	
	[SerializeField]
	public bool avaliable = true;
	
	[SerializeField]
	public int[] costRes;
	
	public LayerMask castLayer = 1; // default
	
	public ScreenSkillSlot uiSlot;
	
	[SerializeField]
	public bool _Crossed{
		// The stored value changes only while uiSlot is assigned, so setting it before the slot
		// registers in Start leaves the getter returning the old value.
		set{
			if(uiSlot){
				uiSlot.ShowCross(value);
				_crossed = value;
			}				
		}get{
			return _crossed;		
		}
	}
	
	public IEnumerator CoolDown(){			
		yield return new WaitForSeconds(cooldown);
		avaliable = true;
	}
	
	public IEnumerator AOEDamage(Vector3 pos, float r, _ModifierType modType, float damage, int dType, float dur){		
		yield return new WaitForSeconds(dur);
		
		LayerMask mask = 1<<LayerManager.LayerCreep() | 1<<LayerManager.LayerCreepF();		
		Collider[] colliders = Physics.OverlapSphere(pos, r, mask);				
		foreach(Collider col in colliders){
			Unit unit = col.gameObject.GetComponent(typeof(Unit)) as Unit;				
			// Each unit takes either a flat hit of damage with type dType or a percentage hit,
			// depending on modType.
			if(modType==_ModifierType.value){
				unit.ApplyDamage(damage, dType);
			}
			if(modType==_ModifierType.percentage){
				unit.ApplyDamagePercentage(damage);
			}
		}			
	}
	
	public IEnumerator AOEDotUnit(Vector3 pos, float r, float impactDelay, float dur, float dps, float tickInterval){
		yield return new WaitForSeconds(impactDelay);
		
		float elapsed = 0;
		LayerMask mask = 1<<LayerManager.LayerCreep() | 1<<LayerManager.LayerCreepF();			
		int shakeTick = 0;
		
		float tickTimer = 0f;
		while(elapsed < dur){			
			elapsed += Time.deltaTime;
			tickTimer+=Time.deltaTime;
			// Each tick hits every creep in range for dps. The timer then resets to zero and drops
			// any overshoot, so dur 2 and tickInterval 0.5 give roughly four ticks.
			if(tickTimer >= tickInterval){												
				Collider[] colliders = Physics.OverlapSphere(pos, r, mask);							
				foreach(Collider col in colliders){
					Unit unit = col.gameObject.GetComponent(typeof(Unit)) as Unit;													
					unit.ApplyDamage(dps, 0);					
				}						
				tickTimer = 0f;
				
				shakeTick ++;
				// About seven ticks in ten also shake the main camera.
				if(Random.Range(0f, 1f) < 0.7f)				
					Camera.main.GetComponent<ShakeCamera>().ShakeIt();				
			}			
			yield return null;			
		}
	}
	public IEnumerator IceStorm(Vector3 pos, float r, float impactDelay, float dur, float tickInterval){
		yield return new WaitForSeconds(impactDelay);		
		
		LayerMask layerMask = 1<<LayerManager.LayerCreep() | 1<<LayerManager.LayerCreepF();		
		Collider[] colliders = Physics.OverlapSphere(pos, r, layerMask);
			
		foreach(Collider col in colliders){
			Unit unit = col.gameObject.GetComponent(typeof(Unit)) as Unit;					
			// Every creep in range gets its own new slow lasting 5 seconds with factor 0.75.
			Slow slow = new Slow();
			slow.duration = 5f;
			slow.slowFactor = 0.75f;
			unit.ApplySlow(slow);
		}					
	}
	
	public IEnumerator EleckBall(Vector3 pos, float r, float tickInterval, float dur, float impactDelay){
		// Waits tickInterval seconds before the impact. Here dur is the stun length and
		// impactDelay is how long creeps stay grounded.
		yield return new WaitForSeconds(tickInterval);		
		
		LayerMask layerMask = 1<<LayerManager.LayerCreep() | 1<<LayerManager.LayerCreepF();
		
		Collider[] colliders = Physics.OverlapSphere(pos, r, layerMask);
		foreach(Collider col in colliders){
			UnitCreep unit = col.gameObject.GetComponent(typeof(UnitCreep)) as UnitCreep;
			// Bosses are skipped. Other creeps are stunned for dur and take 75 damage of type 0.
			if(unit.isBoss)continue;
			unit.ForceStun(dur);
			unit.ApplyDamage(75, 0);
			
			
			// Flying creeps are lowered by flightHeightOffset and marked as not flying while
			// stunned.
			if(unit.gameObject.layer == LayerManager.LayerCreepF()){
				unit.transform.position -= Vector3.up * unit.flightHeightOffset;
				unit.flying = false;
			}
		}
		
		yield return new WaitForSeconds(impactDelay);
		// Reuses the colliders gathered at impact and lifts each non-boss creep on the flying
		// layer back up by the same offset.
		foreach(Collider col in colliders){
			UnitCreep unit = col.gameObject.GetComponent(typeof(UnitCreep)) as UnitCreep;
			if(unit.isBoss)continue;
			if(unit.gameObject.layer == LayerManager.LayerCreepF()){
				//restore the Y
				unit.transform.position += Vector3.up * unit.flightHeightOffset;
				unit.flying = true;
			}
		}	
	}
}
