// Stands in for the Unity engine's physics: bodies keep their velocities, which forces change as
// their ForceMode says, and colliders and joints hold their settings. There is no simulation:
// nothing moves a body, and contacts, joint breaks and wheel contact are the host's to report.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5,
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		private float maxAngularVelocity = 7;

		public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; }

		// The change in velocity that a force applied for one physics step makes.
		private Vector3 Change(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force)
				return force * Time.fixedDeltaTime / mass;
			if (mode == ForceMode.Acceleration)
				return force * Time.fixedDeltaTime;
			if (mode == ForceMode.Impulse)
				return force / mass;
			return force;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode) { velocity += Change(transform.rotation * force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity += Change(torque, mode);
			if (angularVelocity.magnitude > maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.rotation * torque, mode); }

		// Off the centre of mass a force also turns the body.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			velocity += Change(force, mode);
			AddTorque(Vector3.Cross(position - (transform.position + transform.rotation * centerOfMass), force), mode);
		}

		// The push falls off linearly to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			if (away.magnitude < explosionRadius)
				velocity += Change(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius), ForceMode.Force);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class CharacterController : Collider
	{
		public bool detectCollisions = true;
		private float fallSpeed;

		public void Move(Vector3 motion) { transform.position += motion; }

		// Moves at the speed's x and z for this frame while gravity pulls it down onto the ground,
		// flat at height 0; says whether it stands on the ground.
		public bool SimpleMove(Vector3 speed)
		{
			fallSpeed -= 9.81f * Time.deltaTime;
			Vector3 position = transform.position + new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime;
			if (position.y <= 0) {
				position.y = 0;
				fallSpeed = 0;
			}
			transform.position = position;
			return position.y == 0;
		}
	}

	// isGrounded and rpm are the physics' output, so the host sets them.
	public class WheelCollider : Collider
	{
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public bool isGrounded;
		public float rpm;
	}

	public struct JointLimits
	{
		public float min;
		public float max;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = Mathf.Infinity;
		public Vector3 axis = new Vector3(1, 0, 0);
	}

	public class FixedJoint : Joint { }

	public class HingeJoint : Joint
	{
		public JointLimits limits;
		public bool useLimits;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		internal static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { Set(ignored, collider1, collider2, ignore); }

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { return ignored.Contains((collider1, collider2)); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { Set(ignoredLayers, layer1, layer2, ignore); }

		// Pairs are kept both ways round.
		private static void Set<T>(HashSet<(T, T)> pairs, T a, T b, bool ignore)
		{
			if (ignore) {
				pairs.Add((a, b));
				pairs.Add((b, a));
			} else {
				pairs.Remove((a, b));
				pairs.Remove((b, a));
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains((layer1, layer2)); }
	}
}
