/*
 * Every interval seconds while enabled, damages each hero, player-controlled hero and tower
 * collider inside a sphere around this object by a fixed amount. An optional cone limits this to
 * targets in front of it. Re-enabling restarts both the particles and the damage loop.
 */
using UnityEngine;
using System.Collections;

public class HurricanLogic : MonoBehaviour
{
	
	/// <summary>
	/// Largest angle in degrees between the forward axis and the direction to a target. Zero turns
	/// the cone filter off, so the whole sphere is hit.
	/// </summary>
	public float angleCone;
	
	
	public float dmg = 20;
	public float radius = 4;
	public float interval = 1;
	
	void OnEnable() 
	{
		// Stops any loop left from an earlier enable so that two damage loops never run at once.
		StopAllCoroutines();
		if (particleSystem) 
		{
			particleSystem.Clear();
			particleSystem.Play();
		}
		StartCoroutine("StartE");
	}
	
	
	IEnumerator StartE()
	{
		while (true)
		{
			// The mask ORs three layer bits, so only colliders on those layers are found.
			Collider[]colliders = Physics.OverlapSphere(transform.position, radius, 1 << LayerManager.LayerHero() | 1 << LayerManager.LayerHeroUserControl() | 1 << LayerManager.LayerTower());
			if (colliders != null && colliders.Length > 0)
			{
				foreach (Collider collider in colliders)
				{
					if (filterCone(collider))
					{
						collider.GetComponent<Unit>().ApplyDamage(dmg, 0, null);
					}
				}
			}
			yield return new WaitForSeconds(interval);
		}
	}
	
	bool filterCone(Collider collider)
	{
		if (this.angleCone == 0) return true;
		
		Quaternion rotationA = Quaternion.LookRotation(collider.transform.position - transform.position);
		Quaternion rotationB = Quaternion.LookRotation(transform.forward);
		float angle = Quaternion.Angle(rotationB, rotationA);
		if (angle < this.angleCone)
		{
			return true;
		}
		return false;
	}
}
