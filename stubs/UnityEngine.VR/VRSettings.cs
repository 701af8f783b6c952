// Stand-in for Unity's VR settings (UnityEngine.VR).
namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static bool showDeviceView = true;
	}
}
