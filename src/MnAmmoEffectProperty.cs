/*
 * Builds one mesh of textured quads from corner sets passed in by other code, keeping at most
 * MarkCountMax faces. AddPoint appends a face, trims the oldest and rebuilds the whole mesh at
 * once. DeletePoint only drops a face from the list, so the mesh changes at the next AddPoint.
 * Start must run before either call, because it creates the list, mesh and renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MnAmmoEffectProperty : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the latest instance, so other code can reach it without a reference.
	/// </summary>
	public static MnAmmoEffectProperty AmmoEffectNode;

	public int MarkCountMax = 16;

	public Material TrailMaterial;

	private Mesh mMesh;

	private MeshFilter mFilter;

	private MeshRenderer mRen;

	private List<Vector3[]> PointList;

	private Vector2[] PointDefaultUv;

	private void Awake()
	{
		MnAmmoEffectProperty.AmmoEffectNode = this;
	}

	private void Start()
	{
		this.mFilter = base.gameObject.AddComponent<MeshFilter>();
		this.mRen = base.gameObject.AddComponent<MeshRenderer>();
		this.mMesh = new Mesh();
		this.mFilter.mesh = this.mMesh;
		this.mRen.material = this.TrailMaterial;
		this.PointList = new List<Vector3[]>();
		this.PointDefaultUv = new Vector2[]
		{
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(1f, 1f),
			new Vector2(0f, 1f)
		};
	}

	/// <summary>
	/// Each array needs at least four corners, which CreateMesh reads in order and maps to UV
	/// corners (0,0), (1,0), (1,1) and (0,1).
	/// </summary>
	public void AddPoint(Vector3[] FacePoints)
	{
		this.PointList.Add(FacePoints);
		if (this.PointList.Count > this.MarkCountMax)
		{
			// If the list held at most MarkCountMax before this add, the excess is one, so this
			// loop only removes index 0, the oldest face.
			for (int i = 0; i < this.PointList.Count - this.MarkCountMax; i++)
			{
				this.PointList.RemoveAt(i);
			}
		}
		// The coroutine body runs up to its first yield inside this call, so the mesh is rebuilt
		// before AddPoint returns.
		base.StartCoroutine(this.CreateMesh());
	}

	public void DeletePoint(Vector3[] FacePoints)
	{
		if (this.PointList.Contains(FacePoints))
		{
			this.PointList.Remove(FacePoints);
		}
	}

	private void OnDestroy()
	{
		base.StopCoroutine("CreateMesh");
	}

	private IEnumerator CreateMesh()
	{
		if (this.mRen != null && this.mMesh != null)
		{
			this.mRen.enabled = false;
			this.mMesh.Clear();
			int FaceCount = this.PointList.Count;
			if (FaceCount > 0)
			{
				int VertexCount = FaceCount * 4;
				Vector3[] Vertices = new Vector3[VertexCount];
				Vector2[] Uvs = new Vector2[VertexCount];
				int TriangleCount = FaceCount * 6;
				int[] Triangles = new int[TriangleCount];
				for (int j = 0; j < FaceCount; j++)
				{
					Vector3[] FacePoints = new Vector3[4];
					if (j < this.PointList.Count && this.PointList[j] != null)
					{
						FacePoints = this.PointList[j];
					}
					for (int k = 0; k < 4; k++)
					{
						if (j < this.PointList.Count)
						{
							Vertices[j * 4 + k] = FacePoints[k];
							Uvs[j * 4 + k] = this.PointDefaultUv[k];
						}
						else
						{
							Vertices[j * 4 + k] = FacePoints[k];
							Uvs[j * 4 + k] = this.PointDefaultUv[k];
						}
					}
					// Splits quad j into triangles (0,1,2) and (0,2,3) of its corners; for j = 2
					// that is vertices 8,9,10 and 8,10,11.
					Triangles[j * 6] = j * 4;
					Triangles[j * 6 + 1] = j * 4 + 1;
					Triangles[j * 6 + 2] = j * 4 + 2;
					Triangles[j * 6 + 3] = j * 4;
					Triangles[j * 6 + 4] = j * 4 + 2;
					Triangles[j * 6 + 5] = j * 4 + 3;
				}
				if (this.PointList.Count > 0)
				{
					this.mMesh.vertices = Vertices;
					this.mMesh.uv = Uvs;
					this.mMesh.triangles = Triangles;
				}
				if (this.mRen != null)
				{
					this.mRen.enabled = true;
				}
			}
		}
		yield return 0;
		yield break;
	}

	private void Update()
	{
	}
}
