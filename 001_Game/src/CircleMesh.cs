/*
 * Builds a flat ring in the XY plane from the public fields and puts it on the sibling MeshFilter.
 * UpdateWheel does all the work and runs on each OnEnable, in the editor as well. Because Update
 * is empty, field changes take effect only when UpdateWheel is called again.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class CircleMesh : MonoBehaviour 
{
	public bool radialMapping = false;

	public float innerRadius = 1;
	public float outerRadius = 1.2f;
	
	public Color innerColor = Color.black;
	public Color outerColor = Color.white;
	
	public float uvScale = 1;
	
	public int stepCount = 36;
	
	////--------------------------------------------------------------------------------------------------
	////--------------------------------------------------------------------------------------------------
	
	private Mesh mesh;
	
	////--------------------------------------------------------------------------------------------------
	////--------------------------------------------------------------------------------------------------
	
	private void OnEnable() 
	{
		UpdateWheel();
	}

	////--------------------------------------------------------------------------------------------------
	////--------------------------------------------------------------------------------------------------

	private void Initialize() 
	{
		UpdateWheel();
	}

	////--------------------------------------------------------------------------------------------------
	////--------------------------------------------------------------------------------------------------
	
	private void Update() 
	{
	}
	
	////--------------------------------------------------------------------------------------------------
	////--------------------------------------------------------------------------------------------------
	
	public void UpdateWheel()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		
		// The mesh is allocated once and refilled by every later rebuild.
		if (mesh == null) 
		{
			mesh = new Mesh();
			mesh.name = "ColorWheel";
		}
		
		// Clearing first drops the old triangles, so a shorter vertex array below never leaves
		// indices past its end.
		mesh.Clear();
		
		// Make sure we have at least 3 steps
		if (stepCount < 3) stepCount = 3;
		
		// One extra vertex pair closes the ring at angle 2π, on top of pair 0 but with its own
		// UVs, so radial u runs from 0 to 1. With 36 steps this gives 37 pairs, 74 vertices and
		// 216 triangle indices.
		int stepsNeededForCircle = stepCount + 1;
		
		float step = Mathf.PI * 2 / stepCount;
		float uvstep = 1.0f / stepCount;
		
		Vector3[] vertices = new Vector3[stepsNeededForCircle * 2];
		Color[] colors = new Color[stepsNeededForCircle * 2];
		Vector2[] uvs = new Vector2[stepsNeededForCircle * 2];
		int[] triangles = new int[stepCount * 6];
		
		////--------------------------------------------------------------------------------------------------
		//// Loop through all the steps we need to create a circle
		for (int i = 0; i < stepsNeededForCircle; i++) 
		{
			// With Sin for x and Cos for y, i = 0 sits at the top (0, 1); even slots hold inner
			// vertices, odd slots outer ones.
			Vector3 point = new Vector3(Mathf.Sin(i * step), Mathf.Cos(i * step), 0);
			
			vertices[i * 2] = point * innerRadius;
			vertices[i * 2 + 1] = point * outerRadius;
			
			colors[i * 2 + 1] = outerColor;
			colors[i * 2] = innerColor;

			// The last point has no triangles
			if (i >= stepCount)	continue;

			// First triangle
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = (i + 1) * 2;
			
			// Second triangle
			triangles[i * 6 + 3] = (i + 1) * 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = (i + 1) * 2 + 1;
		}
		
		////--------------------------------------------------------------------------------------------------
		//// UVs
		
		if (radialMapping)
		{
			for (int i = 0; i < stepsNeededForCircle; i++) 
			{
				// u moves 1/stepCount per pair, and v is 0 at the inner edge and uvScale at the
				// outer edge.
				float v = uvstep * i;
				
				uvs[i * 2] = new Vector2(v, 0);
				uvs[i * 2 + 1] = new Vector2(v, 1 * uvScale);
			}
		}
		else
		{
			for (int i = 0; i < stepsNeededForCircle; i++) 
			{
				// Planar mapping reuses x and y times uvScale, so an outer vertex at the top with
				// radius 1.2 and scale 1 gets (0, 1.2).
				uvs[i * 2] = (Vector2)vertices[i * 2] * uvScale;
				uvs[i * 2 + 1] = (Vector2)vertices[i * 2 + 1] * uvScale;
			}
		}
		
		////--------------------------------------------------------------------------------------------------
		//// Set the new mesh stuffs
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
		// Triangles come after vertices because each index must name a vertex the mesh already
		// has.
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		
		filter.sharedMesh = mesh;
	}
}
