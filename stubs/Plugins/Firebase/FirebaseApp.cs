// Stand-in for the Firebase Unity SDK's app core (Firebase.FirebaseApp, Firebase.DependencyStatus).
// Nothing is missing here, so the dependency check answers Available.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
	}

	public static class FirebaseApp
	{
		public static DependencyStatus CheckDependencies()
		{
			return DependencyStatus.Available;
		}

		public static Task<DependencyStatus> FixDependenciesAsync()
		{
			return Task.FromResult(CheckDependencies());
		}
	}
}
