/// <summary>
/// Background layer of a parallax scroller.
/// </summary>
public enum ParallaxTypes
{
	PT_FarLayer = 0,
	PT_MiddleLayer = 1,
	PT_NearLayer = 2,
}
