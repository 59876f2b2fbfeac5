// Engine stand-in, not Unity: 2D bodies and colliders, and the physics step that the host's frame runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float mass = 1, gravityScale = 1, drag;
		Vector2 currentVelocity, force;
		internal bool sleeping;

		/// <summary>Setting a non-zero velocity wakes the body.</summary>
		public Vector2 velocity
		{
			get { return currentVelocity; }
			set
			{
				currentVelocity = value;
				if (value != Vector2.zero)
					sleeping = false;
			}
		}

		public void AddForce(Vector2 added)
		{
			force += added;
			sleeping = false;
		}

		/// <summary>Stops the body until WakeUp, an AddForce or a non-zero velocity.</summary>
		public void Sleep()
		{
			sleeping = true;
			currentVelocity = force = Vector2.zero;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		internal void Integrate(float dt)
		{
			currentVelocity += (new Vector2(0, -Physics2D.gravity * gravityScale) + force / mass) * dt;
			currentVelocity = currentVelocity / (1 + drag * dt);
			force = Vector2.zero;
			transform.position += (Vector3)(currentVelocity * dt);
		}
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal Vector2 HalfSize()
		{
			Vector3 scale = transform.lossyScale;
			return new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) / 2;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius()
		{
			Vector3 scale = transform.lossyScale;
			return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
		}
	}

	internal static class Physics2D
	{
		/// <summary>
		/// Gravity is a fixed downward 9.81 here, scaled by each body's gravityScale, while Unity's
		/// Physics2D.gravity is a settable vector.
		/// </summary>
		public const float gravity = 9.81f;
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		/// <summary>
		/// Moves each awake body, pushes its box out of the solid boxes it went into (its velocity into them
		/// is lost), then sends OnTriggerEnter2D(the body's collider) to each trigger's object that a body's
		/// box has just started to overlap.
		/// </summary>
		internal static void Step(float dt)
		{
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject go in Host.objects)
			{
				if (go.activeInHierarchy)
				{
					bodies.AddRange(go.components.FindAll(c => c is Rigidbody2D).ConvertAll(c => (Rigidbody2D)c));
					colliders.AddRange(go.components.FindAll(c => c is Collider2D).ConvertAll(c => (Collider2D)c));
				}
			}
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			foreach (Rigidbody2D body in bodies)
			{
				BoxCollider2D box = body.GetComponent<BoxCollider2D>();
				if (!body.sleeping)
				{
					body.Integrate(dt);
					foreach (Collider2D solid in colliders)
					{
						if (solid is BoxCollider2D && !solid.isTrigger && solid.gameObject != body.gameObject)
							PushOut(body, box, (BoxCollider2D)solid);
					}
				}
				foreach (Collider2D trigger in colliders)
				{
					if (trigger.isTrigger && Overlaps(box, trigger))
						now.Add(new KeyValuePair<Collider2D, Collider2D>(box, trigger));
				}
			}
			// Only MonoBehaviours on the trigger's own object get OnTriggerEnter2D here, with the
			// moving body's box as argument; Unity also sends it to the other collider's object.
			// Only boxes block here, and no OnTriggerStay2D or OnTriggerExit2D is sent.
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
			{
				if (!touching.Contains(pair) && pair.Key.gameObject.activeInHierarchy && pair.Value.gameObject.activeInHierarchy)
				{
					foreach (Component component in pair.Value.gameObject.components.ToArray())
					{
						if (component is MonoBehaviour)
							Host.Send(component, "OnTriggerEnter2D", pair.Key);
					}
				}
			}
			touching = now;
		}

		static void PushOut(Rigidbody2D body, BoxCollider2D box, BoxCollider2D solid)
		{
			Vector2 gap = (Vector2)(body.transform.position - solid.transform.position);
			Vector2 reach = box.HalfSize() + solid.HalfSize();
			float overlapX = reach.x - Math.Abs(gap.x), overlapY = reach.y - Math.Abs(gap.y);
			if (overlapX <= 0 || overlapY <= 0)
				return;
			Vector2 velocity = body.velocity;
			if (overlapX < overlapY)
			{
				body.transform.position += new Vector3(Math.Sign(gap.x) * overlapX, 0, 0);
				if (velocity.x * gap.x < 0)
					velocity.x = 0;
			}
			else
			{
				body.transform.position += new Vector3(0, Math.Sign(gap.y) * overlapY, 0);
				if (velocity.y * gap.y < 0)
					velocity.y = 0;
			}
			body.velocity = velocity;
		}

		static bool Overlaps(BoxCollider2D box, Collider2D other)
		{
			Vector2 half = box.HalfSize();
			Vector2 gap = (Vector2)(other.transform.position - box.transform.position);
			if (other is CircleCollider2D)
			{
				// The nearest point of the box to the circle's centre lies within the radius.
				Vector2 nearest = new Vector2(Mathf.Clamp(gap.x, -half.x, half.x), Mathf.Clamp(gap.y, -half.y, half.y));
				return (gap - nearest).magnitude <= ((CircleCollider2D)other).WorldRadius();
			}
			Vector2 reach = half + ((BoxCollider2D)other).HalfSize();
			return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y;
		}
	}
}
