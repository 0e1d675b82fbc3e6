using UnityEngine;

/// <summary>
/// Follows target smoothly keeping offset from it (the camera rig on the koala, the shield on the
/// koala's FollowForShield point). A null target stops the following.
/// </summary>
public class MySmoothFollow : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;
	public float smoothTime = 0.15f;

	Vector3 velocity = Vector3.zero;

	void LateUpdate()
	{
		if (target == null) {
			return;
		}
		transform.position = Vector3.SmoothDamp(transform.position, target.position + offset, ref velocity, smoothTime);
	}
}
