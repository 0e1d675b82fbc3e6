/*
 * Brings a building down after ten punch contacts. Each trigger entry tagged Punch or Punch2 adds
 * one to Counter. The tenth entry spawns two effects and plays the Animation component's default
 * clip. OnFallingPalace then spawns the PostFalling object and destroys the building five seconds
 * later.
 */
using UnityEngine;

public class PalaceFallingBehaviour : MonoBehaviour
{

    int Counter;
    private string hitObject;

    public AnimationClip Falling;
    public GameObject FX;
    Vector3 Position;
    private GameObject Player;
    private bool isFalling;
    public GameObject PostFalling;

    // Use this for initialization
    void Start()
    {

        Counter = 0;
        // The effect and PostFalling positions are taken from this startup position, even if the
        // building moves later.
        Position = gameObject.transform.position;
        Player = GameObject.FindGameObjectWithTag("Player");
        isFalling = false;


    }

    void OnTriggerEnter(Collider hit)
    {
        hitObject = hit.gameObject.tag;
        if ((hitObject == "Punch") || (hitObject == "Punch2"))
        {
            Counter = Counter + 1;
        }
        // The fall plays once, at the tenth punch; later contacts find isFalling set.
        if (Counter >= 10 && !isFalling)
        {
            isFalling = true;
            Instantiate(FX, new Vector3(Position.x, Position.y + 6f, Position.z - 12F), Quaternion.Euler(90, 0, 0));
            Instantiate(FX, new Vector3(Position.x, Position.y + 6f, Position.z - 12f), Quaternion.Euler(90, 0, 0));
            gameObject.GetComponent<Animation>().Play(GetComponent<Animation>().clip.name);

        }
    }

    void OnFallingPalace()
    {
        // The y of 6 is absolute, while x and z follow the saved position shifted 1 unit toward
        // -z.
        Instantiate(PostFalling, new Vector3(Position.x, 6f, Position.z - 1f), Quaternion.Euler(90, 0, 0));
        isFalling = true;
        Destroy(gameObject, 5f);
    }

    void Sgancia()
    {
    }
}
