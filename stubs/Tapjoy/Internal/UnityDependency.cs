// Stand-in for the Tapjoy SDK's UnityDependency: holds the engine hooks src's TapjoyUnityInit hands over; the
// scene notices do nothing.
namespace TapjoyUnity.Internal
{
	public static class UnityDependency
	{
		public static TapjoyFunc<int> sceneCount;
		public static TapjoyFunc<int, object> GetSceneAt;
		public static TapjoyFunc<object, string> ToJson;

		public static void OnSceneLoaded(object scene, int buildIndex, string name, string path, int loadSceneMode)
		{
		}

		public static void OnSceneUnloaded(object scene, int buildIndex, string name, string path)
		{
		}
	}
}
