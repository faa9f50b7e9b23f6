/*
 * Mutable struct holding integer red, green and blue weights, set in constructor order.
 */
#pragma warning disable 1591
namespace OmniPageCSDK.CAPI
{
	public struct RGBWeights
	{
		public RGBWeights(int r, int g, int b)
		{
			red = r;
			green = g;
			blue = b;
		}
		public int red;
		public int green;
		public int blue;
	}
}
