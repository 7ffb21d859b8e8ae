/*
 * Turns off emission on every child particle system in Awake, then turns it back on and restarts
 * them all one frame later through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] m_AllSystems;
    
    void Awake()
    {
        m_AllSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in m_AllSystems)
        {
            ps.enableEmission= false;
        }
        StartCoroutine("WaitFrame");
    }
    IEnumerator WaitFrame()
    {
        yield return null;
        
        foreach (ParticleSystem ps in m_AllSystems)
        {
            ps.enableEmission = true;
            // Passing true also starts each system's own child systems.
            ps.Play(true);
        }
    }
}
