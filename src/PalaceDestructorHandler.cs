/*
 * Replaces a building with wreck models in two stages when it is punched. On the first Punch
 * collision the building's renderer is hidden and a Wreck_1 copy is placed under the same parent.
 * On the next Punch, a Wreck_2 copy appears and the Wreck_1 renderer is hidden.
 */
using UnityEngine;

public class PalaceDestructorHandler : MonoBehaviour {

    public bool WreckEnable;
    public GameObject Player;
    private string hitObject;
    public GameObject Wreck_1;
    public GameObject Wreck_2;
    public GameObject Fx;
    MeshRenderer State;
    MeshRenderer State1;
    Vector3 ExpPos;
    GameObject clone2;
    GameObject clone1;
    Transform CloneParent;

    // Use this for initialization
    void Start () {
        State = gameObject.GetComponent<MeshRenderer>();
        WreckEnable = false;
        // The effects are placed from this startup position, 3 units up and 5.6 units toward -z.
        // Only the exact tag Punch counts here.
        ExpPos = gameObject.transform.position;
        CloneParent = gameObject.transform.parent;

	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnCollisionEnter(Collision hit)
    {
        

        hitObject = hit.gameObject.tag;
        // This check runs before stage one, so the first punch spawns one effect. Punch two spawns
        // two effects, one from here and one from stage two. Every later punch spawns one.
        if (clone1 != null)
        {

            if (hitObject == "Punch")
            {
                Instantiate(Fx, new Vector3(ExpPos.x, ExpPos.y + 3f, ExpPos.z - 5.6f), Quaternion.Euler(90, 0, 0));
            }

        }
        
        if (hitObject == "Punch" && WreckEnable && clone2 == null)
        {
            Instantiate(Fx, new Vector3(ExpPos.x, ExpPos.y + 3f, ExpPos.z - 5.6f), Quaternion.Euler(90, 0, 0));
            clone2 = (GameObject)Instantiate(Wreck_2, gameObject.transform.position, Quaternion.identity);
            clone2.transform.parent = CloneParent;
            // State1 is assigned in stage one, in the same step that sets WreckEnable.
            State1.enabled = false;

        }

        if (hitObject == "Punch" && !WreckEnable && clone1 == null)
        {
            Instantiate(Fx, new Vector3(ExpPos.x, ExpPos.y + 3f, ExpPos.z - 5.6f), Quaternion.Euler(90, 0, 0));
            clone1 = (GameObject)Instantiate(Wreck_1, gameObject.transform.position, Quaternion.identity);
            clone1.transform.parent = CloneParent;
            State.enabled = false;
            WreckEnable = true;
            State1 = clone1.GetComponent<MeshRenderer>();
        }



    }
}
