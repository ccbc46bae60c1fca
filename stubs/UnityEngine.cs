// Stand-in for the Unity engine (the host): only the members the scripts, the example and the tests call, and Player, the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

	public static class Player {
		public static List<GameObject> objects = new List<GameObject>();

		/// <summary>
		/// Runs Awake then Start for components not yet started, then LateUpdate for all; Unity
		/// instead calls Awake as a component is created and also runs Update, which this stub
		/// never calls.
		/// </summary>
		public static void Frame() {
			List<MonoBehaviour> all = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			List<MonoBehaviour> fresh = all.Where(b => !b.started).ToList();
			fresh.ForEach(b => { b.started = true; Call(b, "Awake"); });
			fresh.ForEach(b => Call(b, "Start"));
			all.ForEach(b => Call(b, "LateUpdate"));
		}

		static void Call(MonoBehaviour b, string message) {
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Destroys at once, unlike Unity, which defers Destroy to the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			DestroyImmediate(o);
		}

		/// <summary>
		/// Marks only this object and its own components; child objects stay alive, unlike Unity,
		/// which destroys them too.
		/// </summary>
		public static void DestroyImmediate(Object o) {
			o.destroyed = true;
			if(o is GameObject g) {
				Player.objects.Remove(g);
				g.components.ForEach(c => c.destroyed = true);
			}
		}

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Player.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Renderer renderer => GetComponent<Renderer>();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Camera camera => gameObject.GetComponent<Camera>();
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class HideInInspector : Attribute {}

	public class Transform : Component {
		/// <summary>
		/// A plain field: setting it keeps the local values, so the world position jumps, unlike
		/// Unity's parent setter, which keeps the world position; no scale is applied anywhere in
		/// this Transform.
		/// </summary>
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position {
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 up => rotation * new Vector3(0, 1, 0);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 TransformPoint(Vector3 p) => rotation * p + position;
		public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
	}

	public class Camera : Component {
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public int[] triangles;
		public Vector4[] tangents;
		public int vertexCount => vertices.Length;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		/// <summary>
		/// Returns the shared array itself, unlike Unity, which gives the renderer its own copies.
		/// </summary>
		public Material[] materials => sharedMaterials;
		public Bounds bounds => Bounds.Of(gameObject);
	}

	public class MeshRenderer : Renderer {}

	public class Collider : Component {
		public Bounds bounds => Bounds.Of(gameObject);
	}

	public struct Bounds {
		public Vector3 min, max;
		public Vector3 center => (min + max) * 0.5f;

		internal static Bounds Of(GameObject g) {
			Vector3[] v = g.GetComponent<MeshFilter>().mesh.vertices.Select(g.transform.TransformPoint).ToArray();
			return new Bounds {
				min = new Vector3(v.Min(p => p.x), v.Min(p => p.y), v.Min(p => p.z)),
				max = new Vector3(v.Max(p => p.x), v.Max(p => p.y), v.Max(p => p.z))
			};
		}
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		/// <summary>
		/// Tests only each mesh's world-space box, not the collider's shape as Unity does; distance
		/// is counted in lengths of direction as passed, and a ray starting inside a box hits it at
		/// 0, where Unity reports no hit.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(GameObject g in Player.objects) {
				Collider c = g.GetComponent<Collider>();
				if(c == null || (layerMask >> g.layer & 1) == 0) continue;
				Bounds b = c.bounds;
				float near = 0, far = maxDistance;
				for(int i = 0; i < 3; i++) {
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if(near <= far) hits.Add(new RaycastHit { collider = c, distance = near });
			}
			return hits.ToArray();
		}
	}

	public class Shader : Object {}

	public class Material : Object {
		public Shader shader;
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) {
			this.shader = shader;
		}

		public void SetFloat(string name, float value) => properties[name] = value;
		public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
		/// <summary>
		/// An unset name throws here, where Unity returns 0.
		/// </summary>
		public float GetFloat(string name) => (float)properties[name];
		public Matrix4x4 GetMatrix(string name) => (Matrix4x4)properties[name];
	}

	public class Texture2D : Object {
		public int width, height;
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		Color Pixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

		public Color GetPixelBilinear(float u, float v) {
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
			Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), x - x0);
			return Color.Lerp(bottom, Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), x - x0), y - y0);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color p, Color q, float t) => new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
		public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x; this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static float Distance(Vector2 a, Vector2 b) => ((Vector3)(a - b)).magnitude;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z = 0) {
			this.x = x; this.y = y; this.z = z;
		}

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {}
		internal N.Vector3 n => new N.Vector3(x, y, z);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => n.Length();

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.n, b.n));
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 ClampMagnitude(Vector3 v, float max) => v.magnitude > max ? v * (max / v.magnitude) : v;
		public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
	}

	public struct Vector4 {
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) {
			this.x = x; this.y = y; this.z = z; this.w = w;
		}
	}

	public struct Quaternion {
		const float Deg = MathF.PI / 180;
		N.Quaternion q;

		Quaternion(N.Quaternion q) {
			this.q = q;
		}

		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
		public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, a.q));
		internal N.Matrix4x4 matrix => N.Matrix4x4.CreateFromQuaternion(q);

		public Vector3 eulerAngles {
			get {
				Vector3 f = this * new Vector3(0, 0, 1), u = this * new Vector3(0, 1, 0), r = this * new Vector3(1, 0, 0);
				return new Vector3(Angle(MathF.Asin(Mathf.Clamp(-f.y, -1, 1))), Angle(MathF.Atan2(f.x, f.z)), Angle(MathF.Atan2(r.y, u.y)));
			}
		}

		static float Angle(float radians) => (radians / Deg + 360) % 360;
	}

	public struct Matrix4x4 {
		N.Matrix4x4 m;

		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) {
			return new Matrix4x4 { m = N.Matrix4x4.CreateScale(scale.n) * rotation.matrix * N.Matrix4x4.CreateTranslation(position.n) };
		}

		public Vector3 MultiplyPoint(Vector3 p) => new Vector3(N.Vector3.Transform(p.n, m));
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Round(float f) => MathF.Round(f);
	}

	public struct Touch {
		public Vector2 position, deltaPosition;
	}

	public static class Input {
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool[] mouseButtons = new bool[3];
		public static Touch[] touches = new Touch[0];
		public static bool multiTouchEnabled;
		public static int touchCount => touches.Length;
		/// <summary>
		/// Unset names give 0 here, where Unity throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetMouseButton(int button) => mouseButtons[button];
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static bool isEditor => false;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class Screen {
		public static int height = 600;
	}

	public static class Time {
		/// <summary>
		/// The same for every frame, unlike Unity, where it is the measured length of the last
		/// frame.
		/// </summary>
		public static readonly float deltaTime = 0.02f;
	}
}
