/*
 * Damages creeps that enter its trigger, disarms for reUseInterval after each hit, and returns
 * itself to the pool after useTimes hits, while OnEnable resets it for reuse.
 */
using UnityEngine;
using System.Collections;

public class GroundTrap : MonoBehaviour {

	public AnimationClip close;
	public AnimationClip open;

	public AudioClip  trapA;

	public int useTimes = 6;
	public float reUseInterval = 0.5f;

	public float unspawnTime = 40;
	int useNum;

	bool canUseTrap=true;

	// Use this for initialization
	void Start () {
	}

	void OnEnable()
	{
		StopAllCoroutines();
		useNum=0;
		canUseTrap = true;
		if(open)
		{
			animation.Play(open.name);
		}

	}

	// Update is called once per frame
	void Update () {
		// With the default of 6 uses, the sixth hit unspawns the trap on the next frame.
		if(useNum>=useTimes)
		{
			canUseTrap=false;

			ObjectPoolManager.Unspawn(gameObject);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag=="Enemy"||other.tag=="EnemyBoss")
		{
			if(canUseTrap && useNum<useTimes)
			{
				if(other.gameObject.layer == LayerManager.LayerCreep())
				{
					if(close!=null)
					{
						animation.Play(close.name);
					}

					// Disarms the trap until WaitReTrap rearms it, so enemies entering within
					// reUseInterval are ignored.
					canUseTrap = false;
					StartCoroutine(WaitReTrap());

					UnitCreep tempUnit=other.GetComponent<UnitCreep>();

					// Creeps with 150 hp or less, the amount of damage dealt below, are first
					// moved onto the trap.
					if(tempUnit.HPAttribute.current<=150)
					{
						tempUnit.transform.position=transform.position;
					}
					tempUnit.ApplyDamage(150,0,null);

					
					useNum++;

					AudioManager.PlaySound(trapA,transform.position);
				}



			}
			else
			{

			}
		}
	}

	IEnumerator WaitReTrap()
	{
		yield return new WaitForSeconds(reUseInterval);
		canUseTrap = true;
		if(open!=null)
		{
			animation.Play(open.name);
		}
	}

}
