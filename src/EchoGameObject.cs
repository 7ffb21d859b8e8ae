/*
 * A pooled effect object: EchoPoolInit puts it in its pool, and EchoPoolObjectInit sets it aside,
 * inactive, until it is taken out.
 */
using UnityEngine;

public class EchoGameObject : MonoBehaviour {
	public void EchoPoolInit(EchoPoolList pool)
	{
		pool.Add(this);
	}
	
	public void EchoPoolObjectInit()
	{
		gameObject.SetActive(false);
	}
}
