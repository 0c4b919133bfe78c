/*
 * Builds a flat quad mesh when the component starts, in the editor too, and gives it to the
 * MeshFilter.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class Geometry : MonoBehaviour {
	void Start () {
		makePlane(1f,1f);
	}
	/// <summary>
	/// Sizes are half-extents, so makePlane(1f,1f) yields a 2 by 2 square at z=0.
	/// </summary>
	void makePlane(float sizeX, float sizeY){
		var vertices = new Vector3[]{
					new Vector3(sizeX, sizeY, 0),
					new Vector3(sizeX, -sizeY, 0),
					new Vector3(-sizeX, -sizeY, 0),
					new Vector3(-sizeX, sizeY, 0)
			};
		// Two triangles share the 1–3 diagonal, both wound clockwise with x right and y up.
		int[] indices = new int[] { 0, 1, 3, 2, 3, 1 };
		// UVs follow vertex order, mapping each corner to the matching texture corner.
		var uvs = new Vector2[]{
			new Vector2(1f,1f),
			new Vector2(1f,0f),
			new Vector2(0,0),
			new Vector2(0,1f)
		};
		var mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = indices;
		mesh.uv = uvs;
		// Runs after triangles are set because normals derive from them.
		mesh.RecalculateNormals();
		
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
