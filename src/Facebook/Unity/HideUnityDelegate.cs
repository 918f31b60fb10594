/*
 * Callback given a flag telling whether Unity is being shown.
 */
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
