using UnityEngine;

public class CrepaSpawnHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Each spawned crack removes itself 20 seconds after it starts.
		Destroy (this.gameObject, 20.0f);
	}
}
