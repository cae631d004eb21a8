// A plain stand-in for the Unity engine's components and services: only the members the game's
// scripts call, with the engine's own names. Nothing is drawn or heard; values are held.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		internal Vector3 force;

		public void AddForce(Vector3 f) { force += f; }

		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
	}

	// A box with its centre at the transform's position and the transform's world scale as size.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds { get { return box(transform); } }

		internal static Bounds box(Transform t) { return new Bounds(t.position, t.lossyScale); }

		// The body this collider moves with: a Rigidbody on its object or on a parent.
		internal Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t; t = t.parent)
					if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
	}

	// Makes its connected body move with its own body, at the offset they had when joined.
	public class FixedJoint : Component
	{
		Rigidbody connected;
		internal Vector3 offset;

		public Rigidbody connectedBody
		{
			get { return connected; }
			set {
				connected = value;
				if (value) offset = value.transform.position - transform.position;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		// True when its box, found as a collider's is, lies at least partly inside the view of an
		// enabled camera.
		public bool isVisible
		{
			get {
				Bounds box = Collider.box(transform);
				foreach (GameObject o in Engine.objects) {
					Camera cam = (Camera)o.GetComponent(typeof(Camera));
					if (cam && cam.enabled && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), box))
						return true;
				}
				return false;
			}
		}
	}

	public class Light : Behaviour
	{
		public Color color;
		public float intensity;
		public float shadowStrength;
	}

	public class GUITexture : Behaviour
	{
	}

	public class ParticleEmitter : Component
	{
		public float maxEmission;
	}

	public class AudioSource : Behaviour
	{
		float level = 1;
		public float time;
		public bool isPlaying { get; private set; }

		public float volume
		{
			get { return level; }
			set { level = Mathf.Clamp01(value); }
		}

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float aspect = 16f / 9f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
	}

	public static class GeometryUtility
	{
		// Six planes facing into the camera's view: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
			float tanV = Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2), tanH = tanV * camera.aspect;
			return new Plane[] {
				new Plane(r + f * tanH, p),
				new Plane(f * tanH - r, p),
				new Plane(u + f * tanV, p),
				new Plane(f * tanV - u, p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane)
			};
		}

		// False only when the box lies wholly outside one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes) {
				Vector3 n = pl.normal;
				float reach = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (pl.GetDistanceToPoint(c) + reach < 0) return false;
			}
			return true;
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static Color ambientLight;
		public static float fogStartDistance;
		public static float fogEndDistance = 300;
	}

	public static class Physics
	{
		internal static readonly HashSet<int> ignored = new HashSet<int>();

		internal static int pair(int a, int b) { return a < b ? a * 32 + b : b * 32 + a; }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignored.Add(pair(layer1, layer2));
			else ignored.Remove(pair(layer1, layer2));
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
