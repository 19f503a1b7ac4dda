// Stand-in for UnityEngine.Camera (orthographic projection onto the 720x1280 Screen).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>
		/// Always orthographic here, unlike Unity, which projects by perspective unless
		/// orthographic is set.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 view = new Vector3((position.x / Screen.width * 2f - 1f) * HalfWidth, (position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * view;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((view.x / HalfWidth + 1f) * 0.5f * Screen.width, (view.y / orthographicSize + 1f) * 0.5f * Screen.height, view.z);
		}
	}
}
