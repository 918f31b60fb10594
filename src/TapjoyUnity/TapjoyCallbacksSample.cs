using TapjoyUnity;


namespace TapjoyUnity
{
    /// <summary>
    /// This is a sample implementation for the TapjoyRuntimeCallbacks class.  You can
    /// opt to inherit from TapjoyRuntimeCallbacks or just copy and paste this code to your
    /// own implementation.
    /// </summary>
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {	
		/// <summary>
		/// Needs no setup; members not overridden here keep the TapjoyRuntimeCallbacks behaviour.
		/// </summary>
		public TapjoyCallbacksSample()
		{

		}

        /// <summary>
        /// Set your fyber user id here. Used with Fyber Publisher Plugin.
        /// Fyber Publisher plugin
        /// can be found at http://developer.tapjoy.com/sdk-integration-overview/fyber-unity-plugin/
        /// </summary>
        /// <returns>The user id</returns>
        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
