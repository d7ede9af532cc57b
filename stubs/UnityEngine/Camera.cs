// Stand-in for Unity's UnityEngine.Camera (not the real engine): a perspective projection, 60 degrees vertical, screen-sized.
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Color backgroundColor = Color.black;

		public static Camera main {
			get {
				return Frames.objects.ToArray().Where(g => g.activeInHierarchy)
					.SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);
			}
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float Tan { get { return Mathf.Tan(30 * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = pixelHeight * 0.5f, scale = h / (v.z * Tan);
			return new Vector3(pixelWidth * 0.5f + v.x * scale, h + v.y * scale, v.z);
		}

		public Ray ScreenPointToRay(Vector3 s) {
			float h = pixelHeight * 0.5f;
			Vector3 v = new Vector3((s.x - pixelWidth * 0.5f) / h * Tan, (s.y - h) / h * Tan, 1);
			return new Ray(transform.position, transform.rotation * v);
		}
	}
}
