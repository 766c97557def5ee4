// Stand-in for the Unity engine (the game's host): cameras with a perspective (or orthographic)
// projection for the world, viewport and screen conversions, and frustum tests. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public float depth;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		/// <summary>
		/// Read-only in this stub and always the screen's width over its height, unlike Unity,
		/// where aspect can also be set and then keeps the set value until ResetAspect is called.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The camera rendering now: the host renders with the deepest enabled camera.</summary>
		public static Camera current { get { return allCameras.OrderBy(c => c.depth).LastOrDefault(); } }
		public static Camera[] allCameras { get { return Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

		float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hw, hh;
			if (orthographic) { hh = orthographicSize; hw = hh * aspect; }
			else { hh = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z * TanHalf; hw = hh * aspect; }
			return new Vector3((l.x / hw + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = orthographic ? orthographicSize : v.z * TanHalf, hw = hh * aspect;
			Vector3 l = new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		/// <summary>The ray from the near plane through a screen point to the far plane.</summary>
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s), near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane)) - near);
		}
	}

	public static class GeometryUtility
	{
		/// <summary>Left, right, bottom, top, near and far planes, their normals pointing inside.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera cam)
		{
			float n = cam.nearClipPlane, f = cam.farClipPlane;
			Func<float, float, float, Vector3> at = (x, y, z) => cam.ViewportToWorldPoint(new Vector3(x, y, z));
			Vector3 inside = at(0.5f, 0.5f, (n + f) * 0.5f);
			Plane[] planes = {
				Through(at(0, 0, n), at(0, 1, n), at(0, 0, f), inside),
				Through(at(1, 0, n), at(1, 1, n), at(1, 0, f), inside),
				Through(at(0, 0, n), at(1, 0, n), at(0, 0, f), inside),
				Through(at(0, 1, n), at(1, 1, n), at(0, 1, f), inside),
				new Plane(cam.transform.forward, at(0.5f, 0.5f, n)),
				new Plane(-cam.transform.forward, at(0.5f, 0.5f, f)),
			};
			return planes;
		}
		static Plane Through(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Plane p = new Plane(Vector3.Cross(b - a, c - a), a);
			return p.GetDistanceToPoint(inside) < 0 ? new Plane(-p.normal, a) : p;
		}
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 v = new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z);
				if (p.GetDistanceToPoint(v) < 0) return false;
			}
			return true;
		}
	}
}
