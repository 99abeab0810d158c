// Stand-in for Unity's Camera and colliders (UnityEngine): viewport and screen maths from the camera's transform, ray against a box; no rendering, no physics engine.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// The first enabled camera of an active object tagged (or named) MainCamera, else the first such camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.objects)
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam == null || !cam.enabled) continue;
					if (go.tag == "MainCamera" || go.name == "MainCamera" || go.name == "Main Camera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 local = new Vector3((position.x * 2 - 1) * halfHeight * aspect, (position.y * 2 - 1) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// Screen position in pixels, origin at the bottom left.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = new Vector3(position.x / Screen.width, position.y / Screen.height, nearClipPlane);
			Vector3 origin = ViewportToWorldPoint(viewport);
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}

	public class Collider : Component
	{
		bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The ray against the box (center, size) in the collider's space, so rotation and scale count.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 o = transform.ToLocal(ray.origin);
			Vector3 d = transform.ToLocal(ray.origin + ray.direction) - o;
			float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
			float[] min = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
			float[] max = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
			double near = double.NegativeInfinity, far = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-9)
				{
					if (origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				double t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			if (near < 0 || near > distance) return false;
			hitInfo.distance = (float)near;
			hitInfo.point = ray.GetPoint((float)near);
			hitInfo.collider = this;
			return true;
		}
	}
}
