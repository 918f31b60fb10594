/*
 * Callback type with no parameters and no return value, for initialisation.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
