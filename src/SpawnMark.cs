/*
 * Keeps its particle system paused from Awake, and plays it when a collider on either creep layer
 * enters its trigger.
 */
using UnityEngine;

public class SpawnMark : MonoBehaviour
{
    ParticleSystem particle;
    public SpawnMark()
    {

    }




	void Awake ()
    {
        particle = GetComponent<ParticleSystem>();

        particle.Pause();
	}
	
	void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerManager.LayerCreep() || collider.gameObject.layer == LayerManager.LayerCreepF())
        {
            particle.Play();
        }
    }

	void Start ()
    {
	
	}

	void Update ()
    {
        
	}
}
