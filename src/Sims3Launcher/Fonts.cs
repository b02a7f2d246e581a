/*
 * Font faces numbered implicitly from 0 to 12 in declaration order.
 */
namespace Sims3Launcher
{
	public enum Fonts
	{
		HelveticaRoundedBold,
		HelveticaRoundedBlack,
		HelveticaNeueMedium,
		TChinese,
		SChinese,
		Korean,
		Thai,
		Japanese,
		Trebuchet,
		MyriadProBold,
		MyriadProRegular,
		MyriadProSemibold,
		SavaProSemibold
	}
}
