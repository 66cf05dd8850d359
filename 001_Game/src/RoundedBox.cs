/*
 * Deforms a copy of an authored template mesh into a rounded box with a tail. Template vertex
 * colours encode each vertex's role. A green above zero marks a tail vertex, with blue as its
 * colour blend. Otherwise red picks the outer, mid or inner ring, and the sign of x and y picks
 * the corner. UpdateBoxDefinition sorts vertices into the four Quadrent objects and the Tail and
 * caches their template directions. UpdateMesh then repositions and recolours a fresh copy of the
 * template vertices for the current size, radii and colours, and assigns the result to the
 * MeshFilter. ExecuteInEditMode lets this run in the editor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class RoundedBox : MonoBehaviour
{
	public Color innerColor = Color.white;
	public Color outerColor = Color.clear;
	public float midRadius = 0.9f;
	public float outerRadius = 1.0f;

	public Mesh sharedMesh;
	public bool updateDefinition;

	public Vector2 size;

	public Rect uv;

	public Vector2 tailPosition;
	public Vector3 tailScale;

	public Tail tail;

	/// <summary>
	/// tailPosition is measured in half-sizes from the centre: size (200,100) with tailPosition
	/// (1,-1) gives (100,-50).
	/// </summary>
	public Vector3 TailPosition
	{
		get
		{
			return new Vector3(size.x * 0.5f * tailPosition.x, size.y * 0.5f * tailPosition.y);
		}
	}

	[HideInInspector]
	public Quadrent topLeft;

	[HideInInspector]
	public Quadrent topRight;

	[HideInInspector]
	public Quadrent bottomLeft;

	[HideInInspector]
	public Quadrent bottomRight;

	private Mesh mesh;

	private int lastHash;

	/// <summary>
	/// Combines the fields that shape the mesh; UpdateMesh stores the result in lastHash.
	/// </summary>
	private int Hash()
	{
		return innerColor.GetHashCode() ^
		       outerColor.GetHashCode() << 2 ^
		       midRadius.GetHashCode() ^
		       outerRadius.GetHashCode() << 2 ^
		       size.GetHashCode() ^
		       uv.GetHashCode() ^
		       tailPosition.GetHashCode() ^
		       tailScale.GetHashCode() << 4 ^
		       sharedMesh.GetHashCode();
	}

	/// <summary>
	/// Reset runs when the component is added or reset in the editor, and adopts the MeshFilter's
	/// current mesh as the template.
	/// </summary>
	private void Reset()
	{
		var meshFilter = GetComponent<MeshFilter>();

		sharedMesh = meshFilter.sharedMesh;
	}

	private void Update()
	{
		// The serialized flag works as a one-shot button: it clears itself and reclassifies the
		// template once.
		if(updateDefinition)
		{
			updateDefinition = false;

			UpdateBoxDefinition();
		}

		if(lastHash != GetHashCode()) 
		{
			UpdateMesh();
		}
	}

	/// <summary>
	/// Requires UpdateBoxDefinition to have built the quadrants and tail first. Each call starts
	/// from the template's vertex and colour arrays, so the edits do not build up on one another.
	/// </summary>
	public void UpdateMesh()
	{
		lastHash = Hash();
		
		if(mesh == null)
		{
			// The template is copied once and reused; only the copy is edited and assigned, so the
			// template itself stays unchanged.
			mesh = (Mesh)Instantiate(sharedMesh);
			mesh.MarkDynamic();
		}

		Vector3[] points = sharedMesh.vertices;
		Color[] colors = sharedMesh.colors;

		topLeft.BuildMesh(points, colors, this);
		topRight.BuildMesh(points, colors, this);
		bottomLeft.BuildMesh(points, colors, this);
		bottomRight.BuildMesh(points, colors, this);

		tail.BuildMesh(points, colors, this);
		
		Vector2[] uvs = new Vector2[points.Length];
		
		// The floor of 0.001 keeps the divisions below from dividing by zero.
		uv.width = Mathf.Max(0.001f, uv.width);
		uv.height = Mathf.Max(0.001f, uv.height);

		// UVs are a planar projection of vertex x and y: point (50,20) with uv (0.5,0.5,100,40)
		// gives (1.0,1.0).
		for(int i = 0; i < uvs.Length; i++)
		{
			uvs[i] = points[i];

			uvs[i].x /= uv.width;
			uvs[i].y /= uv.height;
			
			uvs[i].x += uv.x;
			uvs[i].y += uv.y;
		}

		mesh.vertices = points;
		mesh.colors = colors;
		mesh.uv = uvs;

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		meshFilter.sharedMesh = mesh;
	}
	
	public void UpdateBoxDefinition()
    {
		// Outside play mode the copy is destroyed, so the next UpdateMesh copies the template
		// again, which may have changed.
		if(Application.isEditor && !Application.isPlaying)
		{
			DestroyImmediate(mesh);
			mesh = null;
		}

        if(sharedMesh == null)
        {
            return;
        }
		
		if(tail == null)	{ tail = new Tail(); }
		else				{ tail.Initialize(); }

		if(topLeft == null)		{ topLeft = new Quadrent(true, false); }
		else					{ topLeft.Initialize(true, false); }

		if(topRight == null)		{ topRight = new Quadrent(true, true); }
		else						{ topRight.Initialize(true, true); }

		if(bottomLeft == null)		{ bottomLeft = new Quadrent(false, false); }
		else						{ bottomLeft.Initialize(false, false); }

		if(bottomRight == null)		{ bottomRight = new Quadrent(false, true); }
		else						{ bottomRight.Initialize(false, true); }

		Vector3[] points = sharedMesh.vertices;
		Color[] colors = sharedMesh.colors;

		// Lists are refilled by vertex index, and BuildMap afterwards caches positions in the same
		// order, so each index list and its vector list stay parallel.
		for(int i = 0; i < points.Length; i++)
		{
			if(colors[i].g > 0.0f) //Belongs to the tail
			{
				tail.points.Add(i);
				tail.alpha.Add(colors[i].b);

				continue;
			}

			// Vertices with x or y exactly zero that are not tail vertices join no corner and keep
			// their template position and colour.
			if(points[i].y > 0.0f && points[i].x > 0.0f)
			{
				// Red below 0.25 is outer, below 0.75 is mid and otherwise inner; a red of 0.5,
				// for example, lands in mid.
				if(colors[i].r < 0.25f)
				{
					topRight.outerPoints.Add(i);
				}
				else if(colors[i].r < 0.75f)
				{
					topRight.midPoints.Add(i);
				}
				else
				{
					topRight.innerPoints.Add(i);
				}
			}
			if(points[i].y > 0.0f && points[i].x < 0.0f)
			{
				if(colors[i].r < 0.25f)
				{
					topLeft.outerPoints.Add(i);
				}
				else if(colors[i].r < 0.75f)
				{
					topLeft.midPoints.Add(i);
				}
				else
				{
					topLeft.innerPoints.Add(i);
				}
			}
			if(points[i].y < 0.0f && points[i].x > 0.0f)
			{
				if(colors[i].r < 0.25f)
				{
					bottomRight.outerPoints.Add(i);
				}
				else if(colors[i].r < 0.75f)
				{
					bottomRight.midPoints.Add(i);
				}
				else
				{
					bottomRight.innerPoints.Add(i);
				}
			}
			if(points[i].y < 0.0f && points[i].x < 0.0f)
			{
				if(colors[i].r < 0.25f)
				{
					bottomLeft.outerPoints.Add(i);
				}
				else if(colors[i].r < 0.75f)
				{
					bottomLeft.midPoints.Add(i);
				}
				else
				{
					bottomLeft.innerPoints.Add(i);
				}
			}
		}

		tail.BuildMap(sharedMesh);
		topLeft.BuildMap(sharedMesh);
		topRight.BuildMap(sharedMesh);
		bottomLeft.BuildMap(sharedMesh);
		bottomRight.BuildMap(sharedMesh);
	}

	/// <summary>
	/// One corner of the box. It stores the vertex indices of each ring and their unit directions
	/// from the template origin, and the top and right flags mirror its placement.
	/// </summary>
	[Serializable]
	public class Quadrent
	{
		public bool top;
		public bool right;

		public List<int> outerPoints;
		public List<int> midPoints;
		public List<int> innerPoints;

		public List<Vector3> outerVectors;
		public List<Vector3> midVectors;
		public List<Vector3> innerVectors;

		public Quadrent(bool top, bool right)
		{
			this.Initialize(top, right);
		} 

		/// <summary>
		/// The lists are cleared and reused rather than replaced.
		/// </summary>
		public void Initialize(bool top, bool right)
		{
			if(outerPoints == null) { outerPoints = new List<int>(); }
			if(midPoints == null) { midPoints = new List<int>(); }
			if(innerPoints == null) { innerPoints = new List<int>(); }

			this.top = top;
			this.right = right;

			outerPoints.Clear();
			midPoints.Clear();
			innerPoints.Clear();
		}

		public void BuildMap(Mesh sharedMesh)
		{
			Vector3[] points = sharedMesh.vertices;

			if(outerVectors == null) { outerVectors = new List<Vector3>(); }
			if(midVectors == null) { midVectors = new List<Vector3>(); }
			if(innerVectors == null) { innerVectors = new List<Vector3>(); }

			outerVectors.Clear();
			midVectors.Clear();
			innerVectors.Clear();

			foreach(int point in outerPoints)
			{
				outerVectors.Add(points[point].normalized);
			}

			foreach(int point in innerPoints)
			{
				innerVectors.Add(points[point].normalized);
			}

			foreach(int point in midPoints)
			{
				midVectors.Add(points[point].normalized);
			}
		}

		public void BuildMesh(Vector3[] points, Color[] colors, RoundedBox box)
		{
			// Corner centre is half the size minus outerRadius on each axis: size (200,100) with
			// radius 1 gives (99,49), mirrored to (-99,-49) for bottom-left.
			Vector3 basePosition = new Vector3(box.size.x * 0.5f - box.outerRadius, box.size.y * 0.5f - box.outerRadius);

			if(!right)
			{
				basePosition.x *= -1.0f;
			}

			if(!top)
			{
				basePosition.y *= -1.0f;
			}

			//Set the points
			for(int i = 0; i < innerPoints.Count; i++)
			{
				// Multiplying by zero puts every inner vertex on the corner centre.
				points[innerPoints[i]] = innerVectors[i] * 0.0f + basePosition;
				colors[innerPoints[i]] = box.innerColor;
			}

			for(int i = 0; i < outerPoints.Count; i++)
			{
				points[outerPoints[i]] = outerVectors[i] * box.outerRadius + basePosition;
				colors[outerPoints[i]] = box.outerColor;
			}

			for(int i = 0; i < midPoints.Count; i++)
			{
				// Mid ring sits at midRadius from the centre, 0.9 with the defaults.
				points[midPoints[i]] = midVectors[i] * box.midRadius + basePosition;
				// Mid vertices take the inner colour, so the fade toward outerColor happens
				// between the mid and outer rings.
				colors[midPoints[i]] = box.innerColor;
			}
		}
	}

	/// <summary>
	/// The tail vertices, their raw template positions and their blend weights between the outer
	/// and inner colours.
	/// </summary>
	[Serializable]
	public class Tail
	{
		public List<int> points;

		public List<Vector3> vectors;

		public List<float> alpha;

		public Tail()
		{
			Initialize();
		} 

		public void Initialize()
		{
			if(points == null) { points = new List<int>(); }
			
			points.Clear();

			if(alpha == null) { alpha = new List<float>(); }

			alpha.Clear();
		}

		public void BuildMap(Mesh sharedMesh)
		{
			Vector3[] points = sharedMesh.vertices;

			if(vectors == null) { vectors = new List<Vector3>(); }

			vectors.Clear();

			foreach(int point in this.points)
			{
				// Positions are kept unnormalized, because the tail is scaled per axis rather than
				// placed on a radius.
				vectors.Add(points[point]);
			}
		}

		public void BuildMesh(Vector3[] points, Color[] colors, RoundedBox box)
		{
			for(int i = 0; i < this.points.Count; i++)
			{
				// Each position is scaled per axis by tailScale and moved to TailPosition. A blend
				// of 0 gives outerColor and 1 gives innerColor.
				points[this.points[i]] = Vector3.Scale(vectors[i], box.tailScale) + box.TailPosition;
				colors[this.points[i]] = Color.Lerp(box.outerColor, box.innerColor, alpha[i]);
			}
		}
	}
}
