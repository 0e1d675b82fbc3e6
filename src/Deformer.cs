/*
 * Pushes the vertices within a radius of a point outward along their averaged normal and writes
 * them back into the mesh. Awake caches the MeshFilter's mesh instance and the MeshCollider.
 * ApplyMeshOnCollider copies the deformed mesh onto the collider.
 */
using UnityEngine;

public class Deformer : MonoBehaviour {

	 MeshCollider meshCollider;
	 Mesh mesh;

	void Awake(){
		meshCollider = gameObject.GetComponent<MeshCollider> ();
		mesh = gameObject.GetComponent<MeshFilter> ().mesh;
	}

	void ApplyMeshOnCollider() {
		meshCollider.sharedMesh = mesh;

	}

	public void DeformMesh(Vector3 position, float power, float inRadius){
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		// Squared radius and squared distances are compared so that vertices outside the radius
		// are skipped without a square root.
		float sqrRadius = inRadius * inRadius;
		Vector3 normalDir=Vector3.zero;
		for (int idx = 0; idx< vertices.Length;idx++) {
			float sqrMagnitude = (vertices [idx] -position ).sqrMagnitude;
			if (sqrMagnitude > sqrRadius)
				continue;

			float distance = Mathf.Sqrt(sqrMagnitude);
			normalDir += normals[idx];
		}
		// If no vertex lies within the radius, normalDir stays zero and normalizing it keeps it
		// zero, so nothing moves.
		normalDir = normalDir.normalized;
		for (int idx = 0; idx< vertices.Length;idx++) {
			 
			float sqrMagnitude = (vertices [idx] -position ).sqrMagnitude;
			if (sqrMagnitude > sqrRadius )
				continue;

			float distance = Mathf.Sqrt(sqrMagnitude);


			// The offset grows with distance: a vertex at the centre stays put, while one 2 units
			// away with power 0.5 moves 1 unit. The position is compared with local-space
			// vertices.
			vertices[idx]  += (normalDir *power *distance);
			print (1);
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();

	}



}
