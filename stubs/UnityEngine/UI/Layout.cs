// Stand-in for UnityEngine.UI Mask and GridLayoutGroup: settings only, nothing is drawn or laid out.
namespace UnityEngine.UI
{
	public class Mask : MonoBehaviour
	{
		internal override void OnAdded() { RectTransform.Ensure(gameObject); base.OnAdded(); }
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

		internal override void OnAdded() { RectTransform.Ensure(gameObject); base.OnAdded(); }
	}
}
