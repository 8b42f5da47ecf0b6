// Stand-in for the Unity engine's UnityEngine.Object: names, Instantiate (deep clone of a
// hierarchy), Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType and the
// "a destroyed object compares equal to null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}
		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- finding ----
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in EngineHost.s_Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is T) return (T)(Object)c;
			return null;
		}

		// ---- cloning ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static Object Instantiate(Object original)
		{
			if (original is Component) return Clone(original, false, Vector3.zero, Quaternion.identity);
			GameObject go = original as GameObject;
			return go != null ? Clone(go, true, go.transform.position, go.transform.rotation) : Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			if (place) { root.transform.position = position; root.transform.rotation = rotation; }
			else { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
			EngineHost.RefreshTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true, src.transform.GetType());
			go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag;
			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			map[src] = go; map[st] = t;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component sc = src.m_Components[i];
				var c = (Component)Activator.CreateInstance(sc.GetType(), true);
				c.m_GameObject = go;
				if (sc is Behaviour) ((Behaviour)c).m_Enabled = ((Behaviour)sc).m_Enabled;
				go.m_Components.Add(c);
				map[sc] = c;
			}
			foreach (Transform child in st.m_Children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && (f.IsInitOnly || Attribute.IsDefined(f, typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType) ||
						!(f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField))))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		// Serialized references into the cloned hierarchy point at the copies; lists and arrays are new.
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object r;
			if (o != null) return map.TryGetValue(o, out r) ? r : o;
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) nl.Add(Remap(e, map));
				return nl;
			}
			// A generic dictionary is rebuilt here with the same keys and remapped values; Unity's
			// serializer does not serialize Dictionary fields, so a Unity copy keeps only what its
			// field initializer gives.
			if (v is IDictionary && v.GetType().IsGenericType)
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = Remap(e.Value, map);
				return nd;
			}
			// Any other reference, such as an instance of a plain class, is shared with the
			// original here, whereas Unity copies a field of a [Serializable] class by value and
			// does not serialize a field of any other class.
			return v;
		}
	}
}
