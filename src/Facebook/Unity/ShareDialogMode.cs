/*
 * Share dialog modes, with AUTOMATIC at zero and so the default.
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
