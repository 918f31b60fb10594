/*
 * Platforms the Facebook Unity layer tells apart, with Unknown at zero as the default.
 */
namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}
