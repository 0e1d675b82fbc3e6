/*
 * Slides the object left and right by Velocity units per second. After it has travelled more than
 * amountBeforeChangeDirection along x, it reverses and mirrors its x scale.
 */
using UnityEngine;

public class LoopForce : MonoBehaviour {
	public int Velocity;
	private Vector3 Position;
	private Rigidbody Target;
	public bool GoRight;
	public float amountBeforeChangeDirection=10;
	private float currentAmountX;
	private float YCurve;

		// Use this for initialization
		void Start () {
 Position = transform.position;
 Target = this.gameObject.GetComponent<Rigidbody>();
		}
	
		// Update is called once per frame
		void Update () {
	    if (GoRight){
	Vector3 movement = new Vector3(Velocity,YCurve,0f) * Time.deltaTime;
	// Moves the Rigidbody's transform directly rather than through forces; only rightward steps
	// include YCurve.
	Target.transform.position += movement;
	currentAmountX += Mathf.Abs (movement.x);

	} 
	else{
				Vector3 movement = new Vector3(-Velocity,0f,0f) * Time.deltaTime;
	Target.transform.position += movement;	
	currentAmountX += Mathf.Abs (movement.x);
	}
		// With Velocity 5 at 60 fps, each step adds about 0.083, so the default of 10 flips after
		// roughly two seconds; the counter restarts at 0, discarding any overshoot.
		if (currentAmountX > amountBeforeChangeDirection){
			GoRight = !GoRight;
			transform.localScale=new Vector3(transform.localScale.x * (-1f), transform.localScale.y, transform.localScale.z);
			currentAmountX = 0;
		}
		}
}
