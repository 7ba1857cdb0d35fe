// Stand-in for UnityEngine physics (Unity engine): colliders, Rigidbody and the per-frame overlap check that sends collision/trigger messages. No dynamics.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 localSize => Vector3.zero;
		internal virtual Vector3 localCenter => Vector3.zero;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 localSize => size;
		internal override Vector3 localCenter => center;
	}

	public class Rigidbody : Component {
	}

	public class Collision {
		readonly Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		internal Collision(Collider other) { collider = other; }
	}

	internal static class PhysicsLoop {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		struct Box {
			public Collider c;
			public Vector3 min, max;
			public bool body;
		}

		internal static void Simulate() {
			List<Box> boxes = new List<Box>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				if (!c.enabled) continue;
				Vector3 scale = c.transform.lossyScale;
				bool body = false;
				for (Transform t = c.transform; t != null && !body; t = t.parent) body = t.GetComponent<Rigidbody>() != null;
				Vector3 size = Vector3.Scale(c.localSize, scale);
				size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
				Vector3 centre = c.transform.position + Vector3.Scale(c.localCenter, scale);
				boxes.Add(new Box { c = c, min = centre - size, max = centre + size, body = body });
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>(), stayed = new List<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					Box a = boxes[i], b = boxes[j];
					if (!a.body && !b.body) continue;
					// Boxes are axis-aligned and ignore rotation, whereas Unity's BoxCollider
					// turns with its transform.
					if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
					(Collider, Collider) pair = touching.Contains((b.c, a.c)) ? (b.c, a.c) : (a.c, b.c);
					now.Add(pair);
					(touching.Contains(pair) ? stayed : entered).Add(pair);
				}
			}
			List<(Collider, Collider)> exited = new List<(Collider, Collider)>();
			foreach ((Collider, Collider) pair in touching) {
				if (!now.Contains(pair)) exited.Add(pair);
			}
			touching = now;
			foreach ((Collider, Collider) p in entered) Send(p, "OnCollisionEnter", "OnTriggerEnter");
			// Trigger pairs get no stay message here because trigger is null; Unity keeps sending
			// OnTriggerStay while they overlap.
			foreach ((Collider, Collider) p in stayed) Send(p, "OnCollisionStay", null);
			foreach ((Collider, Collider) p in exited) Send(p, "OnCollisionExit", "OnTriggerExit");
		}

		static void Send((Collider a, Collider b) p, string collision, string trigger) {
			if (p.a == null || p.b == null) return;
			if (p.a.isTrigger || p.b.isTrigger) {
				if (trigger == null) return;
				p.a.gameObject.SendMessage(trigger, p.b, SendMessageOptions.DontRequireReceiver);
				p.b.gameObject.SendMessage(trigger, p.a, SendMessageOptions.DontRequireReceiver);
			} else {
				p.a.gameObject.SendMessage(collision, new Collision(p.b), SendMessageOptions.DontRequireReceiver);
				p.b.gameObject.SendMessage(collision, new Collision(p.a), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
