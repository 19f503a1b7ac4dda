// Stand-in for UnityEngine.RectTransform (anchors and pivot at the centre, so anchoredPosition is
// the local x/y), RectTransformUtility, Canvas and CanvasGroup.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		Vector2 size = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get { return size; } set { size = value; } }

		/// <summary>UI components live on a RectTransform: give the object one if it has a plain Transform.</summary>
		internal static void Ensure(GameObject go)
		{
			if (!(go.transform is RectTransform))
				go.AddComponent<RectTransform>();
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>Where the ray through the screen point (along the camera's view, or straight into
		/// the screen without a camera) meets the plane of rect.</summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Vector3 origin = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			Vector3 dir = cam == null ? Vector3.forward : cam.transform.forward;
			Vector3 normal = rect.forward;
			float denom = Vector3.Dot(dir, normal);
			if (Mathf.Abs(denom) < 1e-6f)
			{
				worldPoint = Vector3.zero;
				return false;
			}
			worldPoint = origin + dir * (Vector3.Dot(rect.position - origin, normal) / denom);
			return true;
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }

		internal override void OnAdded() { RectTransform.Ensure(gameObject); base.OnAdded(); }
	}

	public class CanvasGroup : Behaviour
	{
		float a = 1f;

		public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
	}
}
