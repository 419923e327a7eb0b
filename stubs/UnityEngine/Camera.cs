// Stand-in for Unity's Camera: Camera.main and a pinhole (or orthographic) mapping between world and
// screen (Screen.width x Screen.height pixels, origin bottom left), consistent both ways. No rendering.
using System;
using System.Linq;

namespace UnityEngine
{
	public partial class Camera
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main => Host.SceneObjects()
			.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
			.SelectMany(g => g.components.OfType<Camera>())
			.FirstOrDefault(c => !c.destroyed && c.enabled);

		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

		/// <summary>Half the view's height and width at one unit of depth (or the orthographic half sizes).</summary>
		Vector2 HalfView()
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		/// <summary>Screen pixels (x, y) and the depth along the camera's forward (z) of a world point.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView();
			float scale = orthographic ? 1f : v.z;
			if (scale == 0f) scale = 1e-6f;
			float nx = v.x / (scale * half.x), ny = v.y / (scale * half.y);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, v.z);
		}
		/// <summary>The world point at screen pixels (x, y) and depth z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView();
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			float scale = orthographic ? 1f : position.z;
			Vector3 v = new Vector3(nx * half.x * scale, ny * half.y * scale, position.z);
			return transform.position + transform.rotation * v;
		}
		/// <summary>The ray from the near plane through screen pixels (x, y).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
