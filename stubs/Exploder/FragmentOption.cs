// Stand-in for the Exploder asset's FragmentOption: fragment settings, kept but unused as there are no fragments.
namespace Exploder
{
	public class FragmentOption
	{
		public float MaxVelocity;
		public float MaxAngularVelocity;
		public bool UseGravity;
	}
}
