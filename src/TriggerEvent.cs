/*
 * Runs on the camera menu's Animator. A mouse press in the Oceania state sets the koala's Jump
 * bool, which stops the area map scripts from moving pg in the World and region states. After Wait
 * seconds it fires the KoalaJumpIntoMap and BlurEffect triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{

    Animator CameraMenu;
    public Animator Koala;
    AnimatorStateInfo currentBaseState;
    GameObject KoalaObject;
    public float Wait;

    static int OceaniaSelectState = Animator.StringToHash("Base Layer.Oceania");

    void Start()
    {
        CameraMenu = gameObject.GetComponent<Animator>();
        KoalaObject = GameObject.Find("koala_animations_DEF");

    }

    // Update is called once per frame
    void Update()
    {

        currentBaseState = CameraMenu.GetCurrentAnimatorStateInfo(0);

        // GetMouseButtonDown is true only on the frame of the press, so each click starts a single
        // coroutine.
        if (currentBaseState.nameHash == OceaniaSelectState && Input.GetMouseButtonDown(0))
        {
            Koala.SetBool("Jump", true);
            StartCoroutine(Jump());
        }



    }

    IEnumerator Jump()
    {
        yield return new WaitForSeconds(Wait);
        CameraMenu.SetTrigger("KoalaJumpIntoMap");
        CameraMenu.SetTrigger("BlurEffect");

    }
}
