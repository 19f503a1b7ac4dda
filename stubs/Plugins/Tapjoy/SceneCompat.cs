// Stand-in for the Tapjoy SDK's scene snapshot (TapjoyUnity.Internal.UnityCompat.SceneCompat).
namespace TapjoyUnity.Internal.UnityCompat
{
	public struct SceneCompat
	{
		readonly bool isValid;
		readonly int buildIndex;
		readonly string name;
		readonly string path;

		public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
		{
			this.isValid = isValid;
			this.buildIndex = buildIndex;
			this.name = name;
			this.path = path;
		}

		public override string ToString()
		{
			return name + " (" + buildIndex + ", " + path + (isValid ? "" : ", invalid") + ")";
		}
	}
}
