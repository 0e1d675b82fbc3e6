// Stand-in for the explosion effect plugin's HTExplosion component: nothing is drawn; it keeps the
// option its caller sets.
using UnityEngine;

public class HTExplosion : MonoBehaviour
{
	/// <summary>Whether the explosion also lights its surroundings.</summary>
	public bool addLightEffect = true;
}
