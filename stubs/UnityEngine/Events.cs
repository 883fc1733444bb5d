// Stand-in for UnityEngine.Events.UnityEvent: persistent calls as a saved scene holds them (target
// object, method name, at most one argument), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		internal List<PersistentCall> m_Calls = new List<PersistentCall>();

		/// <summary>Host-facing: wires a call the way a scene or prefab file holds it.</summary>
		public void AddPersistentCall(Object target, string methodName) =>
			m_Calls.Add(new PersistentCall { Target = target, Method = methodName });

		/// <summary>Host-facing: a call with one int, float, string, bool or Object argument.</summary>
		public void AddPersistentCall(Object target, string methodName, object argument) =>
			m_Calls.Add(new PersistentCall { Target = target, Method = methodName, Argument = argument, HasArgument = true });

		public void Invoke()
		{
			foreach (PersistentCall call in m_Calls.ToArray()) call.Invoke();
		}
	}

	internal sealed class PersistentCall
	{
		public Object Target;
		public string Method;
		public object Argument;
		public bool HasArgument;

		public void Invoke()
		{
			if (Target == null) return;
			MethodInfo found = null;
			foreach (MethodInfo m in Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != Method) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (!HasArgument && ps.Length == 0) { found = m; break; }
				if (HasArgument && ps.Length == 1 && (Argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(Argument)))
				{
					found = m;
					break;
				}
			}
			if (found == null) throw new MissingMethodException(Target.GetType().Name, Method);
			object arg = Argument is Object o && o == null ? null : Argument;
			try
			{
				found.Invoke(Target, HasArgument ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
