// Stand-in for the Tapjoy SDK's TapjoyFunc delegates.
namespace TapjoyUnity
{
	public delegate TResult TapjoyFunc<TResult>();

	public delegate TResult TapjoyFunc<T, TResult>(T arg);
}
