using UnityEngine;


/// <summary>
/// Plays the hero's sound while its animator is in Idle4 and stops it in IdleKoala, only on the
/// world-map menu.
/// </summary>
public class audioControlBehaviour : MonoBehaviour
{
    public Animator Koala;
    AnimatorStateInfo currentBaseState;
    public AudioSource sound;

    static int angrySelectState = Animator.StringToHash("New Layer.Idle4");
    static int idleSelectState = Animator.StringToHash("New Layer.IdleKoala");


    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        if (GameLogicStatic.menuLogic == GameLogicStatic.menuLogicType.worldMap)
        {
            currentBaseState = Koala.GetCurrentAnimatorStateInfo(0);

            // Play restarts the clip from the start and this runs every frame the state holds, so
            // it is called only when the clip is not already playing.
            if (currentBaseState.nameHash == angrySelectState && !gameObject.GetComponent<AudioSource>().isPlaying)
            {
                gameObject.GetComponent<AudioSource>().Play();
            }

            if (currentBaseState.nameHash == idleSelectState)
            {
                gameObject.GetComponent<AudioSource>().Stop();
            }
        }
    }
}
