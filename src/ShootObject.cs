/*
 * A shot: it flies from where it was fired at its speed, following its target while the target
 * lives, and hands the hit to the tower or hero that fired it when it arrives. A shot whose target
 * died or went away flies on to where the target was last and goes back to the pool there.
 */
using UnityEngine;

public class ShootObject : MonoBehaviour {
	public float speed=20f;
	
	private Unit target;
	private UnitTower srcTower;
	private UnitHeroAttack srcHero;
	private Vector3 originPos;
	private Vector3 targetPos;
	
	public void Shoot(Unit tgt, UnitTower src, Transform sp){
		Shoot(tgt, sp);
		srcTower=src;
	}
	
	public void Shoot(Unit tgt, UnitHeroAttack src, Transform sp){
		Shoot(tgt, sp);
		srcHero=src;
	}
	
	void Shoot(Unit tgt, Transform sp){
		target=tgt;
		srcTower=null;
		srcHero=null;
		originPos=sp.position;
		targetPos=tgt.cachedTransform.position;
	}
	
	void Update(){
		if(target!=null && (target.IsDead() || !target.gameObject.activeInHierarchy))	target=null;
		if(target!=null)	targetPos=target.cachedTransform.position;
		
		Vector3 dir=targetPos-transform.position;
		float step=speed*Time.deltaTime;
		if(dir.magnitude<=step){
			transform.position=targetPos;
			if(target!=null && srcTower!=null)	srcTower.HitTarget(target);
			if(target!=null && srcHero!=null)	srcHero.HitTarget(originPos, target);
			target=null;
			ObjectPoolManager.Unspawn(gameObject);
			return;
		}
		transform.rotation=Quaternion.LookRotation(dir);
		transform.position+=dir.normalized*step;
	}
}
