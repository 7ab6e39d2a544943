// Stand-in for the Unity engine: colliders, rigid bodies, character controller, wheels, raycasts and trigger events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	/// A collider: an axis-aligned box in the world, from its shape, the transform's pose and scale.
	public class Collider : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool isTrigger { get; set; }

		/// The Rigidbody on this object or its nearest ancestor, as in Unity.
		public Rigidbody attachedRigidbody {
			get {
				if (owner == null)
					return null;
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		/// Empty (at the origin) when the collider is disabled or its object inactive, as in Unity.
		public Bounds bounds {
			get {
				if (!isLive)
					return new Bounds(Vector3.zero, Vector3.zero);
				return WorldBounds();
			}
		}

		/// Enabled, alive, on an object active in the scene.
		internal bool isLive {
			get { return isEnabled && !destroyed && owner != null && owner.activeInHierarchy && owner.inScene; }
		}

		/// Local offset of the shape's centre.
		internal virtual Vector3 ShapeCenter { get { return Vector3.zero; } }

		/// Half extents of the shape along the object's local axes, scale applied.
		internal virtual Vector3 ShapeExtents(Vector3 scale)
		{
			return Vector3.zero;
		}

		internal Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 e = ShapeExtents(t.lossyScale);
			Quaternion r = t.rotation;
			// The box of the rotated extents: each world axis sums the parts of the three local axes.
			Vector3 ax = r * new Vector3(e.x, 0f, 0f);
			Vector3 ay = r * new Vector3(0f, e.y, 0f);
			Vector3 az = r * new Vector3(0f, 0f, e.z);
			Vector3 world = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(ShapeCenter), world * 2f);
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		/// True when other sits in this collider's own hierarchy (itself or below).
		internal bool Owns(Collider other)
		{
			for (Transform t = other.transform; t != null; t = t.parent)
				if (t == transform)
					return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override Vector3 ShapeCenter { get { return center; } }

		internal override Vector3 ShapeExtents(Vector3 scale)
		{
			return Abs(Vector3.Scale(size, scale)) * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override Vector3 ShapeCenter { get { return center; } }

		internal override Vector3 ShapeExtents(Vector3 scale)
		{
			return SphereExtents(radius, scale);
		}

		internal static Vector3 SphereExtents(float radius, Vector3 scale)
		{
			Vector3 s = Abs(scale);
			float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Vector3(r, r, r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		/// The axis the capsule runs along: 0 = x, 1 = y, 2 = z.
		public int direction = 1;

		internal override Vector3 ShapeCenter { get { return center; } }

		internal override Vector3 ShapeExtents(Vector3 scale)
		{
			return CapsuleExtents(radius, height, direction, scale);
		}

		internal static Vector3 CapsuleExtents(float radius, float height, int axis, Vector3 scale)
		{
			Vector3 s = Abs(scale);
			float r = Math.Abs(radius) * Math.Max(s[(axis + 1) % 3], s[(axis + 2) % 3]);
			float half = Math.Max(Math.Abs(height) * s[axis] * 0.5f, r);
			Vector3 e = new Vector3(r, r, r);
			e[axis] = half;
			return e;
		}
	}

	/// A capsule along y that moves only when told to; it stands on non-trigger colliders below it and is stopped by those
	/// in its way.
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		public float stepOffset = 0.3f;

		private Vector3 lastVelocity;
		private bool grounded;
		private float fallSpeed;

		public Vector3 velocity { get { return lastVelocity; } }
		public bool isGrounded { get { return grounded; } }

		internal override Vector3 ShapeCenter { get { return center; } }

		internal override Vector3 ShapeExtents(Vector3 scale)
		{
			return CapsuleCollider.CapsuleExtents(radius, height, 1, scale);
		}

		/// Moves by motion: sideways the non-trigger colliders in its way stop it (except its own and those on layers set
		/// to ignore its layer), but it steps onto those whose top is within stepOffset of its bottom; then it lands on the
		/// highest non-trigger collider the bottom reaches.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!isLive) {
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			Transform t = transform;
			Vector3 start = t.position;
			Bounds before = WorldBounds();
			CollisionFlags flags = CollisionFlags.None;
			// Along x, then z: each stops at the face of the first box in the way (the boxes found once, for both).
			if (motion.x != 0f || motion.z != 0f) {
				List<Bounds> solids = Physics.Solids(gameObject.layer, c => Owns(c));
				Bounds box = before;
				for (int axis = 0; axis < 3; axis += 2) {
					float d = Physics.Sweep(box, axis, motion[axis], box.min.y + stepOffset, solids);
					if (d != motion[axis])
						flags |= CollisionFlags.Sides;
					motion[axis] = d;
					Vector3 shift = Vector3.zero;
					shift[axis] = d;
					box.center += shift;
				}
			}
			t.position = start + motion;
			Bounds after = WorldBounds();
			float top;
			Collider ground = Physics.FindGround(before, after, c => Owns(c), out top);
			grounded = false;
			if (ground != null && (motion.y <= 0f || after.min.y < top)) {
				Vector3 p = t.position;
				// Already standing at this height: keep the exact height, so standing still gives zero velocity.
				if (motion.y <= 0f && Math.Abs(before.min.y - top) <= Physics.RestTolerance)
					p.y = start.y;
				else
					p.y += top - after.min.y;
				t.position = p;
				grounded = true;
				flags |= CollisionFlags.Below;
			}
			float dt = Time.deltaTime;
			lastVelocity = dt > 0f ? (t.position - start) / dt : Vector3.zero;
			return flags;
		}

		/// Moves at speed (y ignored, as in Unity) for this frame, falling under gravity when not grounded.
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (grounded)
				fallSpeed = 0f;
			fallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			if (grounded)
				fallSpeed = 0f;
			return grounded;
		}
	}

	/// A wheel on a Rigidbody: the body sums its wheels' torques and steering each fixed step.
	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;

		internal override Vector3 ShapeCenter { get { return center; } }

		internal override Vector3 ShapeExtents(Vector3 scale)
		{
			return SphereCollider.SphereExtents(radius, scale);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;

		// Forces wait for the next fixed step, as in Unity.
		private Vector3 pendingAcceleration;
		private Vector3 pendingVelocityChange;
		private Vector3 pendingAngularAcceleration;
		private Vector3 pendingAngularChange;
		private Collider contact;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: pendingAcceleration += force / mass; break;
			case ForceMode.Acceleration: pendingAcceleration += force; break;
			case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
			case ForceMode.VelocityChange: pendingVelocityChange += force; break;
			}
		}

		/// The inertia is taken as the mass.
		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: pendingAngularAcceleration += torque / mass; break;
			case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
			case ForceMode.Impulse: pendingAngularChange += torque / mass; break;
			case ForceMode.VelocityChange: pendingAngularChange += torque; break;
			}
		}

		protected internal override void EngineFixedStep(float dt)
		{
			Vector3 acc = pendingAcceleration, dv = pendingVelocityChange;
			Vector3 angAcc = pendingAngularAcceleration, dw = pendingAngularChange;
			pendingAcceleration = pendingVelocityChange = Vector3.zero;
			pendingAngularAcceleration = pendingAngularChange = Vector3.zero;
			if (isKinematic) {
				contact = null;
				return;
			}
			DriveWheels(dt);
			velocity += dv + acc * dt;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Math.Max(0f, 1f - drag * dt);
			angularVelocity += dw + angAcc * dt;
			angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);

			Transform t = transform;
			if (angularVelocity.sqrMagnitude > 0f) {
				float degrees = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				t.rotation = Quaternion.AngleAxis(degrees, angularVelocity.normalized) * t.rotation;
			}
			MoveAndLand(velocity * dt);
		}

		/// The enabled non-trigger colliders that belong to this body, as one box.
		bool BodyBounds(out Bounds box, out Collider bottom)
		{
			box = new Bounds();
			bottom = null;
			bool any = false;
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>(false)) {
				if (!c.isLive || c.isTrigger || c.attachedRigidbody != this)
					continue;
				Bounds b = c.WorldBounds();
				if (!any) {
					box = b;
					bottom = c;
				} else {
					if (b.min.y < box.min.y)
						bottom = c;
					box.Encapsulate(b);
				}
				any = true;
			}
			return any;
		}

		void MoveAndLand(Vector3 delta)
		{
			Transform t = transform;
			Vector3 start = t.position;
			Bounds before, after;
			Collider own;
			bool solid = BodyBounds(out before, out own);
			t.position = start + delta;
			// Without a solid collider the body collides with nothing, as in Unity.
			if (!solid) {
				contact = null;
				return;
			}
			BodyBounds(out after, out own);
			float top;
			Collider ground = Physics.FindGround(before, after, c => c.attachedRigidbody == this, out top);
			if (ground == null || velocity.y > 0f) {
				contact = null;
				return;
			}
			Vector3 p = t.position;
			if (Math.Abs(before.min.y - top) <= Physics.RestTolerance)
				p.y = start.y;
			else
				p.y += top - after.min.y;
			t.position = p;
			Vector3 impact = velocity;
			velocity.y = 0f;
			if (contact == ground)
				return;
			contact = ground;
			// Lands: both objects hear of it once.
			Collision mine = new Collision(ground, ground.attachedRigidbody, impact);
			Collision theirs = new Collision(own, this, -impact);
			gameObject.SendMessage("OnCollisionEnter", mine, SendMessageOptions.DontRequireReceiver);
			if (ground.gameObject != gameObject)
				ground.gameObject.SendMessage("OnCollisionEnter", theirs, SendMessageOptions.DontRequireReceiver);
		}

		/// Wheels turn torque into forward speed and steering into heading; sideways speed is lost (grip).
		void DriveWheels(float dt)
		{
			if (contact == null)
				return;
			float motor = 0f, brake = 0f;
			WheelCollider steerer = null;
			bool any = false;
			foreach (WheelCollider w in gameObject.GetComponentsInChildren<WheelCollider>(false)) {
				if (!w.isLive || w.attachedRigidbody != this)
					continue;
				any = true;
				motor += w.motorTorque;
				brake += Math.Abs(w.brakeTorque);
				if (steerer == null || Math.Abs(w.steerAngle) > Math.Abs(steerer.steerAngle))
					steerer = w;
			}
			if (!any)
				return;
			Transform t = transform;
			Vector3 forward = t.forward;
			forward.y = 0f;
			if (forward.sqrMagnitude < 1e-8f)
				return;
			forward = forward.normalized;
			float speed = Vector3.Dot(velocity, forward);
			speed += motor / mass * dt;
			float stop = brake / mass * dt;
			if (float.IsInfinity(stop) || stop >= Math.Abs(speed))
				speed = 0f;
			else
				speed -= Math.Sign(speed) * stop;
			float steer = Mathf.Clamp(steerer.steerAngle, -80f, 80f);
			if (steer != 0f && speed != 0f) {
				// Bicycle model: yaw rate = speed * tan(steer) / distance from the wheel to the body's pivot.
				Vector3 local = t.InverseTransformPoint(steerer.transform.TransformPoint(steerer.center));
				float length = Math.Max(Math.Abs(local.z), 1f);
				float yaw = speed * dt * (float)Math.Tan(steer * Mathf.Deg2Rad) / length * Mathf.Rad2Deg;
				Quaternion turn = Quaternion.AngleAxis(yaw, Vector3.up);
				t.rotation = turn * t.rotation;
				forward = turn * forward;
			}
			velocity = forward * speed + new Vector3(0f, velocity.y, 0f);
		}
	}

	public struct RaycastHit
	{
		private Vector3 hitPoint;
		private Vector3 hitNormal;
		private float hitDistance;
		private Collider hitCollider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			hitPoint = point;
			hitNormal = normal;
			hitDistance = distance;
			hitCollider = collider;
		}

		public Vector3 point { get { return hitPoint; } set { hitPoint = value; } }
		public Vector3 normal { get { return hitNormal; } set { hitNormal = value; } }
		public float distance { get { return hitDistance; } set { hitDistance = value; } }
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
		public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
	}

	/// What OnCollisionEnter receives: the other side of the contact.
	public class Collision
	{
		private Collider otherCollider;
		private Rigidbody otherBody;

		internal Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity)
		{
			otherCollider = collider;
			otherBody = rigidbody;
			this.relativeVelocity = relativeVelocity;
		}

		public Vector3 relativeVelocity { get; private set; }
		public Collider collider { get { return otherCollider; } }
		public Rigidbody rigidbody { get { return otherBody; } }
		public GameObject gameObject { get { return otherCollider != null ? otherCollider.gameObject : (otherBody != null ? otherBody.gameObject : null); } }
		public Transform transform { get { GameObject go = gameObject; return go != null ? go.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// The project's layer collision matrix (set by the host, as the project's physics settings): colliders on
		// two layers marked here never touch: they get no trigger messages and a character controller passes through.
		static readonly bool[,] ignoredLayers = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignoredLayers[layer1, layer2] = ignore;
			ignoredLayers[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers[layer1, layer2];
		}

		/// How close a bottom must be to a surface to count as standing on it.
		internal const float RestTolerance = 1e-3f;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in Cast(ray.origin, ray.direction, maxDistance, layerMask)) {
				if (!found || h.distance < hitInfo.distance)
					hitInfo = h;
				found = true;
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		/// Every collider the ray meets, in the colliders' creation order (Unity does not sort either).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
		}

		/// Colliders whose bounds touch the sphere (Unity 4 also tests bounding volumes only).
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders()) {
				if (!InMask(c, layerMask))
					continue;
				if (c.WorldBounds().SqrDistance(position) <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0;
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Engine.FindComponents<Collider>())
				if (c.isLive)
					live.Add(c);
			return live;
		}

		/// Ray against each collider's box (slab test); a ray starting inside a box does not hit it.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f)
				return hits;
			Vector3 d = direction.normalized;
			foreach (Collider c in LiveColliders()) {
				if (!InMask(c, layerMask))
					continue;
				Bounds b = c.WorldBounds();
				Vector3 lo = b.min, hi = b.max;
				float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs(d[i]) < 1e-12f) {
						if (origin[i] < lo[i] || origin[i] > hi[i])
							miss = true;
						continue;
					}
					float t1 = (lo[i] - origin[i]) / d[i], t2 = (hi[i] - origin[i]) / d[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tMin) { tMin = t1; axis = i; }
					if (t2 < tMax) tMax = t2;
					if (tMin > tMax) miss = true;
				}
				if (miss || axis < 0 || tMin < 0f || tMin > maxDistance)
					continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0f ? -1f : 1f;
				Vector3 point = origin + d * tMin;
				// The hit lies on the face exactly.
				point[axis] = d[axis] > 0f ? lo[axis] : hi[axis];
				hits.Add(new RaycastHit(point, normal, tMin, c));
			}
			return hits;
		}

		/// The highest non-trigger collider under a mover that went from before to after: its top lies
		/// at or below the mover's centre before the move and at or above its bottom after it.
		internal static Collider FindGround(Bounds before, Bounds after, Func<Collider, bool> ignore, out float top)
		{
			top = float.NegativeInfinity;
			Collider best = null;
			Vector3 lo = after.min, hi = after.max;
			foreach (Collider c in LiveColliders()) {
				if (c.isTrigger || ignore(c))
					continue;
				Bounds b = c.WorldBounds();
				Vector3 blo = b.min, bhi = b.max;
				if (lo.x >= bhi.x || hi.x <= blo.x || lo.z >= bhi.z || hi.z <= blo.z)
					continue;
				float surface = bhi.y;
				if (surface > before.center.y || surface < lo.y - RestTolerance)
					continue;
				if (best == null || surface > top) {
					best = c;
					top = surface;
				}
			}
			return best;
		}

		/// The world boxes of the live non-trigger colliders that a mover on that layer runs into: not those that ignore
		/// picks, nor those whose layer is set to ignore layer.
		internal static List<Bounds> Solids(int layer, Func<Collider, bool> ignore)
		{
			List<Bounds> solids = new List<Bounds>();
			foreach (Collider c in LiveColliders())
				if (!c.isTrigger && !ignore(c) && !ignoredLayers[layer, c.gameObject.layer])
					solids.Add(c.WorldBounds());
			return solids;
		}

		/// How far a box may go along x (0) or z (2) before one of the solids in its way stops it at its face. None stops
		/// it whose top is at or below stepTop (it steps onto those) or that it is already inside.
		internal static float Sweep(Bounds box, int axis, float distance, float stepTop, List<Bounds> solids)
		{
			int side = 2 - axis;
			foreach (Bounds b in solids) {
				if (b.max.y <= stepTop || b.min.y >= box.max.y || box.min[side] >= b.max[side] - RestTolerance || box.max[side] <= b.min[side] + RestTolerance)
					continue;
				if (distance > 0f && box.max[axis] <= b.min[axis] + RestTolerance)
					distance = Math.Min(distance, Math.Max(0f, b.min[axis] - box.max[axis]));
				else if (distance < 0f && box.min[axis] >= b.max[axis] - RestTolerance)
					distance = Math.Max(distance, Math.Min(0f, b.max[axis] - box.min[axis]));
			}
			return distance;
		}

		// Trigger pairs touching after the last step, in the order they began.
		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		/// Once per fixed step (after the bodies move, before FixedUpdate): OnTriggerEnter on the first step
		/// two colliders overlap, OnTriggerStay while they do, OnTriggerExit when they part. As in Unity,
		/// one of them must be a trigger and one must have a Rigidbody or be a CharacterController, and a
		/// collider that is disabled, destroyed or deactivated inside a trigger gets no OnTriggerExit.
		internal static void Step(float fixedDeltaTime)
		{
			List<Collider> live = LiveColliders();
			List<Bounds> boxes = new List<Bounds>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in live) {
				boxes.Add(c.WorldBounds());
				bodies.Add(c.attachedRigidbody);
			}
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]))
						continue;
					if (ignoredLayers[a.gameObject.layer, b.gameObject.layer])
						continue;
					bool moving = bodies[i] != null || bodies[j] != null || a is CharacterController || b is CharacterController;
					if (!moving || !boxes[i].Intersects(boxes[j]))
						continue;
					now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}

			List<KeyValuePair<Collider, Collider>> before = touching;
			List<KeyValuePair<Collider, Collider>> kept = new List<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> started = new List<KeyValuePair<Collider, Collider>>();
			foreach (KeyValuePair<Collider, Collider> p in now) {
				if (IndexOf(before, p) >= 0)
					kept.Add(p);
				else
					started.Add(p);
			}
			List<KeyValuePair<Collider, Collider>> next = new List<KeyValuePair<Collider, Collider>>();
			foreach (KeyValuePair<Collider, Collider> p in before) {
				if (IndexOf(now, p) >= 0)
					continue;
				// Parted while both stay live; a collider switched off or gone leaves silently.
				if (p.Key.isLive && p.Value.isLive)
					Tell("OnTriggerExit", p);
			}
			foreach (KeyValuePair<Collider, Collider> p in kept) {
				if (p.Key.isLive && p.Value.isLive) {
					next.Add(p);
					Tell("OnTriggerStay", p);
				}
			}
			foreach (KeyValuePair<Collider, Collider> p in started) {
				// A handler earlier this step may have switched one of them off.
				if (p.Key.isLive && p.Value.isLive) {
					next.Add(p);
					Tell("OnTriggerEnter", p);
				}
			}
			touching = next;
		}

		static int IndexOf(List<KeyValuePair<Collider, Collider>> pairs, KeyValuePair<Collider, Collider> p)
		{
			for (int i = 0; i < pairs.Count; i++) {
				KeyValuePair<Collider, Collider> q = pairs[i];
				if ((ReferenceEquals(q.Key, p.Key) && ReferenceEquals(q.Value, p.Value)) || (ReferenceEquals(q.Key, p.Value) && ReferenceEquals(q.Value, p.Key)))
					return i;
			}
			return -1;
		}

		static void Tell(string message, KeyValuePair<Collider, Collider> p)
		{
			Collider a = p.Key, b = p.Value;
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
