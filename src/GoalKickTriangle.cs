/*
 * Draws a one-triangle mesh from both goalposts to a given point; Hide deactivates it until Make
 * rebuilds it.
 */
using UnityEngine;

public class GoalKickTriangle : MonoBehaviour {
	public MeshFilter meshFilter;
	public Goal goal;
	
	public void Make (Vector3 point) {
		gameObject.SetActive (true);
		
		// Reset to world identity so post positions work directly as vertex coordinates.
		transform.SetParent (null);
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		Mesh mesh = new Mesh();
		Vector3 left = goal.leftPost.position;
		left.y = 0.1f;
		Vector3 right = goal.rightPost.position;
		right.y = 0.1f;
		mesh.vertices = new Vector3[] {
			left,
			right,
			point
		};
		mesh.triangles = new int[] {0, 1, 2};
		mesh.normals = new Vector3[] {Vector3.down, Vector3.down, Vector3.down};
		meshFilter.mesh = mesh;
	}
	
	public void Hide () {
		gameObject.SetActive (false);
	}
}
