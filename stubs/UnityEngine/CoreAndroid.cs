// Stand-in for the Unity engine's Android Java bridge: a "Java class" is the .NET type whose full
// name is the Java class name; calls reach its public members by reflection. Java answers Unity
// through AndroidJavaPlugin.UnitySendMessage.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal object m_Object;
		internal Type m_Type;

		internal AndroidJavaObject(object obj, Type type) { m_Object = obj; m_Type = type; }

		public void Call(string methodName, params object[] args) { Invoke(m_Object, methodName, args); }
		public R Call<R>(string methodName, params object[] args) { return Wrap<R>(Invoke(m_Object, methodName, args)); }
		public R GetStatic<R>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			FieldInfo f = m_Type.GetField(fieldName, flags);
			// A static property is read when no field has the name; Unity's GetStatic reads Java
			// fields only.
			object v = f != null ? f.GetValue(null) : m_Type.GetProperty(fieldName, flags).GetValue(null);
			return Wrap<R>(v);
		}

		object Invoke(object target, string methodName, object[] args)
		{
			args = Unwrap(args);
			BindingFlags flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in m_Type.GetMethods(flags))
			{
				ParameterInfo[] p = m.GetParameters();
				if (m.Name != methodName || p.Length != args.Length) continue;
				bool fits = true;
				for (int i = 0; i < p.Length; i++) fits &= args[i] == null || p[i].ParameterType.IsInstanceOfType(args[i]);
				if (!fits) continue;
				try { return m.Invoke(target, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			// No matching public method throws MissingMethodException here; Unity throws
			// AndroidJavaException.
			throw new MissingMethodException(m_Type.FullName, methodName);
		}
		static object[] Unwrap(object[] args)
		{
			object[] r = new object[args == null ? 0 : args.Length];
			for (int i = 0; i < r.Length; i++)
				r[i] = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).m_Object : args[i];
			return r;
		}
		static R Wrap<R>(object v)
		{
			if (typeof(R) == typeof(AndroidJavaObject))
				return v == null ? default(R) : (R)(object)new AndroidJavaObject(v, v.GetType());
			if (v == null) return default(R);
			return v is R ? (R)v : (R)Convert.ChangeType(v, typeof(R));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base((object)null, Resolve(className)) { }

		internal static Type Resolve(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return t;
			}
			// An unknown class throws a plain Exception here; Unity throws AndroidJavaException.
			throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
	}

	public static class AndroidJavaPlugin
	{
		public static void UnitySendMessage(string objectName, string method, string message)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) Debug.LogError("UnitySendMessage: object " + objectName + " not found!");
			else go.SendMessage(method, message);
		}
	}
}
