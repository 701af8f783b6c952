// Stand-in for Unity's scene module (UnityEngine.SceneManagement): only the namespace is used.
namespace UnityEngine.SceneManagement
{
	internal static class SceneManagementNamespace { }
}
