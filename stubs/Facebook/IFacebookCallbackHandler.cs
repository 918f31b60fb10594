// Stand-in for the Facebook SDK's IFacebookCallbackHandler: the empty base of src's IMobileFacebookCallbackHandler.
namespace Facebook.Unity
{
	internal interface IFacebookCallbackHandler
	{
	}
}
