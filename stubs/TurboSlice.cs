// Stand-in for the TurboSlice asset (on no registry): splits a mesh in two by the plane through a world-space triangle.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TurboSlice : MonoBehaviour {

	public GameObject[] splitByTriangle(GameObject go, Vector3[] triangle, bool destroyOriginal) {
		Transform t = go.transform;
		Vector3 a = t.InverseTransformPoint(triangle[0]);
		Vector3 normal = Vector3.Cross(t.InverseTransformPoint(triangle[1]) - a, t.InverseTransformPoint(triangle[2]) - a);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		float[] d = mesh.vertices.Select(v => Vector3.Dot(v - a, normal)).ToArray();
		if(d.Min() >= 0 || d.Max() <= 0) {
			return new GameObject[] { go };
		}
		GameObject[] pieces = { Piece(go, mesh, d, 1), Piece(go, mesh, d, -1) };
		if(destroyOriginal) {
			Destroy(go);
		}
		return pieces;
	}

	GameObject Piece(GameObject go, Mesh mesh, float[] d, float side) {
		List<Vector3> vertices = new List<Vector3>();
		for(int i = 0; i < mesh.triangles.Length; i += 3) {
			List<Vector3> polygon = new List<Vector3>();
			for(int k = 0; k < 3; k++) {
				int a = mesh.triangles[i + k], b = mesh.triangles[i + (k + 1) % 3];
				float da = d[a] * side, db = d[b] * side;
				if(da >= 0) polygon.Add(mesh.vertices[a]);
				if(da * db < 0) polygon.Add(mesh.vertices[a] + (mesh.vertices[b] - mesh.vertices[a]) * (da / (da - db)));
			}
			for(int k = 2; k < polygon.Count; k++) {
				vertices.AddRange(new[] { polygon[0], polygon[k - 1], polygon[k] });
			}
		}
		GameObject piece = new GameObject(go.name) { tag = go.tag, layer = go.layer };
		piece.transform.position = go.transform.position;
		piece.transform.rotation = go.transform.rotation;
		piece.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices.ToArray(), triangles = Enumerable.Range(0, vertices.Count).ToArray() };
		piece.AddComponent<MeshRenderer>().sharedMaterials = go.renderer.sharedMaterials.ToArray();
		return piece;
	}
}
