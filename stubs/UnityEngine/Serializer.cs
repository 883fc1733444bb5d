// Stand-in for the Unity 5 engine's serialiser, as far as the game relies on it: a new component's
// serialised fields are filled in (empty strings, lists and events, default [Serializable]
// objects), and Instantiate copies a hierarchy field by field, remapping references that point
// inside the copy and keeping those that point outside.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Serializer
	{
		static readonly Assembly Stubs = typeof(Object).Assembly;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (Type k = t; k != null && k != stop && k != typeof(object); k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(Declared)) yield return f;
			}
		}

		static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
			&& IsSerializable(f.FieldType, true);

		static bool IsSerializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType) return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], false);
			if (t.Assembly == typeof(object).Assembly) return false;
			return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsPlainClass(Type t) => t.IsClass && t != typeof(string) && !t.IsArray && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t);

		/// <summary>Gives a new script component the values Unity's serialiser would.</summary>
		internal static void InitDefaults(Component c)
		{
			if (c.GetType().Assembly == Stubs) return;
			InitObject(c, 0);
		}

		static void InitObject(object o, int depth)
		{
			foreach (FieldInfo f in Fields(o.GetType(), typeof(MonoBehaviour)))
			{
				if (!IsSerialized(f)) continue;
				f.SetValue(o, InitValue(f.FieldType, f.GetValue(o), depth));
			}
		}

		static object InitValue(Type t, object current, int depth)
		{
			if (current != null)
			{
				if (IsPlainClass(t) && depth < 7) InitObject(current, depth + 1);
				if (current is IList list && depth < 7)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] != null && IsPlainClass(list[i].GetType())) InitObject(list[i], depth + 1);
					}
				}
				return current;
			}
			if (t == typeof(string)) return string.Empty;
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType) return Activator.CreateInstance(t);
			if (IsPlainClass(t) && depth < 7)
			{
				object n = Activator.CreateInstance(t, true);
				InitObject(n, depth + 1);
				return n;
			}
			return null;
		}

		internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObjects(src, null, map, pairs);
			foreach (var pair in pairs) CopyComponent(pair.Key, pair.Value, map);
			return root;
		}

		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.m_ActiveSelf = src.m_ActiveSelf;
			Transform t = go.m_Transform, st = src.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component d = Engine.CreateComponent(go, c.GetType());
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in st.m_Children) CloneObjects(child.m_GameObject, t, map, pairs);
			return go;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			bool engine = src.GetType().Assembly == Stubs;
			Type stop = engine ? (src is Behaviour ? typeof(Behaviour) : typeof(Component)) : typeof(MonoBehaviour);
			foreach (FieldInfo f in Fields(src.GetType(), stop))
			{
				if (f.IsStatic || f.IsLiteral || (!engine && !IsSerialized(f))) continue;
				f.SetValue(dst, Clone(f.GetValue(src), map));
			}
		}

		static object Clone(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is UnityEvent e)
			{
				var n = (UnityEvent)Activator.CreateInstance(t, true);
				n.m_Calls = new List<PersistentCall>();
				foreach (PersistentCall c in e.m_Calls)
				{
					n.m_Calls.Add(new PersistentCall
					{
						Target = (Object)Clone(c.Target, map),
						Method = c.Method,
						Argument = c.Argument is Object ? Clone(c.Argument, map) : c.Argument,
						HasArgument = c.HasArgument,
					});
				}
				return n;
			}
			if (v is Array arr)
			{
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(Clone(arr.GetValue(i), map), i);
				return na;
			}
			if (v is IList list)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object x in list) nl.Add(Clone(x, map));
				return nl;
			}
			if (v is IDictionary dict)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry x in dict) nd[x.Key] = x.Value;
				return nd;
			}
			// A copied plain object keeps its runtime type, and a null field stays null. Unity's
			// serialiser instead writes a plain class as its declared field type and gives a null
			// string or plain-class field a new empty value.
			object copy = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in Fields(t, null))
			{
				if (IsSerialized(f)) f.SetValue(copy, Clone(f.GetValue(v), map));
			}
			return copy;
		}
	}
}
