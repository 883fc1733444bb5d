/*
 * Draws a ribbon trail behind the object in world space. Each LateUpdate adds a pair of points
 * across the object and drops the oldest pair beyond TrailLife pairs. It then rebuilds a strip
 * mesh on the unparented child from the stored pairs, oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MnEffectTrailAni : MonoBehaviour
{
	public float TrailWidth = 0.4f;

	public int TrailLife = 6;

	public Vector3 TrailPos = new Vector3(0f, 0f, 0f);

	public Vector3 TrailDir = new Vector3(1f, 0f, 0f);

	public Material TrailMaterial;

	public bool Sided;

	private List<Vector3> mPosS = new List<Vector3>();

	private GameObject mChild;

	private Mesh mMesh;

	private MeshFilter mFilter;

	private MeshRenderer mRen;

	private void Start()
	{
		// Child is left unparented so the trail stays in world space; OnDestroy removes it and the mesh.
		this.mChild = new GameObject("NodeTrail");
		this.mFilter = this.mChild.AddComponent<MeshFilter>();
		this.mRen = this.mChild.AddComponent<MeshRenderer>();
		this.mMesh = new Mesh();
		this.mMesh.name = "ddd";
		this.mFilter.mesh = this.mMesh;
		this.mRen.material = this.TrailMaterial;
	}

	private void LateUpdate()
	{
		this.mMesh.Clear();
		// The two points lie TrailWidth/2 either side of TrailPos along TrailDir in local space.
		// They are converted to world space so they stay behind as the object moves.
		this.mPosS.Add(base.transform.TransformPoint(this.TrailDir * this.TrailWidth * 0.5f + this.TrailPos));
		this.mPosS.Add(base.transform.TransformPoint(-this.TrailDir * this.TrailWidth * 0.5f + this.TrailPos));
		if (this.mPosS.Count > this.TrailLife * 2)
		{
			this.mPosS.RemoveAt(0);
			this.mPosS.RemoveAt(0);
		}
		// With fewer than two pairs the mesh stays cleared, so the first frame draws nothing.
		if (this.mPosS.Count >= 4)
		{
			int count = this.mPosS.Count;
			Vector3[] vertices = new Vector3[count];
			Vector2[] uvs = new Vector2[count];
			int i;
			for (i = 0; i < count / 2; i++)
			{
				vertices[i * 2] = this.mPosS[i * 2];
				vertices[i * 2 + 1] = this.mPosS[i * 2 + 1];
				// With n pairs, V runs from 0 at the oldest pair up to (n-1)/n at the newest.
				uvs[i * 2] = new Vector2(0f, i / (count / 2f));
				uvs[i * 2 + 1] = new Vector2(1f, i / (count / 2f));
			}
			int[] triangles;
			if (this.Sided)
			{
				// With TrailLife 6 there are 12 points, 5 quads and 30 indices. Sided doubles this
				// to 60, and the second half repeats each triangle with reversed winding so the
				// back also shows.
				triangles = new int[(count - 2) * 3 * 2];
				for (i = 0; i < (count - 2) / 2; i++)
				{
					triangles[i * 6] = i * 2;
					triangles[i * 6 + 1] = i * 2 + 1;
					triangles[i * 6 + 2] = i * 2 + 2;
					triangles[i * 6 + 3] = i * 2 + 3;
					triangles[i * 6 + 4] = i * 2 + 2;
					triangles[i * 6 + 5] = i * 2 + 1;
					triangles[i * 6 + triangles.Length / 2] = i * 2 + 2;
					triangles[i * 6 + 1 + triangles.Length / 2] = i * 2 + 1;
					triangles[i * 6 + 2 + triangles.Length / 2] = i * 2;
					triangles[i * 6 + 3 + triangles.Length / 2] = i * 2 + 1;
					triangles[i * 6 + 4 + triangles.Length / 2] = i * 2 + 2;
					triangles[i * 6 + 5 + triangles.Length / 2] = i * 2 + 3;
				}
			}
			else
			{
				triangles = new int[(count - 2) * 3];
				for (i = 0; i < (count - 2) / 2; i++)
				{
					triangles[i * 6] = i * 2;
					triangles[i * 6 + 1] = i * 2 + 1;
					triangles[i * 6 + 2] = i * 2 + 2;
					triangles[i * 6 + 3] = i * 2 + 3;
					triangles[i * 6 + 4] = i * 2 + 2;
					triangles[i * 6 + 5] = i * 2 + 1;
				}
			}
			this.mMesh.vertices = vertices;
			this.mMesh.uv = uvs;
			this.mMesh.triangles = triangles;
		}
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.mChild);
		UnityEngine.Object.Destroy(this.mMesh);
	}
}
