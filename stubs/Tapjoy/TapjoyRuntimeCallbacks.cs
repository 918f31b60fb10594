// Stand-in for the Tapjoy SDK's TapjoyRuntimeCallbacks: the base of src's TapjoyCallbacksSample.
namespace TapjoyUnity
{
	public class TapjoyRuntimeCallbacks
	{
		public virtual string GetFyberUserId()
		{
			return null;
		}
	}
}
