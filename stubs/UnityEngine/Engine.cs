// Stand-in for the Unity 5 engine's player loop. Not a Unity type: the host drives it. It builds
// scenes through the builders the host hands it, wakes and starts behaviours, runs frames at a fixed
// step (triggers, Start, Update, coroutines, agents, LateUpdate, end of frame, destruction, level
// loading), and clones prefabs the way Unity's serialiser does (see Serializer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_Timed = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();
		static AsyncOperation s_Loading;
		static bool s_Building;
		static bool s_InEndOfFrame;

		/// <summary>The scene's objects, in the order they were made.</summary>
		public static IReadOnlyList<GameObject> Objects => s_Objects;

		/// <summary>Frames run since the engine was reset.</summary>
		public static int FrameCount { get; private set; }

		public static string LoadedLevelName { get; private set; } = string.Empty;

		/// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Exceptions thrown by the game's scripts, logged as Unity logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Called after a scene is built and woken, with its name.</summary>
		public static event Action<string> SceneLoaded;

		/// <summary>
		/// Only these seven messages are ever sent, so OnEnable, OnDisable, FixedUpdate and any
		/// other message a script declares is never called here, unlike Unity.
		/// </summary>
		enum Msg { Awake, Start, Update, LateUpdate, OnDestroy, OnTriggerEnter, OnTriggerExit }

		/// <summary>Forgets every object, prefab, scene builder and input; the next session starts clean.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects) go.m_Destroyed = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_Timed.Clear();
			s_DestroyQueue.Clear();
			s_Touching.Clear();
			s_Scenes.Clear();
			s_Loading = null;
			SceneLoaded = null;
			Errors.Clear();
			FrameCount = 0;
			LoadedLevelName = string.Empty;
			QuitRequested = false;
			Time.timeScale = 1f;
			Input.Reset();
			s_Order.Clear();
			s_OrderValues.Clear();
			s_OrderValues.Add(0);
			Resources.Reset();
		}

		/// <summary>Sets the fixed frame step in seconds of unscaled time.</summary>
		public static void SetFrameStep(float seconds) => Time.s_Unscaled = seconds;

		/// <summary>Hands the engine a builder for a scene that LoadLevelAsync can switch to.</summary>
		public static void AddScene(string name, Action builder) => s_Scenes[name] = builder;

		/// <summary>
		/// Marks a hierarchy as an asset (a prefab template): never woken, updated or found, and kept
		/// across scene loads.
		/// </summary>
		public static void MakeAsset(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root))
			{
				go.m_IsAsset = true;
				s_AssetsMade.Add(go);
				s_Objects.Remove(go);
				foreach (Component c in go.m_Components) s_Components.Remove(c);
			}
		}

		/// <summary>Runs the host's code that builds prefab templates, waking nothing.</summary>
		public static void BuildPrefabs(Action build)
		{
			s_Building = true;
			try
			{
				build();
			}
			finally
			{
				s_Building = false;
			}
			foreach (GameObject go in s_AssetsMade) Loaded(go.m_Components);
			s_AssetsMade.Clear();
		}

		static readonly List<GameObject> s_AssetsMade = new List<GameObject>();

		/// <summary>What a loaded scene or prefab file gives: every serialised field filled in.</summary>
		static void Loaded(IEnumerable<Component> components)
		{
			foreach (Component c in components) Serializer.InitDefaults(c);
		}

		/// <summary>Destroys every scene object, builds the named scene and wakes it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Transform.m_Parent == null) DestroyNow(go);
			}
			s_Coroutines.Clear();
			s_Timed.Clear();
			s_DestroyQueue.Clear();
			s_Touching.Clear();
			s_Building = true;
			try
			{
				s_Scenes[name]();
			}
			finally
			{
				s_Building = false;
			}
			LoadedLevelName = name;
			Loaded(s_Components.ToArray());
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Transform.m_Parent == null && go.activeInHierarchy) OnActivated(go);
			}
			SceneLoaded?.Invoke(name);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			FrameCount++;
			Input.NextFrame();
			// Triggers are tested once per frame, before Start, unlike Unity, which tests them in
			// its fixed physics step.
			UpdateTriggers();
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.m_Started && Runs(b))
				{
					b.m_Started = true;
					Send(b, Msg.Start);
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_Started && Runs(b)) Send(b, Msg.Update);
			}
			ResumeCoroutines(false);
			foreach (Component c in s_Components.ToArray())
			{
				if (c is NavMeshAgent a && !a.m_Destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Move(Time.deltaTime);
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_Started && Runs(b)) Send(b, Msg.LateUpdate);
			}
			s_InEndOfFrame = true;
			ResumeCoroutines(true);
			s_InEndOfFrame = false;
			for (int i = s_Timed.Count - 1; i >= 0; i--)
			{
				float left = s_Timed[i].Value - Time.deltaTime;
				if (left <= 0)
				{
					s_DestroyQueue.Add(s_Timed[i].Key);
					s_Timed.RemoveAt(i);
				}
				else
				{
					s_Timed[i] = new KeyValuePair<Object, float>(s_Timed[i].Key, left);
				}
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (s_Loading != null)
			{
				AsyncOperation op = s_Loading;
				op.m_FramesLeft--;
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.m_FramesLeft <= 0)
				{
					s_Loading = null;
					LoadScene(op.m_Level);
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.Log("Scene '" + name + "' couldn't be loaded: the host builds no such scene");
				return new AsyncOperation { isDone = true, progress = 1f };
			}
			s_Loading = new AsyncOperation { m_Level = name };
			return s_Loading;
		}

		static bool Runs(Behaviour b) => !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy;

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (Component c in s_Components)
			{
				if (c is MonoBehaviour b) list.Add(b);
			}
			if (s_Order.Count == 0) return list;
			var sorted = new List<MonoBehaviour>(list.Count);
			foreach (int order in s_OrderValues)
			{
				foreach (MonoBehaviour b in list)
				{
					if (OrderOf(b) == order) sorted.Add(b);
				}
			}
			return sorted;
		}

		static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
		static readonly SortedSet<int> s_OrderValues = new SortedSet<int> { 0 };

		static int OrderOf(MonoBehaviour b) => s_Order.TryGetValue(b.GetType(), out int o) ? o : 0;

		/// <summary>
		/// The project's script execution order, as Unity's settings hold it: behaviours of a type
		/// with a lower number start and update before the others (0 for types not named).
		/// </summary>
		public static void SetExecutionOrder(Type type, int order)
		{
			s_Order[type] = order;
			s_OrderValues.Add(order);
		}

		internal static IEnumerable<BoxCollider> Colliders()
		{
			foreach (Component c in s_Components)
			{
				if (c is BoxCollider b && b.Live) yield return b;
			}
		}

		static void UpdateTriggers()
		{
			var live = new List<BoxCollider>(Colliders());
			var corners = new Vector3[live.Count][];
			for (int i = 0; i < live.Count; i++) corners[i] = live[i].Corners();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					BoxCollider a = live[i], b = live[j];
					// A pair here needs only a BoxCollider with isTrigger set on either side,
					// unlike Unity, which also needs a Rigidbody on one of the two objects before
					// it sends trigger messages.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					if (Physics.Overlap(a, corners[i], b, corners[j])) now.Add((a, b));
				}
			}
			foreach (var pair in now)
			{
				if (s_Touching.Contains(pair)) continue;
				SendTrigger(pair.Item1, pair.Item2, Msg.OnTriggerEnter);
				SendTrigger(pair.Item2, pair.Item1, Msg.OnTriggerEnter);
			}
			foreach (var pair in s_Touching)
			{
				if (now.Contains(pair)) continue;
				if (pair.Item1.Live && pair.Item2.Live)
				{
					SendTrigger(pair.Item1, pair.Item2, Msg.OnTriggerExit);
					SendTrigger(pair.Item2, pair.Item1, Msg.OnTriggerExit);
				}
			}
			s_Touching.Clear();
			s_Touching.UnionWith(now);
		}

		static void SendTrigger(Collider to, Collider other, Msg msg)
		{
			foreach (Component c in to.gameObject.m_Components.ToArray())
			{
				if (c is MonoBehaviour b && !b.m_Destroyed) Send(b, msg, other);
			}
		}

		static MethodInfo Message(Type t, Msg msg)
		{
			if (!s_Messages.TryGetValue(t, out MethodInfo[] found))
			{
				found = new MethodInfo[7];
				foreach (Msg m in Enum.GetValues(typeof(Msg)))
				{
					bool trigger = m == Msg.OnTriggerEnter || m == Msg.OnTriggerExit;
					for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
					{
						MethodInfo mi = k.GetMethod(m.ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
							null, trigger ? new[] { typeof(Collider) } : Type.EmptyTypes, null);
						if (mi != null) { found[(int)m] = mi; break; }
					}
				}
				s_Messages[t] = found;
			}
			return found[(int)msg];
		}

		static void Send(MonoBehaviour b, Msg msg, object arg = null)
		{
			MethodInfo mi = Message(b.GetType(), msg);
			if (mi == null) return;
			// A Start or other message declared as an IEnumerator is only called for its
			// enumerator, which is dropped, so its body never runs, unlike Unity, which runs such
			// a Start as a coroutine.
			Guard(() => mi.Invoke(b, arg == null ? null : new[] { arg }));
		}

		/// <summary>Runs a piece of script; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Errors.Add(e);
				Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void Register(GameObject go) => s_Objects.Add(go);

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = CreateComponent(go, type);
			Serializer.InitDefaults(c);
			if (!go.m_IsAsset && !s_Building && go.activeInHierarchy) Wake(c);
			return c;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!go.m_IsAsset) s_Components.Add(c);
			return c;
		}

		static void Wake(Component c)
		{
			if (c is MonoBehaviour b && !b.m_Awakened && !b.m_Destroyed)
			{
				b.m_Awakened = true;
				Send(b, Msg.Awake);
			}
		}

		/// <summary>Wakes the behaviours of an object that has become active in the hierarchy.</summary>
		internal static void OnActivated(GameObject go)
		{
			if (go.m_IsAsset || s_Building) return;
			foreach (GameObject g in Hierarchy(go))
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components.ToArray()) Wake(c);
			}
		}

		static List<GameObject> Hierarchy(GameObject root)
		{
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
			{
				foreach (Transform t in list[i].m_Transform.m_Children) list.Add(t.m_GameObject);
			}
			return list;
		}

		internal static GameObject Find(string name)
		{
			foreach (GameObject go in s_Objects)
			{
				// Only an exact name matches, unlike Unity's GameObject.Find, which also takes a
				// path with '/' between parent and child names.
				if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		internal static Camera FindMainCamera()
		{
			foreach (Component c in s_Components)
			{
				if (c is Camera cam && !cam.m_Destroyed && cam.m_Enabled && cam.gameObject.CompareTag("MainCamera") && cam.gameObject.activeInHierarchy) return cam;
			}
			return null;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (t > 0) s_Timed.Add(new KeyValuePair<Object, float>(obj, t));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is Transform)) DestroyNow(c);
				}
				go.m_Destroyed = true;
				go.m_Transform.m_Destroyed = true;
				s_Components.Remove(go.m_Transform);
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				s_Objects.Remove(go);
			}
			else if (obj is Transform tr)
			{
				DestroyNow(tr.m_GameObject);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b && b.m_Awakened) Send(b, Msg.OnDestroy);
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				s_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Serializer.CloneHierarchy(src, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue)
			{
				copy.m_Transform.m_LocalPosition = position.Value;
				copy.m_Transform.m_LocalRotation = rotation.Value;
			}
			if (!s_Building && copy.activeInHierarchy) OnActivated(copy);
			return original is GameObject ? copy : map[original];
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			string typeName = routine.GetType().Name;
			int open = typeName.IndexOf('<'), close = typeName.IndexOf('>');
			var co = new Coroutine
			{
				m_Owner = owner,
				m_Routine = routine,
				m_Method = open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName,
			};
			Advance(co);
			if (!co.m_Done) s_Coroutines.Add(co);
			return co;
		}

		/// <summary>
		/// Every coroutine whose iterator came from the named method stops, including ones started
		/// from an IEnumerator, unlike Unity, where StopCoroutine with a string only stops
		/// coroutines started by that name.
		/// </summary>
		internal static void StopCoroutine(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner == owner && co.m_Method == method) co.m_Done = true;
			}
		}

		static void Advance(Coroutine co)
		{
			bool more = false;
			Guard(() => more = co.m_Routine.MoveNext());
			if (!more)
			{
				co.m_Done = true;
				return;
			}
			object cur = co.m_Routine.Current;
			// Any other yielded value resumes on the next frame, unlike Unity, where a
			// WaitForSeconds waits out its time.
			co.m_Wait = cur is AsyncOperation || cur is Coroutine ? cur : null;
			co.m_EndOfFrame = cur is WaitForEndOfFrame;
			co.m_ReadyFrame = co.m_EndOfFrame && !s_InEndOfFrame ? FrameCount : FrameCount + 1;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				MonoBehaviour owner = co.m_Owner;
				if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (co.m_EndOfFrame != endOfFrame) continue;
				bool ready = co.m_Wait is AsyncOperation op ? op.isDone
					: co.m_Wait is Coroutine other ? other.m_Done
					: co.m_ReadyFrame <= FrameCount;
				if (ready) Advance(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
	}
}
