// A plain stand-in for the Unity engine's frame loop and physics, with what a host needs to drive
// it: Step runs one frame, Clear empties the scene, SetAxis sets an input axis.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invoke { public MonoBehaviour owner; public MethodInfo method; public float next, rate; }

		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float wake; public int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invoke> invokes = new List<Invoke>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;

		public static void Clear()
		{
			objects.Clear();
			behaviours.Clear();
			invokes.Clear();
			routines.Clear();
			touching.Clear();
			Physics.ignored.Clear();
			Input.axes.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			frame = 0;
		}

		public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

		// One frame: every new script's Start, then every Update, due InvokeRepeating calls,
		// coroutines, then physics.
		public static void Step(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			for (int i = 0; i < behaviours.Count; i++) {
				if (behaviours[i].started) continue;
				behaviours[i].started = true;
				call(behaviours[i], "Start");
			}
			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
				if (behaviours[i].started) call(behaviours[i], "Update");
			foreach (Invoke inv in invokes.ToArray()) {
				if (Time.time < inv.next) continue;
				inv.next += inv.rate;
				inv.method.Invoke(inv.owner, null);
			}
			foreach (Routine r in routines.ToArray())
				if (r.frame < frame && Time.time >= r.wake && !advance(r)) routines.Remove(r);
			physics(deltaTime);
		}

		// Runs a coroutine to its next yield; false once it has ended.
		internal static bool advance(Routine r)
		{
			r.frame = frame;
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.wake = wait != null ? Time.time + wait.seconds : 0;
			return true;
		}

		internal static MethodInfo method(Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		static void call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = method(b.GetType(), name);
			if (m != null) m.Invoke(b, args);
		}

		static void send(GameObject o, string name, object arg)
		{
			foreach (Component c in o.components.ToArray())
				if (c is MonoBehaviour) call((MonoBehaviour)c, name, arg);
		}

		// No gravity and no collision response: forces and drag move each body, joints carry their
		// connected bodies, and colliders that begin to overlap get their messages.
		static void physics(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject o in objects) {
				Rigidbody b = o.rigidbody;
				if (b) {
					b.velocity += b.force / b.mass * dt;
					b.force = Vector3.zero;
					b.velocity *= Mathf.Max(0, 1 - b.drag * dt);
					b.transform.position += b.velocity * dt;
				}
				Collider c = o.collider;
				if (c && c.enabled) colliders.Add(c);
			}
			foreach (GameObject o in objects)
				foreach (Component c in o.components) {
					FixedJoint j = c as FixedJoint;
					if (j == null || !j.connectedBody) continue;
					j.connectedBody.transform.position = j.transform.position + j.offset;
					j.connectedBody.velocity = o.rigidbody ? o.rigidbody.velocity : Vector3.zero;
				}
			Rigidbody[] bodies = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
			// Boxes are axis-aligned from position and world scale and ignore rotation, unlike
			// Unity's box colliders, which turn with their object.
			Bounds[] boxes = colliders.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < colliders.Count; i++)
				for (int k = i + 1; k < colliders.Count; k++) {
					Collider a = colliders[i], b = colliders[k];
					bool meet = (bodies[i] || bodies[k]) && bodies[i] != bodies[k]
						&& !Physics.ignored.Contains(Physics.pair(a.gameObject.layer, b.gameObject.layer))
						&& boxes[i].Intersects(boxes[k]);
					if (!meet) {
						// Separation only forgets the pair: no OnCollisionExit or OnTriggerExit is
						// sent, unlike Unity, which sends both.
						touching.Remove((a, b));
					} else if (touching.Add((a, b))) {
						if (a.isTrigger || b.isTrigger) {
							send(a.gameObject, "OnTriggerEnter", b);
							send(b.gameObject, "OnTriggerEnter", a);
						} else {
							send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, collider = b, rigidbody = bodies[k] });
							send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, collider = a, rigidbody = bodies[i] });
						}
					}
				}
		}
	}
}
