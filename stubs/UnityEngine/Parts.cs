// Stand-in for Unity's engine parts: Animator, AudioSource/AudioClip, Rigidbody, colliders, Collision,
// Physics raycasts (flat ground: each enabled collider is the horizontal plane through its object),
// Camera, renderers and materials, ParticleSystem, Texture2D/Sprite/Rect and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---- Animator: no controllers; a state runs one second at speed 1 ----
	public struct AnimatorStateInfo
	{
		internal string m_Name;
		public float normalizedTime { get; internal set; }
		public float speed { get; internal set; }
		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
	}

	public class Animator : Behaviour
	{
		internal const float StateLength = 1f;
		string m_State = "";
		float m_Time;
		Dictionary<string, object> m_Params = new Dictionary<string, object>();

		public float speed = 1f;
		public float playbackTime;

		// Like the engine, a default time keeps a state that is already playing where it is.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			PlayInFixedTime(stateName, layer, float.IsNegativeInfinity(normalizedTime) ? normalizedTime : normalizedTime * StateLength);
		}
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			if (float.IsNegativeInfinity(fixedTime))
			{
				if (stateName == m_State) return;
				fixedTime = 0f;
			}
			m_State = stateName;
			m_Time = fixedTime;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State, normalizedTime = m_Time / StateLength, speed = speed };
		}
		public void Update(float deltaTime) { m_Time += deltaTime * speed; }
		internal override void EngineUpdate(float dt) { if (enabled) Update(dt); }

		public void SetBool(string name, bool value) { m_Params[name] = value; }
		/// <summary>
		/// A name that was never set returns false silently, where Unity also logs a warning that
		/// the parameter does not exist.
		/// </summary>
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && v is bool && (bool)v; }
	}

	// ---- Audio: silent; a clip "plays" for its length ----
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Keeps only the name, sample count and frequency; channels and stream are ignored,
			// unlike Unity's clip, which reports its channel count.
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public void Play() { if (clip == null) return; m_Playing = true; time = 0f; }
		public void Stop() { m_Playing = false; time = 0f; }

		internal override void EngineUpdate(float dt)
		{
			if (!enabled || !isPlaying) return;
			time += dt;
			if (clip == null || time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}

	// ---- Physics: gravity and integration, no collisions ----
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		// Forces act at the next physics step, as in the engine: a steady part (times the step) and a sudden one.
		Vector3 m_Acc, m_DeltaV, m_AccW, m_DeltaW;

		void Add(ref Vector3 acc, ref Vector3 dv, Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acc += f / mass; break;
				case ForceMode.Acceleration: acc += f; break;
				case ForceMode.Impulse: dv += f / mass; break;
				default: dv += f; break;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Add(ref m_Acc, ref m_DeltaV, force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Add(ref m_AccW, ref m_DeltaW, torque, mode); }

		internal override void EngineFixedUpdate(float dt)
		{
			Vector3 dv = m_Acc * dt + m_DeltaV, dw = m_AccW * dt + m_DeltaW;
			m_Acc = m_DeltaV = m_AccW = m_DeltaW = Vector3.zero;
			if (isKinematic) return;
			velocity += dv + (useGravity ? Physics.gravity * dt : Vector3.zero);
			angularVelocity += dw;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { }
	public class CapsuleCollider : Collider { }
	public class MeshCollider : Collider { }

	public class Collision
	{
		// Host-only: the engine makes these; a host passes one to OnCollisionEnter by SendMessage.
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		internal static void EngineReset() { gravity = new Vector3(0f, -9.81f, 0f); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance);
			hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
			return all.Length > 0;
		}

		// Nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (Math.Abs(d.y) < 1e-6f) return hits.ToArray();
			foreach (GameObject go in EngineHost.s_Objects.ToArray())
			{
				if (go == null || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!c.enabled) continue;
					float t = (go.transform.position.y - origin.y) / d.y;
					if (t < 0f || t > maxDistance) continue;
					hits.Add(new RaycastHit { point = origin + d * t, distance = t, collider = c });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}

	// ---- Camera: pinhole projection onto pixelWidth x pixelHeight ----
	public class Camera : Behaviour
	{
		static Camera s_Current;
		internal static void EngineReset() { s_Current = null; }
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public int pixelWidth { get; set; } = 1280;
		public int pixelHeight { get; set; } = 720;
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// The camera now rendering; there is no rendering here, so the host sets it.
		public static Camera current { get { return s_Current != null ? s_Current : null; } set { s_Current = value; } }

		Vector2 HalfExtent(float depth)
		{
			float h = depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 e = HalfExtent(p.z);
			return new Vector3((p.x / e.x + 1f) * 0.5f * pixelWidth, (p.y / e.y + 1f) * 0.5f * pixelHeight, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 e = HalfExtent(position.z);
			Vector3 p = new Vector3((position.x / pixelWidth * 2f - 1f) * e.x, (position.y / pixelHeight * 2f - 1f) * e.y, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	// ---- Rendering: state only ----
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored, whereas a Unity Texture2D reports them through its width
		/// and height properties.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>
		/// Keeps only the rect; the texture and pivot are dropped, while Unity's Sprite exposes
		/// both.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { rect = rect }; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) { m_Colors[name] = value; }
		public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Material;
		/// <summary>
		/// The first read makes an empty Material; Unity's getter instead gives a per-renderer copy
		/// of the shared material, and Unity's Material has no parameterless constructor.
		/// </summary>
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
	}
	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };
		public float startWidth = 1f, endWidth = 1f;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		/// <summary>
		/// Empty, since this stub keeps no trail points; Unity's Clear removes every point of the
		/// trail.
		/// </summary>
		public void Clear() { }
	}

	// Old (Unity 5.x) ParticleSystem fields, with the engine's defaults.
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool loop = true;
		public float emissionRate = 10f;
		public float duration = 5f;
		public float startDelay;
		public float startLifetime = 5f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// ---- Script attributes ----
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Takes a single type; Unity's attribute also has constructors and fields for a second and
		/// a third required type.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
