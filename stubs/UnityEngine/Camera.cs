// Stand-in for UnityEngine.Camera: orthographic/perspective projection over the full Screen; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_Aspect = -1;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public float aspect
		{
			get => m_Aspect > 0 ? m_Aspect : (float)Screen.width / Math.Max(1, Screen.height);
			set => m_Aspect = value;
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.m_Components)
							if (c is Camera cam && cam.enabled && cam.IsAlive) return cam;
				return null;
			}
		}

		// Half height of the view at view depth z.
		float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * z;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			var local = new Vector3((2f * p.x / Screen.width - 1f) * h * aspect, (2f * p.y / Screen.height - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0) h = 1e-6f;
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		/// <summary>
		/// In this stub it returns false and renders nothing, unlike Unity, which renders the faces
		/// that faceMask selects into the cubemap and returns true on success.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap, int faceMask = 63) => false;
	}
}
