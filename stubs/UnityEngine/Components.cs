// Stand-in for the Unity 5 engine's built-in components the game calls. The renderer, the sound
// device and the animation system are not rebuilt: these components only hold the values they are
// given. The NavMeshAgent moves its object straight toward its destination (Engine moves it).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = Color.black;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main => Engine.FindMainCamera();
	}

	public class Light : Behaviour
	{
		public float range = 10f;
	}

	public class Animator : Behaviour
	{
		internal Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		internal Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		public void SetInteger(string name, int value) => m_Ints[name] = value;
		public int GetInteger(string name) => m_Ints.TryGetValue(name, out int v) ? v : 0;
		public void SetBool(string name, bool value) => m_Bools[name] = value;
	}

	public class Animation : Behaviour
	{
		/// <summary>The clip last asked for; Play() plays the default clip, named "default".</summary>
		internal string m_LastClip;
		internal int m_PlayCount;

		public bool Play() => Play("default");

		public bool Play(string animation)
		{
			m_LastClip = animation;
			m_PlayCount++;
			return true;
		}
	}

	public class ParticleSystem : Component
	{
		internal bool m_Playing;

		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
	}

	public class AudioClip : Object
	{
		float m_Length;

		/// <summary>Host-facing: a silent placeholder clip with a name and a length.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length => m_Length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		internal bool m_Playing;

		public void Play() => m_Playing = true;
		public void Stop() => m_Playing = false;
	}

	public class Material : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal Vector3[] m_Positions = new Vector3[0];

		public void SetVertexCount(int count) => System.Array.Resize(ref m_Positions, count);
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public float drag;
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		internal bool m_HasPath;
		internal Vector3 m_Destination;
		internal Vector3 m_Velocity;

		public Vector3 destination
		{
			get => m_Destination;
			set
			{
				m_Destination = value;
				m_HasPath = true;
			}
		}

		public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

		/// <summary>The straight path is ready as soon as a destination is set, so it is never pending.</summary>
		public bool pathPending => false;

		public Vector3 velocity => m_Velocity;

		public void ResetPath()
		{
			m_HasPath = false;
			m_Velocity = Vector3.zero;
		}

		internal void Move(float dt)
		{
			if (!m_HasPath) return;
			Vector3 to = m_Destination - transform.position;
			float step = speed * dt;
			if (to.magnitude <= step || to.magnitude < 1e-4f)
			{
				transform.position = m_Destination;
				ResetPath();
				return;
			}
			Vector3 dir = to.normalized;
			transform.position += dir * step;
			m_Velocity = dt > 0 ? dir * speed : Vector3.zero;
			var flat = new Vector3(dir.x, 0, dir.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
