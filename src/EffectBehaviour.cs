/*
 * Each time the object is enabled, spawns fog at height 8, 4 units back in z, and crepa at height
 * 5.87, 2 units back, both at this object's x.
 */
using UnityEngine;

public class EffectBehaviour : MonoBehaviour {

	public GameObject crepa;

	public GameObject fog;

	void OnEnable(){
		Instantiate (fog, new Vector3 (this.gameObject.transform.position.x, 8.0f, this.gameObject.transform.position.z - 4.0f), Quaternion.Euler (90f, 0f, 0f));
		Instantiate(crepa, new Vector3(this.gameObject.transform.position.x,5.87f,this.gameObject.transform.position.z -2.0f), new Quaternion(90f,0f,0f,90f));


	}

}
