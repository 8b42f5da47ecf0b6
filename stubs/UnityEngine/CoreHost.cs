// Stand-in for the Unity engine's player loop: EngineHost is the host's handle (not Unity API)
// that runs frames, presses keys, registers resources and hears about level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static double s_FixedAccum;
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		public static event Action<string> LevelLoaded;
		public static string ResourcesFolder = AppContext.BaseDirectory + "Resources";

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_PendingDestroy.Clear();
			s_Resources.Clear();
			Application.s_PendingLoads.Clear();
			PlayerPrefs.DeleteAll();
			Time.s_Time = Time.s_Real = 0; Time.s_DeltaTime = 0f;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
			s_FixedAccum = 0;
			Input.s_Pressed.Clear(); Input.s_Next.Clear();
			Input.location.Stop();
			LevelLoaded = null;
			Application.ClearLogHandlers();
			Application.platform = RuntimePlatform.WindowsEditor;
			Application.systemLanguage = SystemLanguage.Chinese;
			Application.loadedLevelName = "";
			ResourcesFolder = AppContext.BaseDirectory + "Resources";
			// Other stand-ins with static state declare "internal static void EngineReset()".
			foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
			{
				MethodInfo m = t.GetMethod("EngineReset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null && !t.IsGenericTypeDefinition) m.Invoke(null, null);
			}
		}

		public static void Frames(int count, float deltaTime = 0.025f)
		{
			for (int i = 0; i < count; i++) Frame(deltaTime);
		}

		public static void Frame(float deltaTime = 0.025f)
		{
			Time.frameCount++;
			Time.s_Real += deltaTime;
			Time.s_DeltaTime = deltaTime * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;
			Input.s_Pressed.Clear(); Input.s_Pressed.UnionWith(Input.s_Next); Input.s_Next.Clear();

			for (int n = 0; n < 10; n++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.m_OnEnabled && !mb.m_Started) { any = true; mb.m_Started = true; Send(mb, "Start"); }
				if (!any) break;
			}

			s_FixedAccum += Time.s_DeltaTime;
			float frameDelta = Time.s_DeltaTime;
			// Nothing like Unity's Time.maximumDeltaTime caps this loop here, so one long frame
			// runs every fixed step it has built up.
			while (Time.fixedDeltaTime > 0f && s_FixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				s_FixedAccum -= Time.fixedDeltaTime;
				Time.s_DeltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "FixedUpdate");
				foreach (Component c in Components()) c.EngineFixedUpdate(Time.fixedDeltaTime);
			}
			Time.s_DeltaTime = frameDelta;

			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "Update");

			foreach (MonoBehaviour mb in Behaviours())
				foreach (MonoBehaviour.InvokeEntry e in mb.m_Invokes.ToArray())
				{
					if (e.due > Time.s_Time || mb.m_Destroyed || !mb.m_Invokes.Contains(e)) continue;
					mb.m_Invokes.Remove(e);
					MethodInfo m = Method(mb.GetType(), e.name);
					if (m != null) Call(mb, m, null);
					else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.name + " couldn't be called.");
				}

			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine c in mb.m_Coroutines.ToArray())
					if (!c.m_Done && c.Ready) { c.Advance(); if (c.m_Done) mb.m_Coroutines.Remove(c); }

			foreach (Component c in Components()) c.EngineUpdate(Time.s_DeltaTime);

			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "LateUpdate");

			foreach (var p in s_PendingDestroy.ToArray())
				if (p.Value <= Time.s_Time) { s_PendingDestroy.Remove(p); DestroyNow(p.Key); }
			Application.RunPendingLoads();
			Input.s_Pressed.Clear();
		}

		public static void PressKey(KeyCode key) { Input.s_Next.Add(key); }

		public static void RegisterResource(string path, Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) MakeAsset(go);
			s_Resources[path] = obj;
		}
		// A prefab lives outside the scene: not found, not updated, cloned by Instantiate.
		internal static void MakeAsset(GameObject go)
		{
			if (go.transform.m_Parent != null) { go.transform.m_Parent.m_Children.Remove(go.transform); go.transform.m_Parent = null; }
			SetInScene(go, false);
		}
		internal static void SetInScene(GameObject go, bool v)
		{
			go.m_InScene = v;
			s_Objects.Remove(go);
			if (v) s_Objects.Add(go);
			foreach (Transform c in go.transform.m_Children) SetInScene(c.gameObject, v);
		}

		internal static void RaiseLevelLoaded(string name) { if (LevelLoaded != null) LevelLoaded(name); }

		// ---- life cycle ----
		static bool Live(MonoBehaviour mb) { return mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed; }

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				foreach (Component c in go.m_Components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}
		static List<Component> Components()
		{
			var list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (!(c is Behaviour) || ((Behaviour)c).m_Enabled) list.Add(c);
			return list;
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			foreach (Transform ch in go.transform.m_Children.ToArray()) RefreshTree(ch.gameObject);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Refresh(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || c.m_Destroyed) return;
			MonoBehaviour mb = b as MonoBehaviour;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				if (mb != null) Send(mb, "Awake");
				if (c.m_Destroyed) return;
			}
			bool want = active && b.m_Enabled;
			if (want != b.m_OnEnabled)
			{
				b.m_OnEnabled = want;
				if (mb != null) Send(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!active && mb != null) mb.StopAllCoroutines();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				go.m_ActiveSelf = false;
				RefreshTree(go);
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Behaviour) { ((Behaviour)c).m_Enabled = false; Refresh(c); }
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
			foreach (Transform ch in go.transform.m_Children.ToArray()) DestroyTree(ch.gameObject);
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines(); mb.m_Invokes.Clear();
				if (mb.m_Awoken) Send(mb, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		// ---- calling scripts by name, as the engine does ----
		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			s_Methods[key] = m;
			return m;
		}
		static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m != null) Call(mb, m, null);
		}
		// Like the engine, an exception in a script is logged and the frame goes on.
		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}
