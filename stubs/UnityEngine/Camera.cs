// Stand-in for Unity's Camera: a real perspective projection over the fixed Screen; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Read-only and fixed at Unity's default of 60 here; Unity's can be set.
		/// </summary>
		public float fieldOfView { get; } = 60f;
		public float nearClipPlane { get; } = 0.3f;
		public Rect rect { get; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		// The first enabled camera tagged "MainCamera" among the active ones, else the first enabled camera.
		public static Camera main
		{
			get
			{
				List<Camera> cams = Object.FindAllActive<Camera>();
				cams.RemoveAll(c => !c.enabled);
				Camera tagged = cams.Find(c => c.CompareTag("MainCamera"));
				// Falls back to any enabled camera here; Unity gives null when no enabled camera
				// is tagged MainCamera.
				return tagged != null ? tagged : cams.Count > 0 ? cams[0] : null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		/// <summary>
		/// Draws nothing; Unity renders the camera's view at once into its target.
		/// </summary>
		public void Render()
		{
		}

		// Half extents of the view at one unit in front of the camera.
		Vector2 HalfView
		{
			get
			{
				float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView;
			return new Vector3((p.x / p.z / half.x + 1f) * 0.5f, (p.y / p.z / half.y + 1f) * 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView;
			Vector3 p = new Vector3((position.x * 2f - 1f) * half.x * position.z, (position.y * 2f - 1f) * half.y * position.z, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		// From the near plane through the point, as Unity does.
		Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
