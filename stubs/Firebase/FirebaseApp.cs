// Stand-in for Firebase's app setup: the dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
