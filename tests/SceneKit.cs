// Builds the objects a game scene holds, as the engine loads them from the scene file, and plays
// the band's part: samples handed to Device1 the way PlayBand hands them over.
using System;
using CavyPlayBand;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

static class SceneKit
{
	static Dictionary<string, GameObject> _made = new Dictionary<string, GameObject>();
	static string _bandFile;

	// A fresh engine, and the project statics the scenes keep from one run to the next.
	public static void Reset(RuntimePlatform platform = RuntimePlatform.Android)
	{
		EngineHost.Reset();
		_made.Clear();
		SetStatic(typeof(SceneManager), "_instance", null);
		SetStatic(typeof(SceneManager), "_isInitEnd", false);
		SetStatic(typeof(PlayBandDevice), "_pBandDataDevice1", new PlayBandData());
		SetStatic(typeof(AutoTest), "_mapNextTest", new Dictionary<string, string>());
		AutoTest.OpenAutoTest = false;
		Application.platform = platform;
		UnityEngine.Random.seed = 7;
		// A band is found; its motion is handed over by the tests.
		if (_bandFile == null) { _bandFile = Path.GetTempFileName(); }
		com.playband.unityplugin.PlayBandPlugin.SampleFile = _bandFile;
	}

	public static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}

	// The object at a path ("A/B/C"), made with its parents when new, with the given components.
	public static GameObject Make(string path, params Type[] components)
	{
		GameObject go = null;
		string at = null;
		foreach (string part in path.Split('/'))
		{
			at = at == null ? part : at + "/" + part;
			GameObject next;
			if (!_made.TryGetValue(at, out next) || next == null)
			{
				next = new GameObject(part);
				if (go != null) next.transform.SetParent(go.transform, false);
				_made[at] = next;
			}
			go = next;
		}
		foreach (Type t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
		return go;
	}

	public static T Add<T>(string path) where T : Component { return Make(path, typeof(T)).GetComponent<T>(); }

	// What every game scene shares: the band, the golf course prefab with its camera, and the
	// scene change effect prefab.
	public static void Stage()
	{
		Make("PlayBand", typeof(PlayBand));
		GameObject golf = Make("PanelGolf");
		Make("PanelGolf/Main Camera", typeof(Camera), typeof(calmefen.SmoothFollowS));
		Make("PanelGolf/CenterPoint");
		foreach (string n in new[] { "dust", "Hole_01", "Hole_02", "lake", "territory" }) Make("PanelGolf/" + n);
		Make("PanelGolf/territory").tag = PlayBandMouse.TagClick;
		EngineHost.RegisterResource("prefab/PanelGolf", golf);
		SceneChangeEffect();
	}

	// The scene change prefab: an animated effect with a Chinese and an English logo.
	public static void SceneChangeEffect()
	{
		GameObject fx = Make("qiehuan_baiping_1", typeof(Animator));
		Make("qiehuan_baiping_1/Quad/logo_2");
		Make("qiehuan_baiping_1/Quad/logo_2_eng").SetActive(false);
		EngineHost.RegisterResource("Effect/prefab/qiehuan_baiping_1", fx);
	}

	public static void Run(float seconds, float dt = 0.025f)
	{
		EngineHost.Frames(Mathf.CeilToInt(seconds / dt), dt);
	}

	// One band sample of the given pitch (negative: the arm raised), handed to Device1 as
	// PlayBand hands it over, then a frame.
	public static PlayBandData Feed(float pitch)
	{
		return Band.Feed(PlayBand.Device1, Quaternion.Euler(pitch, 0, 0), Vector3.zero);
	}

	// The band's peak event: samples of that speed, the last one heading that way.
	public static void Peak(float speed, float heading)
	{
		List<PlayBandData> list = new List<PlayBandData>();
		for (int i = 0; i < 3; i++)
		{
			PlayBandData d = new PlayBandData();
			d.Velocity = new Vector3(0, -speed, 0);
			d.EulerAngles = new Vector3(heading, 0, 0);
			list.Add(d);
		}
		PlayBand.Device1.On4WayPeakEventV(PlayBandDirection.Down, list);
	}

	public static void Way(PlayBandDirection dir, float pitch = 0)
	{
		PlayBandData d = new PlayBandData();
		d.EulerAngles = new Vector3(0, pitch, 0);
		PlayBand.Device1.On4WayTriggerEventV(dir, d);
	}

	// The engine's collision of the ball with an object.
	public static void Hit(GameObject other)
	{
		other.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("ball").GetComponent<Collider>()));
	}

	// The middle of the scene change effect, where its animation calls back; the level it asks
	// for loads at the end of the next frame.
	public static void ChangeMiddle()
	{
		UnityEngine.Object.FindObjectOfType<SceneChangeEvent>().gameObject.SendMessage("onChangeMiddle");
		EngineHost.Frame();
	}

	// The states an animator controller would enter on its bools.
	public static void Enter(GameObject go, string state)
	{
		go.GetComponent<Animator>().Play(state, 0, 0);
	}

	public static List<string> Errors()
	{
		List<string> list = new List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) list.Add(text); };
		return list;
	}
}
