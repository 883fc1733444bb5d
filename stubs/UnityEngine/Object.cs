// Stand-in for the Unity 5 engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour. A destroyed object compares equal to null and a destroyed component's transform or
// gameObject throws, as in Unity; the lifecycle itself is run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		/// <summary>
		/// The name stays readable after Destroy here, unlike Unity, which throws
		/// MissingReferenceException when a destroyed object's name is read.
		/// </summary>
		public virtual string name
		{
			get => m_Name;
			set => m_Name = value;
		}

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);

		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Engine.Instantiate(original, position, rotation);

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_Destroyed ? throw new MissingReferenceException(GetType().Name) : m_GameObject;
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => m_GameObject.name;
			set => m_GameObject.name = value;
		}

		public string tag
		{
			get => m_GameObject.tag;
			set => m_GameObject.tag = value;
		}

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();

		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			// Only the flag changes: OnEnable and OnDisable are not sent, unlike Unity.
			set => m_Enabled = value;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awakened;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		/// <summary>Stops the coroutines this behaviour started from the method of that name.</summary>
		public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		string m_Tag = "Untagged";

		/// <summary>The object's layer, 0 to 31; raycast masks test its bit.</summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;

		public string tag
		{
			get => m_Tag;
			set => m_Tag = value;
		}

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy =>
			m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			// Deactivating sends no message and activating only wakes behaviours not yet woken,
			// unlike Unity, which sends OnDisable and OnEnable.
			m_ActiveSelf = value;
			if (value && activeInHierarchy) Engine.OnActivated(this);
		}

		public bool CompareTag(string tag) => m_Tag == tag;

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t) return t;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

		public static GameObject Find(string name) => Engine.Find(name);
	}

	/// <summary>Thrown on reading the object of a component that has been destroyed.</summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string type) : base("The object of type '" + type + "' has been destroyed but you are still trying to access it.") { }
	}
}
