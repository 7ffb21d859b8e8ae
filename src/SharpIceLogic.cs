/*
 * Every 6 to 8 seconds, forever, moves the ice to a random x/z spot within the bounds at its
 * current height and resets its colour and flattened scale. It then plays the crack effects and
 * deals 20 damage to each Unit found within radius 3 on the masked layers.
 */
using UnityEngine;
using System.Collections;


public class SharpIceLogic : MonoBehaviour
{

    public ParticleSystem crackPS;
    public LayerMask mask;

   
    public float xMin;
    public float xMax;  
    public float zMin;
    public float zMax;  
        

    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(6f, 8f));

            transform.position = new Vector3(Random.Range(xMin , xMax), transform.position.y, Random.Range(zMin, zMax));

            this.renderer.material.color = Color.white;

            transform.localScale = new Vector3(1, 0, 1);

            crackPS.Play();

            iTweenEvent.GetEvent(gameObject, "crack").Play();
            iTweenEvent.GetEvent(gameObject, "fadeout").Play();		

			Collider[] cols = Physics.OverlapSphere(transform.position, 3, mask);
			
			foreach(Collider c in cols)
			{
				Unit u = c.GetComponent< Unit>();
				
				if(u != null){
					u.ApplyDamage(20f);
				}
			}
        }
    }

    void Update()
    {
    }
}
