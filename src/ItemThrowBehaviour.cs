using UnityEngine;
using System.Collections;

/// <summary>
/// Item thrown from a window (Block.throwObject): on every enable it is launched on an arc that
/// reaches the player in tempoDiVolo seconds. playerHit marks it as spent: PlayerControl sets it
/// when the item hits the koala, and it is set here when the item hits anything else first.
/// After vitaMax seconds the item goes back to the pool.
/// </summary>
public class ItemThrowBehaviour : MonoBehaviour
{
	public bool playerHit;
	public float tempoDiVolo = 1f;
	public float vitaMax = 5f;

	const float gravita = 9.81f;

	void OnEnable()
	{
		playerHit = false;
		Rigidbody rb = GetComponent<Rigidbody>();
		Vector3 bersaglio = GameLogicStatic.mainPlayerContainer.position + 2f * Vector3.up;
		Vector3 vel = (bersaglio - transform.position) / tempoDiVolo;
		// La gravita' toglie g*t/2 di media: la si compensa in partenza
		vel.y += 0.5f * gravita * tempoDiVolo;
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.velocity = vel;
		StartCoroutine(tornaNelPoolDopoSec(vitaMax));
	}

	void OnCollisionEnter(Collision col)
	{
		if (!col.collider.tag.StartsWith("Player")) {
			playerHit = true;
		}
	}

	IEnumerator tornaNelPoolDopoSec(float sec)
	{
		yield return new WaitForSeconds(sec);
		gameObject.SetActive(false);
	}
}
