/*
 * Gives the object a random starting orientation, masked per axis, then moves it each frame along
 * its local axis at speed units per second.
 */
using UnityEngine;


public class CFX3_Demo_Translate : MonoBehaviour {
    public bool gravity;
    Vector3 r ;

    public float speed = 30.0f;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;
    
    void Start(){
       r = new Vector3(
            Random.Range(0f,360f),
            Random.Range(0f,360f),
            Random.Range(0f,360f));
        // Scale multiplies per component, so with rotation (0,0,1) only the Z angle stays random.
        r.Scale(rotation);
        transform.localEulerAngles = r;
    }
    void Update () {
        transform.Translate (axis * speed * Time.deltaTime, Space.Self);
    }
}
