// Stand-in for the Unity engine's GameObject: components, activity, tag, SendMessage, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		internal bool m_DontDestroy;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, typeof(Transform)) { }
		internal GameObject(string name, bool inScene, Type transformType)
		{
			this.name = name;
			var t = (Transform)Activator.CreateInstance(transformType, true);
			t.m_GameObject = this;
			m_Components.Add(t);
			m_InScene = inScene;
			if (inScene) EngineHost.s_Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.m_Parent; return m_InScene && m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.RefreshTree(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (c is Transform)
			{
				Transform old = transform, t = (Transform)c;
				t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
				t.m_Parent = old.m_Parent; t.m_Children = old.m_Children;
				if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
				foreach (Transform ch in t.m_Children) ch.m_Parent = t;
				m_Components[0] = t;
				return t;
			}
			m_Components.Add(c);
			EngineHost.Refresh(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (c is T) list.Add((T)(object)c);
			foreach (Transform ch in go.transform.m_Children) Collect(ch.gameObject, includeInactive, list);
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = FindReceiver(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				EngineHost.Call((MonoBehaviour)c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		static MethodInfo FindReceiver(Type t, string name, object value)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 || (p.Length == 1 && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))))
						return m;
				}
			return null;
		}

		// ---- finding ----
		// "A/B/C": an active object named A anywhere ("/A/B": a root), then B/C below it as
		// Transform.Find goes, which reaches inactive children too.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			if (rooted) name = name.Substring(1);
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in EngineHost.s_Objects.ToArray())
			{
				if (go.name != first || !go.activeInHierarchy || (rooted && go.transform.m_Parent != null)) continue;
				Transform t = slash < 0 ? go.transform : go.transform.Find(name.Substring(slash + 1));
				if (t != null) return t.gameObject;
			}
			return null;
		}
	}
}
