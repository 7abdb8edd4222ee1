// Stand-in for Unity's Physics2D: scene queries and the plain fixed-step simulation.
// Each step moves the bodies by their velocity (gravity and forces only on non-kinematic ones), then finds the colliders that start to
// overlap: triggers get OnTriggerEnter2D (OnTriggerExit2D when they part), solid pairs with a dynamic
// body get OnCollisionEnter2D after the dynamic body is pushed out and bounced off (restitution 1).
// Layers set apart by IgnoreLayerCollision never meet. Shapes are axis-aligned boxes and circles; rotation is ignored.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		private struct Shape
		{
			public Vector2 center;
			public Vector2 extents;
			public float radius;   // negative for a box
		}

		private struct Touch
		{
			public Collider2D a;
			public Collider2D b;
			public bool trigger;
		}

		private static Dictionary<long, Touch> s_touching = new Dictionary<long, Touch>();

		// Layer pairs that do not meet, each kept as (low << 5) | high.
		private static readonly HashSet<int> s_ignoredLayers = new HashSet<int>();

		// Unity's default gravity, scaled by each body's gravityScale.
		private static readonly Vector2 s_gravity = new Vector2(0f, -9.81f);

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
				s_ignoredLayers.Add(LayerPair(layer1, layer2));
			else
				s_ignoredLayers.Remove(LayerPair(layer1, layer2));
		}

		private static int LayerPair(int a, int b) { return a < b ? (a << 5) | b : (b << 5) | a; }

		#region Queries

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Shape area = new Shape();
			area.center = (pointA + pointB) * 0.5f;
			area.extents = new Vector2(Mathf.Abs(pointA.x - pointB.x) * 0.5f, Mathf.Abs(pointA.y - pointB.y) * 0.5f);
			area.radius = -1f;
			return OverlapAll(area, layerMask);
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			Shape circle = new Shape();
			circle.center = point;
			circle.extents = new Vector2(radius, radius);
			circle.radius = radius;
			return OverlapAll(circle, layerMask);
		}

		private static Collider2D[] OverlapAll(Shape shape, int layerMask)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector2 normal, point;
				float depth;
				if (Test(ShapeOf(c), shape, out normal, out depth, out point))
					hits.Add(c);
			}
			return hits.ToArray();
		}

		#endregion

		#region Simulation

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				// a kinematic body moves by its velocity alone
				if (!body.isKinematic)
					body.velocity += (s_gravity * body.gravityScale + body.m_force) * dt;
				body.m_force = Vector2.zero;
				Transform t = body.transform;
				t.position += (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0f)
					t.rotation = Quaternion.Euler(0f, 0f, body.angularVelocity * dt) * t.rotation;
			}

			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.IsLive)
					continue;
				colliders.Add(c);
				bodies.Add(c.attachedRigidbody);
			}

			Dictionary<long, Touch> touching = new Dictionary<long, Touch>();
			List<System.Action> messages = new List<System.Action>();
			for (int i = 0; i < colliders.Count; ++i)
			{
				for (int j = i + 1; j < colliders.Count; ++j)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null)
						continue;
					if (ra != null && ra == rb)
						continue;
					if (s_ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !IsDynamic(ra) && !IsDynamic(rb))
						continue;

					Vector2 normal, point;
					float depth;
					if (!Test(ShapeOf(a), ShapeOf(b), out normal, out depth, out point))
						continue;

					long key = Key(a, b);
					bool isNew = !s_touching.ContainsKey(key);
					touching[key] = new Touch { a = a, b = b, trigger = trigger };

					if (trigger)
					{
						if (isNew)
						{
							messages.Add(() => Send(a, ra, "OnTriggerEnter2D", b));
							messages.Add(() => Send(b, rb, "OnTriggerEnter2D", a));
						}
						continue;
					}

					Vector2 va = ra != null ? ra.velocity : Vector2.zero;
					Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
					Resolve(ra, rb, normal, depth);
					if (isNew)
					{
						Collision2D ca = MakeCollision(b, point, va - vb);
						Collision2D cb = MakeCollision(a, point, vb - va);
						messages.Add(() => Send(a, ra, "OnCollisionEnter2D", ca));
						messages.Add(() => Send(b, rb, "OnCollisionEnter2D", cb));
					}
				}
			}

			foreach (KeyValuePair<long, Touch> pair in s_touching)
			{
				Touch t = pair.Value;
				// Only triggers that part get an exit message. Solid pairs that separate get no
				// OnCollisionExit2D, and no OnTriggerStay2D or OnCollisionStay2D is ever sent,
				// whereas Unity sends all three.
				if (!t.trigger || touching.ContainsKey(pair.Key))
					continue;
				messages.Add(() => Send(t.a, t.a ? t.a.attachedRigidbody : null, "OnTriggerExit2D", t.b));
				messages.Add(() => Send(t.b, t.b ? t.b.attachedRigidbody : null, "OnTriggerExit2D", t.a));
			}
			s_touching = touching;

			foreach (System.Action message in messages)
				message();
		}

		private static bool IsDynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

		private static long Key(Collider2D a, Collider2D b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		// Pushes the dynamic side(s) apart along the normal (which points from b to a) and bounces them (every body weighs 1).
		private static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth)
		{
			float invA = IsDynamic(ra) ? 1f : 0f;
			float invB = IsDynamic(rb) ? 1f : 0f;
			float sum = invA + invB;
			if (sum <= 0f)
				return;
			if (invA > 0f)
				ra.transform.position += (Vector3)(normal * (depth * invA / sum));
			if (invB > 0f)
				rb.transform.position -= (Vector3)(normal * (depth * invB / sum));

			Vector2 va = ra != null ? ra.velocity : Vector2.zero;
			Vector2 vb = rb != null ? rb.velocity : Vector2.zero;
			float approach = Vector2.Dot(va - vb, normal);
			if (approach >= 0f)
				return;
			// The factor 2 reverses the whole closing speed: along the normal, a at -3 and b at 3
			// give approach -6 and impulse 6, so a leaves at 3 and b at -3. Unity with no physics
			// material uses bounciness 0 and friction 0.4, and this stub applies no friction.
			float impulse = -2f * approach / sum;
			if (invA > 0f)
				ra.velocity = va + normal * (impulse * invA);
			if (invB > 0f)
				rb.velocity = vb - normal * (impulse * invB);
		}

		private static Collision2D MakeCollision(Collider2D other, Vector2 point, Vector2 relativeVelocity)
		{
			ContactPoint2D contact = new ContactPoint2D();
			contact.point = point;
			Collision2D collision = new Collision2D();
			collision.collider = other;
			// Only one contact point is filled here, while a Unity box-on-box contact can carry
			// two points.
			collision.contacts = new ContactPoint2D[] { contact };
			collision.relativeVelocity = relativeVelocity;
			return collision;
		}

		// To the collider's object, and to its body's object when that is another one.
		private static void Send(Collider2D receiver, Rigidbody2D body, string message, object arg)
		{
			if (!receiver || !receiver.gameObject.activeInHierarchy)
				return;
			GameObject go = receiver.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body && body.gameObject != go && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		#endregion

		#region Shapes

		private static Shape ShapeOf(Collider2D c)
		{
			Shape s = new Shape();
			s.center = c.WorldCenter;
			s.extents = c.WorldExtents;
			s.radius = c.WorldRadius;
			return s;
		}

		// Overlap of a and b: the normal points from b toward a, depth is how far a must move along it to part.
		private static bool Test(Shape a, Shape b, out Vector2 normal, out float depth, out Vector2 point)
		{
			if (a.radius >= 0f && b.radius >= 0f)
				return CircleCircle(a, b, out normal, out depth, out point);
			if (a.radius >= 0f)
				return CircleBox(a, b, out normal, out depth, out point);
			if (b.radius >= 0f)
			{
				bool hit = CircleBox(b, a, out normal, out depth, out point);
				normal = -normal;
				return hit;
			}
			return BoxBox(a, b, out normal, out depth, out point);
		}

		private static bool BoxBox(Shape a, Shape b, out Vector2 normal, out float depth, out Vector2 point)
		{
			Vector2 d = a.center - b.center;
			float px = a.extents.x + b.extents.x - Mathf.Abs(d.x);
			float py = a.extents.y + b.extents.y - Mathf.Abs(d.y);
			normal = Vector2.zero;
			depth = 0f;
			point = Vector2.zero;
			if (px <= 0f || py <= 0f)
				return false;
			float minX = Mathf.Max(a.center.x - a.extents.x, b.center.x - b.extents.x);
			float maxX = Mathf.Min(a.center.x + a.extents.x, b.center.x + b.extents.x);
			float minY = Mathf.Max(a.center.y - a.extents.y, b.center.y - b.extents.y);
			float maxY = Mathf.Min(a.center.y + a.extents.y, b.center.y + b.extents.y);
			point = new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f);
			if (px < py)
			{
				normal = new Vector2(d.x >= 0f ? 1f : -1f, 0f);
				depth = px;
			}
			else
			{
				normal = new Vector2(0f, d.y >= 0f ? 1f : -1f);
				depth = py;
			}
			return true;
		}

		private static bool CircleCircle(Shape a, Shape b, out Vector2 normal, out float depth, out Vector2 point)
		{
			Vector2 d = a.center - b.center;
			float dist = d.magnitude;
			depth = a.radius + b.radius - dist;
			normal = dist > 1e-6f ? d / dist : Vector2.up;
			point = b.center + normal * b.radius;
			return depth > 0f;
		}

		private static bool CircleBox(Shape circle, Shape box, out Vector2 normal, out float depth, out Vector2 point)
		{
			Vector2 min = box.center - box.extents, max = box.center + box.extents;
			Vector2 c = circle.center;
			Vector2 closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
			Vector2 d = c - closest;
			float dist = d.magnitude;
			if (dist > 1e-6f)
			{
				normal = d / dist;
				depth = circle.radius - dist;
				point = closest;
				return depth > 0f;
			}

			// The centre is inside the box: out through the nearest face.
			float left = c.x - min.x, right = max.x - c.x, down = c.y - min.y, up = max.y - c.y;
			float best = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
			if (best == left) normal = Vector2.left;
			else if (best == right) normal = Vector2.right;
			else if (best == down) normal = Vector2.down;
			else normal = Vector2.up;
			depth = best + circle.radius;
			point = c - normal * best;
			return true;
		}

		#endregion
	}
}
