/*
 * Replays a pooled particle effect on each enable. After unspawnTime it stops emitting, waits
 * until the live particles die out, and then returns the object to ObjectPoolManager.
 */
using UnityEngine;
using System.Collections;

public class TimeToUnSpawnParticle : MonoBehaviour {

    public float unspawnTime = 1f;
    private ParticleSystem targetSparks;

    IEnumerator UnSpawn()
    {
        yield return new WaitForSeconds(unspawnTime);
        targetSparks.Stop();
        // Polls once per frame, so particles already emitted finish instead of vanishing.
        while (targetSparks.particleCount > 0)
        {
            yield return null;
        }
        //Unspawn the object.
        ObjectPoolManager.Unspawn(gameObject);
    }

    void Awake()
    {
        targetSparks = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Cancels the pending unspawn and clears the particles, so a reused object starts empty.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        if (targetSparks)
        {
            targetSparks.Clear();
        }
    }
    //Restart particle system.
    void OnEnable()
    {
        if (targetSparks)
        {
            targetSparks.Play();
        }
        StopAllCoroutines();
        StartCoroutine(UnSpawn());
    }
}
