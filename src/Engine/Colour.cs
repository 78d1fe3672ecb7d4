/*
 * Supplies a palette of named colours as static read-only properties on one class, each of which
 * builds a fresh ColourRGB, or in one case a ColourRGBA, from channel numbers written straight
 * into the getter. The first part gives base hues followed by numbered darker steps, where each
 * step multiplies the base's channels by a fixed factor. The middle part lists single named
 * colours sorted by their channel values. The last part passes whole numbers from 0 to 255 instead
 * of fractions between 0 and 1. Nothing is cached and no property reads another, so no state is
 * shared and the order of reads never matters.
 */
using Microsoft.Xna.Framework;
namespace Engine
{
	/// <summary>
	/// Colour holds only static getters in this code, with no fields or instance members, so
	/// callers read entries as Colour.Red and the like. It is not declared static, so an instance
	/// could be created, but that instance would carry nothing. Each getter evaluates a new
	/// expression, so two reads of the same name give two separate values, and changing one of them
	/// cannot affect what a later read returns. Adding a colour means adding one more getter of the
	/// same shape at the place its ordering calls for.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true , ApplyToMembers=false)]
	public class Colour
	{
		/// <summary>
		/// This is the only entry typed ColourRGBA and the only one given a fourth argument: the
		/// first three are 1.0 and the fourth is 0.0. Code that stores results in a ColourRGB
		/// variable gets a different type from this property than from every other one, so it
		/// cannot be swapped in blindly for one of the entries below.
		/// </summary>
		public static ColourRGBA Transparent{ get{ return new ColourRGBA(1.0F,1.0F,1.0F,0.0F); }}
		/// <summary>
		/// White heads a grey ladder in which one value is repeated in all three arguments, and
		/// each numbered step lowers that value: 1.0, then 0.8, 0.6, 0.4, 0.2 and 0.1. Since the
		/// three arguments stay equal at every step, each step keeps the same balance between
		/// channels and only gets darker.
		/// </summary>
		public static ColourRGB White{ get{ return new ColourRGB(1.0F,1.0F,1.0F); }}
		/// <summary>
		/// Steps 1 to 4 drop by 0.2 each, but step 5 is half of step 4 rather than another 0.2
		/// lower. A further 0.2 drop would give 0.0 in every argument, which is the same triple
		/// that Black passes, so the ladder would end on a copy.
		/// </summary>
		public static ColourRGB White1{ get{ return new ColourRGB(0.8F,0.8F,0.8F); }}
		public static ColourRGB White2{ get{ return new ColourRGB(0.6F,0.6F,0.6F); }}
		public static ColourRGB White3{ get{ return new ColourRGB(0.4F,0.4F,0.4F); }}
		public static ColourRGB White4{ get{ return new ColourRGB(0.2F,0.2F,0.2F); }}
		/// <summary>
		/// White5, at 0.1 in each argument, is the darkest grey ladder entry still above zero.
		/// Black, which follows, passes 0.0 three times and is not part of any numbered series.
		/// </summary>
		public static ColourRGB White5{ get{ return new ColourRGB(0.1F,0.1F,0.1F); }}
		public static ColourRGB Black{ get{ return new ColourRGB(0.0F,0.0F,0.0F); }}
		/// <summary>
		/// Red, Green, Blue, Yellow, Purple and Cyan all follow one six-entry pattern. The
		/// unnumbered base has its lit arguments at 1.0 and the rest at 0.0, and suffixes 1 to 5
		/// replace each 1.0 with 0.8, 0.6, 0.4, 0.2 and 0.1. Arguments that start at 0.0 stay at
		/// 0.0 on every step.
		/// </summary>
		public static ColourRGB Red{ get{ return new ColourRGB(1.0F,0.0F,0.0F); }}
		public static ColourRGB Red1{ get{ return new ColourRGB(0.8F,0.0F,0.0F); }}
		public static ColourRGB Red2{ get{ return new ColourRGB(0.6F,0.0F,0.0F); }}
		/// <summary>
		/// Red3 traced: the first argument is 1.0 × 0.4 = 0.4, while the second and third stay 0.0
		/// because a zero times any factor is still zero.
		/// </summary>
		public static ColourRGB Red3{ get{ return new ColourRGB(0.4F,0.0F,0.0F); }}
		public static ColourRGB Red4{ get{ return new ColourRGB(0.2F,0.0F,0.0F); }}
		public static ColourRGB Red5{ get{ return new ColourRGB(0.1F,0.0F,0.0F); }}
		/// <summary>
		/// Green lights only the second argument, where Red lit only the first. Its numbered steps
		/// lower that one argument in the usual 0.8, 0.6, 0.4, 0.2, 0.1 sequence.
		/// </summary>
		public static ColourRGB Green{ get{ return new ColourRGB(0.0F,1.0F,0.0F); }}
		public static ColourRGB Green1{ get{ return new ColourRGB(0.0F,0.8F,0.0F); }}
		public static ColourRGB Green2{ get{ return new ColourRGB(0.0F,0.6F,0.0F); }}
		public static ColourRGB Green3{ get{ return new ColourRGB(0.0F,0.4F,0.0F); }}
		public static ColourRGB Green4{ get{ return new ColourRGB(0.0F,0.2F,0.0F); }}
		public static ColourRGB Green5{ get{ return new ColourRGB(0.0F,0.1F,0.0F); }}
		/// <summary>
		/// Blue lights only the third argument. Together with Red and Green it covers the three
		/// single-channel bases, and each one has its own five-step ladder.
		/// </summary>
		public static ColourRGB Blue{ get{ return new ColourRGB(0.0F,0.0F,1.0F); }}
		public static ColourRGB Blue1{ get{ return new ColourRGB(0.0F,0.0F,0.8F); }}
		public static ColourRGB Blue2{ get{ return new ColourRGB(0.0F,0.0F,0.6F); }}
		public static ColourRGB Blue3{ get{ return new ColourRGB(0.0F,0.0F,0.4F); }}
		public static ColourRGB Blue4{ get{ return new ColourRGB(0.0F,0.0F,0.2F); }}
		public static ColourRGB Blue5{ get{ return new ColourRGB(0.0F,0.0F,0.1F); }}
		/// <summary>
		/// Yellow sets both the first and second arguments to 1.0, so each step scales two channels
		/// together: Yellow2 is 0.6, 0.6, 0.0. The pair stays equal on every step.
		/// </summary>
		public static ColourRGB Yellow{ get{ return new ColourRGB(1.0F,1.0F,0.0F); }}
		public static ColourRGB Yellow1{ get{ return new ColourRGB(0.8F,0.8F,0.0F); }}
		public static ColourRGB Yellow2{ get{ return new ColourRGB(0.6F,0.6F,0.0F); }}
		public static ColourRGB Yellow3{ get{ return new ColourRGB(0.4F,0.4F,0.0F); }}
		public static ColourRGB Yellow4{ get{ return new ColourRGB(0.2F,0.2F,0.0F); }}
		public static ColourRGB Yellow5{ get{ return new ColourRGB(0.1F,0.1F,0.0F); }}
		/// <summary>
		/// Purple lights the first and third arguments. The triple 1.0, 0.0, 1.0 has the same
		/// proportions as Fuchsia and Magenta in the integer block, which pass 255, 0, 255, but the
		/// two groups go through different argument types.
		/// </summary>
		public static ColourRGB Purple{ get{ return new ColourRGB(1.0F,0.0F,1.0F); }}
		public static ColourRGB Purple1{ get{ return new ColourRGB(0.8F,0.0F,0.8F); }}
		public static ColourRGB Purple2{ get{ return new ColourRGB(0.6F,0.0F,0.6F); }}
		public static ColourRGB Purple3{ get{ return new ColourRGB(0.4F,0.0F,0.4F); }}
		public static ColourRGB Purple4{ get{ return new ColourRGB(0.2F,0.0F,0.2F); }}
		public static ColourRGB Purple5{ get{ return new ColourRGB(0.1F,0.0F,0.1F); }}
		/// <summary>
		/// Cyan lights the second and third arguments, which is the same shape as Aqua's 0, 255,
		/// 255 further down. Cyan5, at 0.0, 0.1, 0.1, is the darkest step of the last plain
		/// six-entry series.
		/// </summary>
		public static ColourRGB Cyan{ get{ return new ColourRGB(0.0F,1.0F,1.0F); }}
		public static ColourRGB Cyan1{ get{ return new ColourRGB(0.0F,0.8F,0.8F); }}
		public static ColourRGB Cyan2{ get{ return new ColourRGB(0.0F,0.6F,0.6F); }}
		public static ColourRGB Cyan3{ get{ return new ColourRGB(0.0F,0.4F,0.4F); }}
		public static ColourRGB Cyan4{ get{ return new ColourRGB(0.0F,0.2F,0.2F); }}
		public static ColourRGB Cyan5{ get{ return new ColourRGB(0.0F,0.1F,0.1F); }}
		/// <summary>
		/// From here each lettered family (RedA, GreenB and so on) starts from a base whose largest
		/// argument is 1.0 and whose other arguments are fractions. Suffixes 1 to 5 multiply all
		/// three base arguments by 0.8, 0.6, 0.4, 0.2 and 0.1. The product is written to at most
		/// four decimal places, so a step keeps the base's hue ratios while getting darker.
		/// </summary>
		public static ColourRGB RedA{ get{ return new ColourRGB(1.0F,0.2824F,0.2353F); }}
		/// <summary>
		/// RedA1 traced: 1.0 × 0.8 = 0.8, then 0.2824 × 0.8 = 0.22592, written as 0.2259, and
		/// 0.2353 × 0.8 = 0.18824, written as 0.1882.
		/// </summary>
		public static ColourRGB RedA1{ get{ return new ColourRGB(0.8F,0.2259F,0.1882F); }}
		public static ColourRGB RedA2{ get{ return new ColourRGB(0.6F,0.1694F,0.1412F); }}
		public static ColourRGB RedA3{ get{ return new ColourRGB(0.4F,0.1129F,0.0941F); }}
		public static ColourRGB RedA4{ get{ return new ColourRGB(0.2F,0.0565F,0.0471F); }}
		/// <summary>
		/// RedA5: 0.2824 × 0.1 = 0.02824 appears as 0.0282, and 0.2353 × 0.1 = 0.02353 appears as
		/// 0.0235. At this step the second and third arguments sit below 0.03, so the entry is
		/// close to Red5's 0.1, 0.0, 0.0.
		/// </summary>
		public static ColourRGB RedA5{ get{ return new ColourRGB(0.1F,0.0282F,0.0235F); }}
		/// <summary>
		/// GreenA's base is 0.498, 1.0, 0.498. The first and third arguments go through the same
		/// factor on each step, so they stay equal all the way to GreenA5.
		/// </summary>
		public static ColourRGB GreenA{ get{ return new ColourRGB(0.498F,1.0F,0.498F); }}
		/// <summary>
		/// GreenA1: 0.498 × 0.8 = 0.3984 exactly, so no shortening is involved here. The same
		/// 0.3984 reappears in OrangeA1, WineA1, LilacA1 and CobaltA1, whose bases also contain
		/// 0.498.
		/// </summary>
		public static ColourRGB GreenA1{ get{ return new ColourRGB(0.3984F,0.8F,0.3984F); }}
		public static ColourRGB GreenA2{ get{ return new ColourRGB(0.2988F,0.6F,0.2988F); }}
		public static ColourRGB GreenA3{ get{ return new ColourRGB(0.1992F,0.4F,0.1992F); }}
		public static ColourRGB GreenA4{ get{ return new ColourRGB(0.0996F,0.2F,0.0996F); }}
		public static ColourRGB GreenA5{ get{ return new ColourRGB(0.0498F,0.1F,0.0498F); }}
		/// <summary>
		/// GreenB's base is 0.8745, 1.0, 0.4431. For GreenB2, 0.8745 × 0.6 = 0.5247 and 0.4431 ×
		/// 0.6 = 0.26586, which is written as 0.2659.
		/// </summary>
		public static ColourRGB GreenB{ get{ return new ColourRGB(0.8745F,1.0F,0.4431F); }}
		public static ColourRGB GreenB1{ get{ return new ColourRGB(0.6996F,0.8F,0.3545F); }}
		public static ColourRGB GreenB2{ get{ return new ColourRGB(0.5247F,0.6F,0.2659F); }}
		public static ColourRGB GreenB3{ get{ return new ColourRGB(0.3498F,0.4F,0.1773F); }}
		public static ColourRGB GreenB4{ get{ return new ColourRGB(0.1749F,0.2F,0.0886F); }}
		/// <summary>
		/// GreenB5: 0.8745 × 0.1 = 0.08745 appears as 0.0875, and 0.4431 × 0.1 = 0.04431 appears as
		/// 0.0443. To re-derive any step, multiply the base and not the step before it, because
		/// each factor is measured against the base.
		/// </summary>
		public static ColourRGB GreenB5{ get{ return new ColourRGB(0.0875F,0.1F,0.0443F); }}
		/// <summary>
		/// GreenC keeps 1.0 in the second argument, with 0.6941 and 0.5569 around it. GreenC3
		/// traced: 0.6941 × 0.4 = 0.27764, written as 0.2776, and 0.5569 × 0.4 = 0.22276, written
		/// as 0.2227.
		/// </summary>
		public static ColourRGB GreenC{ get{ return new ColourRGB(0.6941F,1.0F,0.5569F); }}
		public static ColourRGB GreenC1{ get{ return new ColourRGB(0.5553F,0.8F,0.4455F); }}
		public static ColourRGB GreenC2{ get{ return new ColourRGB(0.4165F,0.6F,0.3341F); }}
		public static ColourRGB GreenC3{ get{ return new ColourRGB(0.2776F,0.4F,0.2227F); }}
		public static ColourRGB GreenC4{ get{ return new ColourRGB(0.1388F,0.2F,0.1114F); }}
		public static ColourRGB GreenC5{ get{ return new ColourRGB(0.0694F,0.1F,0.0557F); }}
		/// <summary>
		/// GreenD's third argument, 0.7373, is larger than its first, 0.302, so this family leans
		/// toward the third channel. GreenD1: 0.7373 × 0.8 = 0.58984, written as 0.5898, and 0.302
		/// × 0.8 = 0.2416.
		/// </summary>
		public static ColourRGB GreenD{ get{ return new ColourRGB(0.302F,1.0F,0.7373F); }}
		public static ColourRGB GreenD1{ get{ return new ColourRGB(0.2416F,0.8F,0.5898F); }}
		public static ColourRGB GreenD2{ get{ return new ColourRGB(0.1812F,0.6F,0.4424F); }}
		public static ColourRGB GreenD3{ get{ return new ColourRGB(0.1208F,0.4F,0.2949F); }}
		public static ColourRGB GreenD4{ get{ return new ColourRGB(0.0604F,0.2F,0.1475F); }}
		public static ColourRGB GreenD5{ get{ return new ColourRGB(0.0302F,0.1F,0.0737F); }}
		/// <summary>
		/// GreenE2 shows that trailing zeros are left off. 0.5333 × 0.6 = 0.31998, which is 0.3200
		/// to four places, and it appears as 0.32. A shorter literal in these families does not
		/// signal a different rule.
		/// </summary>
		public static ColourRGB GreenE{ get{ return new ColourRGB(0.5333F,1.0F,0.7412F); }}
		public static ColourRGB GreenE1{ get{ return new ColourRGB(0.4267F,0.8F,0.5929F); }}
		public static ColourRGB GreenE2{ get{ return new ColourRGB(0.32F,0.6F,0.4447F); }}
		public static ColourRGB GreenE3{ get{ return new ColourRGB(0.2133F,0.4F,0.2965F); }}
		public static ColourRGB GreenE4{ get{ return new ColourRGB(0.1067F,0.2F,0.1482F); }}
		public static ColourRGB GreenE5{ get{ return new ColourRGB(0.0533F,0.1F,0.0741F); }}
		/// <summary>
		/// GreenF, like GreenA, has equal first and third arguments, here 0.7529, so the two stay
		/// equal on each step. If you recompute from the printed base, expect a difference of one
		/// in the fourth place at times: 0.7529 × 0.6 = 0.45174, while GreenF2 holds 0.4518.
		/// </summary>
		public static ColourRGB GreenF{ get{ return new ColourRGB(0.7529F,1.0F,0.7529F); }}
		public static ColourRGB GreenF1{ get{ return new ColourRGB(0.6024F,0.8F,0.6024F); }}
		public static ColourRGB GreenF2{ get{ return new ColourRGB(0.4518F,0.6F,0.4518F); }}
		public static ColourRGB GreenF3{ get{ return new ColourRGB(0.3012F,0.4F,0.3012F); }}
		public static ColourRGB GreenF4{ get{ return new ColourRGB(0.1506F,0.2F,0.1506F); }}
		public static ColourRGB GreenF5{ get{ return new ColourRGB(0.0753F,0.1F,0.0753F); }}
		/// <summary>
		/// BlueA's base is 0.3216, 0.7216, 1.0. BlueA1 traced: 0.3216 × 0.8 = 0.25728, written as
		/// 0.2573, and 0.7216 × 0.8 = 0.57728, written as 0.5773, with the third argument at
		/// exactly 0.8.
		/// </summary>
		public static ColourRGB BlueA{ get{ return new ColourRGB(0.3216F,0.7216F,1.0F); }}
		public static ColourRGB BlueA1{ get{ return new ColourRGB(0.2573F,0.5773F,0.8F); }}
		public static ColourRGB BlueA2{ get{ return new ColourRGB(0.1929F,0.4329F,0.6F); }}
		public static ColourRGB BlueA3{ get{ return new ColourRGB(0.1286F,0.2886F,0.4F); }}
		public static ColourRGB BlueA4{ get{ return new ColourRGB(0.0643F,0.1443F,0.2F); }}
		public static ColourRGB BlueA5{ get{ return new ColourRGB(0.0322F,0.0722F,0.1F); }}
		/// <summary>
		/// BlueB: for BlueB4, 0.5922 × 0.2 = 0.11844, written as 0.1184, and 0.7569 × 0.2 =
		/// 0.15138, written as 0.1514. The base's first argument, 0.5922, is also PurpleB's second,
		/// so those two families share values.
		/// </summary>
		public static ColourRGB BlueB{ get{ return new ColourRGB(0.5922F,0.7569F,1.0F); }}
		public static ColourRGB BlueB1{ get{ return new ColourRGB(0.4737F,0.6055F,0.8F); }}
		public static ColourRGB BlueB2{ get{ return new ColourRGB(0.3553F,0.4541F,0.6F); }}
		public static ColourRGB BlueB3{ get{ return new ColourRGB(0.2369F,0.3027F,0.4F); }}
		public static ColourRGB BlueB4{ get{ return new ColourRGB(0.1184F,0.1514F,0.2F); }}
		public static ColourRGB BlueB5{ get{ return new ColourRGB(0.0592F,0.0757F,0.1F); }}
		/// <summary>
		/// BlueC's second argument, 0.6667, times 0.6 is 0.40002, which appears in BlueC2 simply as
		/// 0.4. In the same entry 0.1804 × 0.6 = 0.10824 becomes 0.1082.
		/// </summary>
		public static ColourRGB BlueC{ get{ return new ColourRGB(0.1804F,0.6667F,1.0F); }}
		public static ColourRGB BlueC1{ get{ return new ColourRGB(0.1443F,0.5333F,0.8F); }}
		public static ColourRGB BlueC2{ get{ return new ColourRGB(0.1082F,0.4F,0.6F); }}
		public static ColourRGB BlueC3{ get{ return new ColourRGB(0.0722F,0.2667F,0.4F); }}
		public static ColourRGB BlueC4{ get{ return new ColourRGB(0.0361F,0.1333F,0.2F); }}
		public static ColourRGB BlueC5{ get{ return new ColourRGB(0.018F,0.0667F,0.1F); }}
		/// <summary>
		/// BlueD's three arguments are all near 1.0 (0.898, 0.9451, 1.0), so its steps sit close to
		/// the grey ladder. BlueD2 is 0.898 × 0.6 = 0.5388 and 0.9451 × 0.6 = 0.56706, written as
		/// 0.5671, against White2's 0.6 in all three.
		/// </summary>
		public static ColourRGB BlueD{ get{ return new ColourRGB(0.898F,0.9451F,1.0F); }}
		public static ColourRGB BlueD1{ get{ return new ColourRGB(0.7184F,0.7561F,0.8F); }}
		public static ColourRGB BlueD2{ get{ return new ColourRGB(0.5388F,0.5671F,0.6F); }}
		public static ColourRGB BlueD3{ get{ return new ColourRGB(0.3592F,0.378F,0.4F); }}
		public static ColourRGB BlueD4{ get{ return new ColourRGB(0.1796F,0.189F,0.2F); }}
		public static ColourRGB BlueD5{ get{ return new ColourRGB(0.0898F,0.0945F,0.1F); }}
		/// <summary>
		/// YellowA has its first two arguments at 1.0, so those follow the plain ladder exactly,
		/// and only the third carries fractions. YellowA1: 0.3176 × 0.8 = 0.25408, written as
		/// 0.2541.
		/// </summary>
		public static ColourRGB YellowA{ get{ return new ColourRGB(1.0F,1.0F,0.3176F); }}
		public static ColourRGB YellowA1{ get{ return new ColourRGB(0.8F,0.8F,0.2541F); }}
		public static ColourRGB YellowA2{ get{ return new ColourRGB(0.6F,0.6F,0.1906F); }}
		public static ColourRGB YellowA3{ get{ return new ColourRGB(0.4F,0.4F,0.1271F); }}
		public static ColourRGB YellowA4{ get{ return new ColourRGB(0.2F,0.2F,0.0635F); }}
		public static ColourRGB YellowA5{ get{ return new ColourRGB(0.1F,0.1F,0.0318F); }}
		/// <summary>
		/// YellowB's third argument is 0.0, so it stays 0.0 down to YellowB5. YellowB3 traced:
		/// 0.8471 × 0.4 = 0.33884, written as 0.3388.
		/// </summary>
		public static ColourRGB YellowB{ get{ return new ColourRGB(1.0F,0.8471F,0.0F); }}
		public static ColourRGB YellowB1{ get{ return new ColourRGB(0.8F,0.6776F,0.0F); }}
		public static ColourRGB YellowB2{ get{ return new ColourRGB(0.6F,0.5082F,0.0F); }}
		public static ColourRGB YellowB3{ get{ return new ColourRGB(0.4F,0.3388F,0.0F); }}
		public static ColourRGB YellowB4{ get{ return new ColourRGB(0.2F,0.1694F,0.0F); }}
		public static ColourRGB YellowB5{ get{ return new ColourRGB(0.1F,0.0847F,0.0F); }}
		/// <summary>
		/// YellowC4: 0.8118 × 0.2 = 0.16236, written as 0.1624, and 0.3608 × 0.2 = 0.07216, written
		/// as 0.0722. Its fourth step is therefore about a fifth as bright as the base in every
		/// channel.
		/// </summary>
		public static ColourRGB YellowC{ get{ return new ColourRGB(1.0F,0.8118F,0.3608F); }}
		public static ColourRGB YellowC1{ get{ return new ColourRGB(0.8F,0.6494F,0.2886F); }}
		public static ColourRGB YellowC2{ get{ return new ColourRGB(0.6F,0.4871F,0.2165F); }}
		public static ColourRGB YellowC3{ get{ return new ColourRGB(0.4F,0.3247F,0.1443F); }}
		public static ColourRGB YellowC4{ get{ return new ColourRGB(0.2F,0.1624F,0.0722F); }}
		public static ColourRGB YellowC5{ get{ return new ColourRGB(0.1F,0.0812F,0.0361F); }}
		/// <summary>
		/// PurpleA1: 0.4275 × 0.8 = 0.342 exactly. PurpleA's second argument, 0.2824, equals RedA's
		/// second, so both families carry 0.2259, 0.1694, 0.1129, 0.0565 and 0.0282 in that
		/// position.
		/// </summary>
		public static ColourRGB PurpleA{ get{ return new ColourRGB(0.4275F,0.2824F,1.0F); }}
		public static ColourRGB PurpleA1{ get{ return new ColourRGB(0.342F,0.2259F,0.8F); }}
		public static ColourRGB PurpleA2{ get{ return new ColourRGB(0.2565F,0.1694F,0.6F); }}
		public static ColourRGB PurpleA3{ get{ return new ColourRGB(0.171F,0.1129F,0.4F); }}
		public static ColourRGB PurpleA4{ get{ return new ColourRGB(0.0855F,0.0565F,0.2F); }}
		public static ColourRGB PurpleA5{ get{ return new ColourRGB(0.0427F,0.0282F,0.1F); }}
		/// <summary>
		/// PurpleB's second argument, 0.5922, equals BlueB's first, so PurpleB1's 0.4737 matches
		/// BlueB1's first argument, and the match holds down the steps. Only the position of the
		/// shared value differs between the two families.
		/// </summary>
		public static ColourRGB PurpleB{ get{ return new ColourRGB(0.6588F,0.5922F,1.0F); }}
		public static ColourRGB PurpleB1{ get{ return new ColourRGB(0.5271F,0.4737F,0.8F); }}
		public static ColourRGB PurpleB2{ get{ return new ColourRGB(0.3953F,0.3553F,0.6F); }}
		public static ColourRGB PurpleB3{ get{ return new ColourRGB(0.2635F,0.2369F,0.4F); }}
		public static ColourRGB PurpleB4{ get{ return new ColourRGB(0.1318F,0.1184F,0.2F); }}
		public static ColourRGB PurpleB5{ get{ return new ColourRGB(0.0659F,0.0592F,0.1F); }}
		/// <summary>
		/// PurpleC3: 0.7608 × 0.4 = 0.30432, written as 0.3043, and 0.6039 × 0.4 = 0.24156, written
		/// as 0.2416. The 0.6039 ladder is shared with CobaltB's second argument.
		/// </summary>
		public static ColourRGB PurpleC{ get{ return new ColourRGB(0.7608F,0.6039F,1.0F); }}
		public static ColourRGB PurpleC1{ get{ return new ColourRGB(0.6086F,0.4831F,0.8F); }}
		public static ColourRGB PurpleC2{ get{ return new ColourRGB(0.4565F,0.3624F,0.6F); }}
		public static ColourRGB PurpleC3{ get{ return new ColourRGB(0.3043F,0.2416F,0.4F); }}
		public static ColourRGB PurpleC4{ get{ return new ColourRGB(0.1522F,0.1208F,0.2F); }}
		public static ColourRGB PurpleC5{ get{ return new ColourRGB(0.0761F,0.0604F,0.1F); }}
		/// <summary>
		/// PurpleD's second argument is exactly 0.6, so its steps are the short values 0.48, 0.36,
		/// 0.24, 0.12 and 0.06. PurpleD4's first argument is 0.5451 × 0.2 = 0.10902, written as
		/// 0.109.
		/// </summary>
		public static ColourRGB PurpleD{ get{ return new ColourRGB(0.5451F,0.6F,1.0F); }}
		public static ColourRGB PurpleD1{ get{ return new ColourRGB(0.4361F,0.48F,0.8F); }}
		public static ColourRGB PurpleD2{ get{ return new ColourRGB(0.3271F,0.36F,0.6F); }}
		public static ColourRGB PurpleD3{ get{ return new ColourRGB(0.218F,0.24F,0.4F); }}
		public static ColourRGB PurpleD4{ get{ return new ColourRGB(0.109F,0.12F,0.2F); }}
		public static ColourRGB PurpleD5{ get{ return new ColourRGB(0.0545F,0.06F,0.1F); }}
		/// <summary>
		/// CyanA's second and third arguments, 0.9922 and 1.0, are nearly equal, so its steps stay
		/// close to the plain Cyan ladder in those two channels: CyanA1 holds 0.7937 beside 0.8.
		/// The first argument, 0.3569, is what sets it apart from Cyan.
		/// </summary>
		public static ColourRGB CyanA{ get{ return new ColourRGB(0.3569F,0.9922F,1.0F); }}
		public static ColourRGB CyanA1{ get{ return new ColourRGB(0.2855F,0.7937F,0.8F); }}
		public static ColourRGB CyanA2{ get{ return new ColourRGB(0.2141F,0.5953F,0.6F); }}
		public static ColourRGB CyanA3{ get{ return new ColourRGB(0.1427F,0.3969F,0.4F); }}
		public static ColourRGB CyanA4{ get{ return new ColourRGB(0.0714F,0.1984F,0.2F); }}
		public static ColourRGB CyanA5{ get{ return new ColourRGB(0.0357F,0.0992F,0.1F); }}
		/// <summary>
		/// CyanB3: 0.6471 × 0.4 = 0.25884, written as 0.2588, and 0.8784 × 0.4 = 0.35136, written
		/// as 0.3514, with the third argument at exactly 0.4.
		/// </summary>
		public static ColourRGB CyanB{ get{ return new ColourRGB(0.6471F,0.8784F,1.0F); }}
		public static ColourRGB CyanB1{ get{ return new ColourRGB(0.5176F,0.7027F,0.8F); }}
		public static ColourRGB CyanB2{ get{ return new ColourRGB(0.3882F,0.5271F,0.6F); }}
		public static ColourRGB CyanB3{ get{ return new ColourRGB(0.2588F,0.3514F,0.4F); }}
		public static ColourRGB CyanB4{ get{ return new ColourRGB(0.1294F,0.1757F,0.2F); }}
		public static ColourRGB CyanB5{ get{ return new ColourRGB(0.0647F,0.0878F,0.1F); }}
		/// <summary>
		/// OrangeA's third argument is 0.0 and stays there. Its second argument, 0.498, is GreenA's
		/// first, so OrangeA and GreenA steps share 0.3984, 0.2988, 0.1992, 0.0996 and 0.0498.
		/// </summary>
		public static ColourRGB OrangeA{ get{ return new ColourRGB(1.0F,0.498F,0.0F); }}
		public static ColourRGB OrangeA1{ get{ return new ColourRGB(0.8F,0.3984F,0.0F); }}
		public static ColourRGB OrangeA2{ get{ return new ColourRGB(0.6F,0.2988F,0.0F); }}
		public static ColourRGB OrangeA3{ get{ return new ColourRGB(0.4F,0.1992F,0.0F); }}
		public static ColourRGB OrangeA4{ get{ return new ColourRGB(0.2F,0.0996F,0.0F); }}
		public static ColourRGB OrangeA5{ get{ return new ColourRGB(0.1F,0.0498F,0.0F); }}
		/// <summary>
		/// OrangeB's second argument, 0.5569, is GreenC's third, so OrangeB1's 0.4455 equals
		/// GreenC1's third argument. Its third argument, 0.3137 × 0.8, gives 0.251 in OrangeB1.
		/// </summary>
		public static ColourRGB OrangeB{ get{ return new ColourRGB(1.0F,0.5569F,0.3137F); }}
		public static ColourRGB OrangeB1{ get{ return new ColourRGB(0.8F,0.4455F,0.251F); }}
		public static ColourRGB OrangeB2{ get{ return new ColourRGB(0.6F,0.3341F,0.1882F); }}
		public static ColourRGB OrangeB3{ get{ return new ColourRGB(0.4F,0.2227F,0.1255F); }}
		public static ColourRGB OrangeB4{ get{ return new ColourRGB(0.2F,0.1114F,0.0627F); }}
		public static ColourRGB OrangeB5{ get{ return new ColourRGB(0.1F,0.0557F,0.0314F); }}
		/// <summary>
		/// BrownA1: 0.651 × 0.8 = 0.5208 exactly, and 0.5373 × 0.8 = 0.42984, written as 0.4298.
		/// BrownA's second argument also appears in PinkB, so those two families share a ladder.
		/// </summary>
		public static ColourRGB BrownA{ get{ return new ColourRGB(1.0F,0.651F,0.5373F); }}
		public static ColourRGB BrownA1{ get{ return new ColourRGB(0.8F,0.5208F,0.4298F); }}
		public static ColourRGB BrownA2{ get{ return new ColourRGB(0.6F,0.3906F,0.3224F); }}
		public static ColourRGB BrownA3{ get{ return new ColourRGB(0.4F,0.2604F,0.2149F); }}
		public static ColourRGB BrownA4{ get{ return new ColourRGB(0.2F,0.1302F,0.1075F); }}
		public static ColourRGB BrownA5{ get{ return new ColourRGB(0.1F,0.0651F,0.0537F); }}
		/// <summary>
		/// BrownB2: 0.749 × 0.6 = 0.4494 and 0.6745 × 0.6 = 0.4047, both exact to four places, so
		/// this step needs no shortening at all.
		/// </summary>
		public static ColourRGB BrownB{ get{ return new ColourRGB(1.0F,0.749F,0.6745F); }}
		public static ColourRGB BrownB1{ get{ return new ColourRGB(0.8F,0.5992F,0.5396F); }}
		public static ColourRGB BrownB2{ get{ return new ColourRGB(0.6F,0.4494F,0.4047F); }}
		public static ColourRGB BrownB3{ get{ return new ColourRGB(0.4F,0.2996F,0.2698F); }}
		public static ColourRGB BrownB4{ get{ return new ColourRGB(0.2F,0.1498F,0.1349F); }}
		public static ColourRGB BrownB5{ get{ return new ColourRGB(0.1F,0.0749F,0.0675F); }}
		/// <summary>
		/// BrownC5 shows the smallest value a lettered step can hold here: 0.1686 × 0.1 = 0.01686,
		/// written as 0.0169. BrownC's second argument, 0.6275, is also WineB's third.
		/// </summary>
		public static ColourRGB BrownC{ get{ return new ColourRGB(1.0F,0.6275F,0.1686F); }}
		public static ColourRGB BrownC1{ get{ return new ColourRGB(0.8F,0.502F,0.1349F); }}
		public static ColourRGB BrownC2{ get{ return new ColourRGB(0.6F,0.3765F,0.1012F); }}
		public static ColourRGB BrownC3{ get{ return new ColourRGB(0.4F,0.251F,0.0675F); }}
		public static ColourRGB BrownC4{ get{ return new ColourRGB(0.2F,0.1255F,0.0337F); }}
		public static ColourRGB BrownC5{ get{ return new ColourRGB(0.1F,0.0627F,0.0169F); }}
		/// <summary>
		/// WineA's base, 1.0, 0.498, 0.498, is GreenA's triple with the first two arguments
		/// swapped. Its steps reuse the same numbers in the swapped positions: WineA2 is 0.6,
		/// 0.2988, 0.2988.
		/// </summary>
		public static ColourRGB WineA{ get{ return new ColourRGB(1.0F,0.498F,0.498F); }}
		public static ColourRGB WineA1{ get{ return new ColourRGB(0.8F,0.3984F,0.3984F); }}
		public static ColourRGB WineA2{ get{ return new ColourRGB(0.6F,0.2988F,0.2988F); }}
		public static ColourRGB WineA3{ get{ return new ColourRGB(0.4F,0.1992F,0.1992F); }}
		public static ColourRGB WineA4{ get{ return new ColourRGB(0.2F,0.0996F,0.0996F); }}
		public static ColourRGB WineA5{ get{ return new ColourRGB(0.1F,0.0498F,0.0498F); }}
		/// <summary>
		/// WineB1: 0.4627 × 0.8 = 0.37016, written as 0.3702, and 0.6275 × 0.8 = 0.502. That 0.502
		/// is also BrownC1's second argument, since BrownC's base carries the same 0.6275.
		/// </summary>
		public static ColourRGB WineB{ get{ return new ColourRGB(1.0F,0.4627F,0.6275F); }}
		public static ColourRGB WineB1{ get{ return new ColourRGB(0.8F,0.3702F,0.502F); }}
		public static ColourRGB WineB2{ get{ return new ColourRGB(0.6F,0.2776F,0.3765F); }}
		public static ColourRGB WineB3{ get{ return new ColourRGB(0.4F,0.1851F,0.251F); }}
		public static ColourRGB WineB4{ get{ return new ColourRGB(0.2F,0.0925F,0.1255F); }}
		public static ColourRGB WineB5{ get{ return new ColourRGB(0.1F,0.0463F,0.0627F); }}
		/// <summary>
		/// PinkA2: 0.7333 × 0.6 = 0.43998, written as 0.44, and 0.3647 × 0.6 = 0.21882, written as
		/// 0.2188, beside the exact 0.6 in the first argument.
		/// </summary>
		public static ColourRGB PinkA{ get{ return new ColourRGB(1.0F,0.3647F,0.7333F); }}
		public static ColourRGB PinkA1{ get{ return new ColourRGB(0.8F,0.2918F,0.5867F); }}
		public static ColourRGB PinkA2{ get{ return new ColourRGB(0.6F,0.2188F,0.44F); }}
		public static ColourRGB PinkA3{ get{ return new ColourRGB(0.4F,0.1459F,0.2933F); }}
		public static ColourRGB PinkA4{ get{ return new ColourRGB(0.2F,0.0729F,0.1467F); }}
		public static ColourRGB PinkA5{ get{ return new ColourRGB(0.1F,0.0365F,0.0733F); }}
		/// <summary>
		/// PinkB's second argument, 0.651, equals BrownA's second, so PinkB1 to PinkB5 repeat
		/// 0.5208, 0.3906, 0.2604, 0.1302 and 0.0651 in that position. Only the third argument
		/// tells the two families apart.
		/// </summary>
		public static ColourRGB PinkB{ get{ return new ColourRGB(1.0F,0.651F,0.702F); }}
		public static ColourRGB PinkB1{ get{ return new ColourRGB(0.8F,0.5208F,0.5616F); }}
		public static ColourRGB PinkB2{ get{ return new ColourRGB(0.6F,0.3906F,0.4212F); }}
		public static ColourRGB PinkB3{ get{ return new ColourRGB(0.4F,0.2604F,0.2808F); }}
		public static ColourRGB PinkB4{ get{ return new ColourRGB(0.2F,0.1302F,0.1404F); }}
		public static ColourRGB PinkB5{ get{ return new ColourRGB(0.1F,0.0651F,0.0702F); }}
		/// <summary>
		/// LilacA, at 1.0, 0.498, 1.0, has two arguments on the plain ladder and the middle one on
		/// the 0.498 ladder shared with GreenA, OrangeA, WineA and CobaltA. LilacA3 is therefore
		/// 0.4, 0.1992, 0.4.
		/// </summary>
		public static ColourRGB LilacA{ get{ return new ColourRGB(1.0F,0.498F,1.0F); }}
		public static ColourRGB LilacA1{ get{ return new ColourRGB(0.8F,0.3984F,0.8F); }}
		public static ColourRGB LilacA2{ get{ return new ColourRGB(0.6F,0.2988F,0.6F); }}
		public static ColourRGB LilacA3{ get{ return new ColourRGB(0.4F,0.1992F,0.4F); }}
		public static ColourRGB LilacA4{ get{ return new ColourRGB(0.2F,0.0996F,0.2F); }}
		public static ColourRGB LilacA5{ get{ return new ColourRGB(0.1F,0.0498F,0.1F); }}
		/// <summary>
		/// LilacB1: 0.902 × 0.8 = 0.7216 and 0.6627 × 0.8 = 0.53016, written as 0.5302. Its first
		/// value, 0.7216, happens to equal BlueA's base second argument.
		/// </summary>
		public static ColourRGB LilacB{ get{ return new ColourRGB(0.902F,0.6627F,1.0F); }}
		public static ColourRGB LilacB1{ get{ return new ColourRGB(0.7216F,0.5302F,0.8F); }}
		public static ColourRGB LilacB2{ get{ return new ColourRGB(0.5412F,0.3976F,0.6F); }}
		public static ColourRGB LilacB3{ get{ return new ColourRGB(0.3608F,0.2651F,0.4F); }}
		public static ColourRGB LilacB4{ get{ return new ColourRGB(0.1804F,0.1325F,0.2F); }}
		public static ColourRGB LilacB5{ get{ return new ColourRGB(0.0902F,0.0663F,0.1F); }}
		/// <summary>
		/// CobaltA's first argument is 0.0, so each of its steps keeps 0.0 there. The second
		/// argument walks the 0.498 ladder and the third walks the plain ladder, as CobaltA3's 0.0,
		/// 0.1992, 0.4 shows.
		/// </summary>
		public static ColourRGB CobaltA{ get{ return new ColourRGB(0.0F,0.498F,1.0F); }}
		public static ColourRGB CobaltA1{ get{ return new ColourRGB(0.0F,0.3984F,0.8F); }}
		public static ColourRGB CobaltA2{ get{ return new ColourRGB(0.0F,0.2988F,0.6F); }}
		public static ColourRGB CobaltA3{ get{ return new ColourRGB(0.0F,0.1992F,0.4F); }}
		public static ColourRGB CobaltA4{ get{ return new ColourRGB(0.0F,0.0996F,0.2F); }}
		public static ColourRGB CobaltA5{ get{ return new ColourRGB(0.0F,0.0498F,0.1F); }}
		/// <summary>
		/// CobaltB2: 0.4157 × 0.6 = 0.24942, written as 0.2494. Its second argument, 0.6039, equals
		/// PurpleC's, so the two families share 0.4831, 0.3624, 0.2416, 0.1208 and 0.0604 in that
		/// slot.
		/// </summary>
		public static ColourRGB CobaltB{ get{ return new ColourRGB(0.4157F,0.6039F,1.0F); }}
		public static ColourRGB CobaltB1{ get{ return new ColourRGB(0.3325F,0.4831F,0.8F); }}
		public static ColourRGB CobaltB2{ get{ return new ColourRGB(0.2494F,0.3624F,0.6F); }}
		public static ColourRGB CobaltB3{ get{ return new ColourRGB(0.1663F,0.2416F,0.4F); }}
		public static ColourRGB CobaltB4{ get{ return new ColourRGB(0.0831F,0.1208F,0.2F); }}
		public static ColourRGB CobaltB5{ get{ return new ColourRGB(0.0416F,0.0604F,0.1F); }}
		/// <summary>
		/// Gray passes 1.0, 0.9255 and 0.8902, so its arguments are not equal, unlike the White
		/// ladder, and each step keeps the first argument highest. Gray3: 0.9255 × 0.4 = 0.3702 and
		/// 0.8902 × 0.4 = 0.35608, written as 0.3561.
		/// </summary>
		public static ColourRGB Gray{ get{ return new ColourRGB(1.0F,0.9255F,0.8902F); }}
		public static ColourRGB Gray1{ get{ return new ColourRGB(0.8F,0.7404F,0.7122F); }}
		public static ColourRGB Gray2{ get{ return new ColourRGB(0.6F,0.5553F,0.5341F); }}
		public static ColourRGB Gray3{ get{ return new ColourRGB(0.4F,0.3702F,0.3561F); }}
		public static ColourRGB Gray4{ get{ return new ColourRGB(0.2F,0.1851F,0.178F); }}
		/// <summary>
		/// Gray5 ends the stepped families. No entry goes darker than a step-5 factor of 0.1, so a
		/// shade below that has to be built by the caller.
		/// </summary>
		public static ColourRGB Gray5{ get{ return new ColourRGB(0.1F,0.0925F,0.089F); }}
		/// <summary>
		/// From here each colour stands alone, with no numbered steps, and values are written to at
		/// most three decimals. Entries run in rising order of the first argument, with ties broken
		/// by the second and then the third, so a new one belongs where its triple sorts.
		/// </summary>
		public static ColourRGB NavyBlue{ get{ return new ColourRGB(0.0F,0.0F,0.502F); }}
		public static ColourRGB Stratos{ get{ return new ColourRGB(0.0F,0.027F,0.255F); }}
		public static ColourRGB ResolutionBlue{ get{ return new ColourRGB(0.0F,0.137F,0.529F); }}
		public static ColourRGB Burnham{ get{ return new ColourRGB(0.0F,0.18F,0.125F); }}
		public static ColourRGB InternationalKleinBlue{ get{ return new ColourRGB(0.0F,0.184F,0.655F); }}
		public static ColourRGB PrussianBlue{ get{ return new ColourRGB(0.0F,0.192F,0.325F); }}
		/// <summary>
		/// Smalt, 0.0, 0.2, 0.6, shows the ordering inside the run whose first argument is 0.0: its
		/// second argument 0.2 places it after PrussianBlue's 0.192 and before Cyprus's 0.243.
		/// </summary>
		public static ColourRGB Smalt{ get{ return new ColourRGB(0.0F,0.2F,0.6F); }}
		public static ColourRGB Cyprus{ get{ return new ColourRGB(0.0F,0.243F,0.251F); }}
		public static ColourRGB KaitokeGreen{ get{ return new ColourRGB(0.0F,0.275F,0.125F); }}
		public static ColourRGB Cobalt{ get{ return new ColourRGB(0.0F,0.278F,0.671F); }}
		public static ColourRGB Crusoe{ get{ return new ColourRGB(0.0F,0.282F,0.086F); }}
		public static ColourRGB SherpaBlue{ get{ return new ColourRGB(0.0F,0.286F,0.314F); }}
		public static ColourRGB Endeavour{ get{ return new ColourRGB(0.0F,0.337F,0.655F); }}
		public static ColourRGB Camarone{ get{ return new ColourRGB(0.0F,0.345F,0.102F); }}
		public static ColourRGB BlueRibbon{ get{ return new ColourRGB(0.0F,0.4F,1.0F); }}
		public static ColourRGB TropicalRainForest{ get{ return new ColourRGB(0.0F,0.459F,0.369F); }}
		public static ColourRGB Allports{ get{ return new ColourRGB(0.0F,0.463F,0.639F); }}
		public static ColourRGB Lochmara{ get{ return new ColourRGB(0.0F,0.494F,0.78F); }}
		/// <summary>
		/// Teal passes 0.0, 0.502, 0.502, with equal second and third arguments. Olive, much later,
		/// uses the same two numbers in the first and second positions with 0.0 third, and its
		/// larger first argument is what places it there.
		/// </summary>
		public static ColourRGB Teal{ get{ return new ColourRGB(0.0F,0.502F,0.502F); }}
		public static ColourRGB BondiBlue{ get{ return new ColourRGB(0.0F,0.584F,0.714F); }}
		public static ColourRGB PacificBlue{ get{ return new ColourRGB(0.0F,0.616F,0.769F); }}
		public static ColourRGB PersianGreen{ get{ return new ColourRGB(0.0F,0.651F,0.576F); }}
		public static ColourRGB Jade{ get{ return new ColourRGB(0.0F,0.659F,0.42F); }}
		public static ColourRGB CaribbeanGreen{ get{ return new ColourRGB(0.0F,0.8F,0.6F); }}
		/// <summary>
		/// SpringGreen closes the run whose first argument is 0.0. Its second argument is already
		/// 1.0, the highest in that run, so the next entry has to raise the first argument, and
		/// AstronautBlue does, to 0.004.
		/// </summary>
		public static ColourRGB SpringGreen{ get{ return new ColourRGB(0.0F,1.0F,0.498F); }}
		/// <summary>
		/// AstronautBlue, AquaDeep, Orient, FunGreen and PineGreen share the first argument 0.004.
		/// Their second arguments rise 0.243, 0.294, 0.369, 0.427, 0.475, which is the tie-break at
		/// work.
		/// </summary>
		public static ColourRGB AstronautBlue{ get{ return new ColourRGB(0.004F,0.243F,0.384F); }}
		public static ColourRGB AquaDeep{ get{ return new ColourRGB(0.004F,0.294F,0.263F); }}
		public static ColourRGB Orient{ get{ return new ColourRGB(0.004F,0.369F,0.522F); }}
		public static ColourRGB FunGreen{ get{ return new ColourRGB(0.004F,0.427F,0.224F); }}
		public static ColourRGB PineGreen{ get{ return new ColourRGB(0.004F,0.475F,0.435F); }}
		public static ColourRGB SherwoodGreen{ get{ return new ColourRGB(0.008F,0.251F,0.173F); }}
		public static ColourRGB CongressBlue{ get{ return new ColourRGB(0.008F,0.278F,0.557F); }}
		public static ColourRGB BahamaBlue{ get{ return new ColourRGB(0.008F,0.388F,0.584F); }}
		public static ColourRGB Cerulean{ get{ return new ColourRGB(0.008F,0.643F,0.827F); }}
		/// <summary>
		/// GulfBlue's first argument is written 0.02, which sorts as 0.020: after the 0.008 group
		/// and before CatalinaBlue's 0.024. Compare these literals by value, not by how many digits
		/// they show, when placing a new entry.
		/// </summary>
		public static ColourRGB GulfBlue{ get{ return new ColourRGB(0.02F,0.086F,0.341F); }}
		public static ColourRGB CatalinaBlue{ get{ return new ColourRGB(0.024F,0.165F,0.471F); }}
		public static ColourRGB Gossamer{ get{ return new ColourRGB(0.024F,0.608F,0.506F); }}
		public static ColourRGB DeepSapphire{ get{ return new ColourRGB(0.031F,0.145F,0.404F); }}
		public static ColourRGB BrightTurquoise{ get{ return new ColourRGB(0.031F,0.91F,0.871F); }}
		public static ColourRGB Salem{ get{ return new ColourRGB(0.035F,0.498F,0.294F); }}
		public static ColourRGB DarkFern{ get{ return new ColourRGB(0.039F,0.282F,0.051F); }}
		public static ColourRGB JapaneseLaurel{ get{ return new ColourRGB(0.039F,0.412F,0.024F); }}
		public static ColourRGB Malachite{ get{ return new ColourRGB(0.043F,0.855F,0.318F); }}
		public static ColourRGB BlueChill{ get{ return new ColourRGB(0.047F,0.537F,0.565F); }}
		/// <summary>
		/// BlackRock, 0.051, 0.012, 0.196, has its third argument largest and its second smallest.
		/// The sort key ignores which channel dominates and looks only at the first argument, then
		/// the second, then the third.
		/// </summary>
		public static ColourRGB BlackRock{ get{ return new ColourRGB(0.051F,0.012F,0.196F); }}
		public static ColourRGB ToreaBay{ get{ return new ColourRGB(0.059F,0.176F,0.62F); }}
		public static ColourRGB Arapawa{ get{ return new ColourRGB(0.067F,0.047F,0.424F); }}
		public static ColourRGB Ultramarine{ get{ return new ColourRGB(0.071F,0.039F,0.561F); }}
		public static ColourRGB Elephant{ get{ return new ColourRGB(0.071F,0.204F,0.278F); }}
		public static ColourRGB Jewel{ get{ return new ColourRGB(0.071F,0.42F,0.251F); }}
		public static ColourRGB BlueZodiac{ get{ return new ColourRGB(0.075F,0.149F,0.302F); }}
		public static ColourRGB Parsley{ get{ return new ColourRGB(0.075F,0.31F,0.098F); }}
		public static ColourRGB ToryBlue{ get{ return new ColourRGB(0.078F,0.314F,0.667F); }}
		public static ColourRGB Denim{ get{ return new ColourRGB(0.082F,0.376F,0.741F); }}
		public static ColourRGB Genoa{ get{ return new ColourRGB(0.082F,0.451F,0.42F); }}
		/// <summary>
		/// Mirage passes 0.086, 0.098, 0.157, all below 0.16, making it one of the darkest named
		/// entries. It precedes BigStone because both start at 0.086 and Mirage's second argument,
		/// 0.098, is the lower one.
		/// </summary>
		public static ColourRGB Mirage{ get{ return new ColourRGB(0.086F,0.098F,0.157F); }}
		public static ColourRGB BigStone{ get{ return new ColourRGB(0.086F,0.165F,0.251F); }}
		public static ColourRGB ChathamsBlue{ get{ return new ColourRGB(0.09F,0.333F,0.475F); }}
		public static ColourRGB DeepForestGreen{ get{ return new ColourRGB(0.094F,0.176F,0.035F); }}
		public static ColourRGB NileBlue{ get{ return new ColourRGB(0.098F,0.216F,0.318F); }}
		public static ColourRGB LuckyPoint{ get{ return new ColourRGB(0.102F,0.102F,0.408F); }}
		public static ColourRGB MountainMeadow{ get{ return new ColourRGB(0.102F,0.702F,0.522F); }}
		/// <summary>
		/// Tolopea, DeepKoamaru and Biscay all start at 0.106, and they are ordered by their second
		/// arguments, 0.008, 0.071 and 0.192. Each one's third argument plays no part in their
		/// relative order.
		/// </summary>
		public static ColourRGB Tolopea{ get{ return new ColourRGB(0.106F,0.008F,0.271F); }}
		public static ColourRGB DeepKoamaru{ get{ return new ColourRGB(0.106F,0.071F,0.482F); }}
		public static ColourRGB Biscay{ get{ return new ColourRGB(0.106F,0.192F,0.384F); }}
		public static ColourRGB PersianBlue{ get{ return new ColourRGB(0.11F,0.224F,0.733F); }}
		public static ColourRGB Everglade{ get{ return new ColourRGB(0.11F,0.251F,0.18F); }}
		public static ColourRGB Elm{ get{ return new ColourRGB(0.11F,0.486F,0.49F); }}
		public static ColourRGB TePapaGreen{ get{ return new ColourRGB(0.118F,0.263F,0.235F); }}
		/// <summary>
		/// DodgerBlue reaches 1.0 in the third argument, the most any named entry here passes. The
		/// sort still puts it among the 0.118 entries by its second argument, 0.565, between
		/// TePapaGreen's 0.263 and EasternBlue's 0.604.
		/// </summary>
		public static ColourRGB DodgerBlue{ get{ return new ColourRGB(0.118F,0.565F,1.0F); }}
		public static ColourRGB EasternBlue{ get{ return new ColourRGB(0.118F,0.604F,0.69F); }}
		public static ColourRGB Java{ get{ return new ColourRGB(0.122F,0.761F,0.761F); }}
		public static ColourRGB JacksonsPurple{ get{ return new ColourRGB(0.125F,0.125F,0.553F); }}
		public static ColourRGB BlueDianne{ get{ return new ColourRGB(0.125F,0.282F,0.322F); }}
		public static ColourRGB DeepBlue{ get{ return new ColourRGB(0.133F,0.031F,0.471F); }}
		/// <summary>
		/// ForestGreen passes 0.133 in both the first and third arguments with 0.545 between them.
		/// It follows DeepBlue, which also starts at 0.133 but has the lower second argument,
		/// 0.031.
		/// </summary>
		public static ColourRGB ForestGreen{ get{ return new ColourRGB(0.133F,0.545F,0.133F); }}
		public static ColourRGB GreenHouse{ get{ return new ColourRGB(0.141F,0.314F,0.059F); }}
		public static ColourRGB PortGore{ get{ return new ColourRGB(0.145F,0.122F,0.31F); }}
		public static ColourRGB CuriousBlue{ get{ return new ColourRGB(0.145F,0.588F,0.82F); }}
		public static ColourRGB Paua{ get{ return new ColourRGB(0.149F,0.012F,0.408F); }}
		public static ColourRGB BayOfMany{ get{ return new ColourRGB(0.153F,0.227F,0.506F); }}
		public static ColourRGB Eucalyptus{ get{ return new ColourRGB(0.153F,0.541F,0.357F); }}
		public static ColourRGB Astronaut{ get{ return new ColourRGB(0.157F,0.227F,0.467F); }}
		public static ColourRGB Mariner{ get{ return new ColourRGB(0.157F,0.416F,0.804F); }}
		/// <summary>
		/// ViolentViolet, JellyBean and JungleGreen share the first argument 0.161. Their second
		/// arguments, 0.047, 0.482 and 0.671, fix that order, even though their third arguments,
		/// 0.369, 0.604 and 0.529, do not rise.
		/// </summary>
		public static ColourRGB ViolentViolet{ get{ return new ColourRGB(0.161F,0.047F,0.369F); }}
		public static ColourRGB JellyBean{ get{ return new ColourRGB(0.161F,0.482F,0.604F); }}
		public static ColourRGB JungleGreen{ get{ return new ColourRGB(0.161F,0.671F,0.529F); }}
		public static ColourRGB CeruleanBlue{ get{ return new ColourRGB(0.165F,0.322F,0.745F); }}
		public static ColourRGB BlueGem{ get{ return new ColourRGB(0.173F,0.055F,0.549F); }}
		public static ColourRGB Lochinvar{ get{ return new ColourRGB(0.173F,0.549F,0.518F); }}
		public static ColourRGB StTropaz{ get{ return new ColourRGB(0.176F,0.337F,0.608F); }}
		/// <summary>
		/// Scooter, 0.18, 0.749, 0.831, stands alone at first argument 0.18, written with two
		/// decimals and sorting as 0.180 between StTropaz's 0.176 and GovernorBay's 0.184.
		/// </summary>
		public static ColourRGB Scooter{ get{ return new ColourRGB(0.18F,0.749F,0.831F); }}
		public static ColourRGB GovernorBay{ get{ return new ColourRGB(0.184F,0.235F,0.702F); }}
		public static ColourRGB Spectra{ get{ return new ColourRGB(0.184F,0.353F,0.341F); }}
		public static ColourRGB Casal{ get{ return new ColourRGB(0.184F,0.38F,0.408F); }}
		public static ColourRGB SanJuan{ get{ return new ColourRGB(0.188F,0.294F,0.416F); }}
		/// <summary>
		/// Turquoise follows SanJuan because both start at 0.188 and Turquoise's second argument,
		/// 0.835, is higher than SanJuan's 0.294.
		/// </summary>
		public static ColourRGB Turquoise{ get{ return new ColourRGB(0.188F,0.835F,0.784F); }}
		public static ColourRGB Calypso{ get{ return new ColourRGB(0.192F,0.447F,0.553F); }}
		public static ColourRGB Paradiso{ get{ return new ColourRGB(0.192F,0.49F,0.51F); }}
		public static ColourRGB PersianIndigo{ get{ return new ColourRGB(0.196F,0.071F,0.478F); }}
		public static ColourRGB Bilbao{ get{ return new ColourRGB(0.196F,0.486F,0.078F); }}
		public static ColourRGB Christalle{ get{ return new ColourRGB(0.2F,0.012F,0.42F); }}
		/// <summary>
		/// Shamrock, 0.2, 0.8, 0.6, shares its second and third arguments with CaribbeanGreen's
		/// 0.0, 0.8, 0.6. The two sit far apart in the list because the first argument is the
		/// primary sort key.
		/// </summary>
		public static ColourRGB Shamrock{ get{ return new ColourRGB(0.2F,0.8F,0.6F); }}
		/// <summary>
		/// Valentino and Jagger tie on both 0.208 and 0.055, so the third argument decides: 0.259
		/// comes before 0.341. A new entry matching both leading values would be placed by its
		/// third value in the same way.
		/// </summary>
		public static ColourRGB Valentino{ get{ return new ColourRGB(0.208F,0.055F,0.259F); }}
		public static ColourRGB Jagger{ get{ return new ColourRGB(0.208F,0.055F,0.341F); }}
		public static ColourRGB Chambray{ get{ return new ColourRGB(0.208F,0.306F,0.549F); }}
		public static ColourRGB Martinique{ get{ return new ColourRGB(0.212F,0.188F,0.314F); }}
		public static ColourRGB Waiouru{ get{ return new ColourRGB(0.212F,0.235F,0.051F); }}
		public static ColourRGB LaPalma{ get{ return new ColourRGB(0.212F,0.529F,0.086F); }}
		public static ColourRGB Grape{ get{ return new ColourRGB(0.22F,0.102F,0.318F); }}
		public static ColourRGB Clover{ get{ return new ColourRGB(0.22F,0.286F,0.063F); }}
		public static ColourRGB Dell{ get{ return new ColourRGB(0.224F,0.392F,0.075F); }}
		/// <summary>
		/// Toledo's second argument is 0.0, so it opens the group whose first argument is 0.227,
		/// ahead of Jacarta, William and Keppel, whose second arguments run 0.165, 0.408 and 0.69.
		/// </summary>
		public static ColourRGB Toledo{ get{ return new ColourRGB(0.227F,0.0F,0.125F); }}
		public static ColourRGB Jacarta{ get{ return new ColourRGB(0.227F,0.165F,0.416F); }}
		public static ColourRGB William{ get{ return new ColourRGB(0.227F,0.408F,0.424F); }}
		public static ColourRGB Keppel{ get{ return new ColourRGB(0.227F,0.69F,0.62F); }}
		public static ColourRGB Amazon{ get{ return new ColourRGB(0.231F,0.478F,0.341F); }}
		public static ColourRGB BostonBlue{ get{ return new ColourRGB(0.231F,0.569F,0.706F); }}
		public static ColourRGB Rebel{ get{ return new ColourRGB(0.235F,0.071F,0.024F); }}
		public static ColourRGB Meteorite{ get{ return new ColourRGB(0.235F,0.122F,0.463F); }}
		public static ColourRGB CapeCod{ get{ return new ColourRGB(0.235F,0.267F,0.263F); }}
		public static ColourRGB Pelorous{ get{ return new ColourRGB(0.243F,0.671F,0.749F); }}
		public static ColourRGB Madras{ get{ return new ColourRGB(0.247F,0.188F,0.008F); }}
		public static ColourRGB Minsk{ get{ return new ColourRGB(0.247F,0.188F,0.498F); }}
		public static ColourRGB TomThumb{ get{ return new ColourRGB(0.247F,0.345F,0.231F); }}
		public static ColourRGB PuertoRico{ get{ return new ColourRGB(0.247F,0.757F,0.667F); }}
		/// <summary>
		/// Harlequin, 0.247, 1.0, 0.0, has the largest possible second argument, which makes it the
		/// last of the five entries starting at 0.247. Madras and Minsk, earlier in that group, tie
		/// on 0.188 and split by third argument.
		/// </summary>
		public static ColourRGB Harlequin{ get{ return new ColourRGB(0.247F,1.0F,0.0F); }}
		public static ColourRGB Viridian{ get{ return new ColourRGB(0.251F,0.51F,0.427F); }}
		public static ColourRGB ChateauGreen{ get{ return new ColourRGB(0.251F,0.659F,0.376F); }}
		public static ColourRGB RipePlum{ get{ return new ColourRGB(0.255F,0.0F,0.337F); }}
		public static ColourRGB EastBay{ get{ return new ColourRGB(0.255F,0.298F,0.49F); }}
		/// <summary>
		/// RoyalBlue, 0.255, 0.412, 0.882, sits between EastBay's 0.298 and OceanGreen's 0.667 in
		/// the second argument within the 0.255 group, which RipePlum opens with a second argument
		/// of 0.0.
		/// </summary>
		public static ColourRGB RoyalBlue{ get{ return new ColourRGB(0.255F,0.412F,0.882F); }}
		public static ColourRGB OceanGreen{ get{ return new ColourRGB(0.255F,0.667F,0.471F); }}
		public static ColourRGB FadedJade{ get{ return new ColourRGB(0.259F,0.475F,0.467F); }}
		public static ColourRGB ScarletGum{ get{ return new ColourRGB(0.263F,0.082F,0.376F); }}
		public static ColourRGB RiverBed{ get{ return new ColourRGB(0.263F,0.298F,0.349F); }}
		public static ColourRGB GreenLeaf{ get{ return new ColourRGB(0.263F,0.416F,0.051F); }}
		public static ColourRGB Barossa{ get{ return new ColourRGB(0.267F,0.004F,0.176F); }}
		public static ColourRGB SanMarino{ get{ return new ColourRGB(0.271F,0.424F,0.675F); }}
		public static ColourRGB PictonBlue{ get{ return new ColourRGB(0.271F,0.694F,0.91F); }}
		public static ColourRGB Loulou{ get{ return new ColourRGB(0.275F,0.043F,0.255F); }}
		public static ColourRGB GrayAsparagus{ get{ return new ColourRGB(0.275F,0.349F,0.271F); }}
		public static ColourRGB SteelBlue{ get{ return new ColourRGB(0.275F,0.51F,0.706F); }}
		public static ColourRGB WoodyBrown{ get{ return new ColourRGB(0.282F,0.192F,0.192F); }}
		/// <summary>
		/// VerdunGreen's third argument is 0.0, yet it precedes BlueBayoux and Bismark because its
		/// second argument, 0.329, is lowest among the 0.286 group. The third argument only matters
		/// on an exact tie of the first two.
		/// </summary>
		public static ColourRGB VerdunGreen{ get{ return new ColourRGB(0.286F,0.329F,0.0F); }}
		public static ColourRGB BlueBayoux{ get{ return new ColourRGB(0.286F,0.4F,0.475F); }}
		public static ColourRGB Bismark{ get{ return new ColourRGB(0.286F,0.443F,0.514F); }}
		public static ColourRGB Bracken{ get{ return new ColourRGB(0.29F,0.165F,0.016F); }}
		public static ColourRGB Tundora{ get{ return new ColourRGB(0.29F,0.259F,0.267F); }}
		/// <summary>
		/// PigmentIndigo, 0.294, 0.0, 0.51, is the only entry with first argument 0.294, so it
		/// needs no tie-break. It falls between the 0.29 pair and the 0.302 pair.
		/// </summary>
		public static ColourRGB PigmentIndigo{ get{ return new ColourRGB(0.294F,0.0F,0.51F); }}
		public static ColourRGB CabSav{ get{ return new ColourRGB(0.302F,0.039F,0.094F); }}
		public static ColourRGB Woodland{ get{ return new ColourRGB(0.302F,0.325F,0.157F); }}
		public static ColourRGB Bossanova{ get{ return new ColourRGB(0.306F,0.165F,0.353F); }}
		public static ColourRGB Wedgewood{ get{ return new ColourRGB(0.306F,0.498F,0.62F); }}
		public static ColourRGB Shakespeare{ get{ return new ColourRGB(0.306F,0.671F,0.82F); }}
		public static ColourRGB HoneyFlower{ get{ return new ColourRGB(0.31F,0.11F,0.439F); }}
		public static ColourRGB DaisyBush{ get{ return new ColourRGB(0.31F,0.137F,0.596F); }}
		/// <summary>
		/// Six entries share the first argument 0.31, from HoneyFlower to Apple, with second
		/// arguments 0.11, 0.137, 0.412, 0.475, 0.616 and 0.659. The two-decimal 0.31 sorts as
		/// 0.310, after the 0.306 group.
		/// </summary>
		public static ColourRGB Indigo{ get{ return new ColourRGB(0.31F,0.412F,0.776F); }}
		public static ColourRGB FernGreen{ get{ return new ColourRGB(0.31F,0.475F,0.259F); }}
		public static ColourRGB FruitSalad{ get{ return new ColourRGB(0.31F,0.616F,0.365F); }}
		public static ColourRGB Apple{ get{ return new ColourRGB(0.31F,0.659F,0.239F); }}
		public static ColourRGB KashmirBlue{ get{ return new ColourRGB(0.314F,0.439F,0.588F); }}
		public static ColourRGB CuttySark{ get{ return new ColourRGB(0.314F,0.463F,0.447F); }}
		public static ColourRGB Emerald{ get{ return new ColourRGB(0.314F,0.784F,0.471F); }}
		public static ColourRGB ChaletGreen{ get{ return new ColourRGB(0.318F,0.431F,0.239F); }}
		public static ColourRGB Como{ get{ return new ColourRGB(0.318F,0.486F,0.4F); }}
		public static ColourRGB SmaltBlue{ get{ return new ColourRGB(0.318F,0.502F,0.561F); }}
		/// <summary>
		/// Castro, 0.322, 0.0, 0.122, comes before Gigas because its second argument is 0.0. A
		/// second argument of 0.0 always puts an entry at the start of its first-argument group.
		/// </summary>
		public static ColourRGB Castro{ get{ return new ColourRGB(0.322F,0.0F,0.122F); }}
		public static ColourRGB Gigas{ get{ return new ColourRGB(0.322F,0.235F,0.58F); }}
		public static ColourRGB Voodoo{ get{ return new ColourRGB(0.325F,0.204F,0.333F); }}
		public static ColourRGB JudgeGray{ get{ return new ColourRGB(0.329F,0.263F,0.2F); }}
		public static ColourRGB VidaLoca{ get{ return new ColourRGB(0.329F,0.565F,0.098F); }}
		public static ColourRGB Cioccolato{ get{ return new ColourRGB(0.333F,0.157F,0.047F); }}
		public static ColourRGB Saratoga{ get{ return new ColourRGB(0.333F,0.357F,0.063F); }}
		public static ColourRGB Finlandia{ get{ return new ColourRGB(0.333F,0.427F,0.337F); }}
		public static ColourRGB HavelockBlue{ get{ return new ColourRGB(0.333F,0.565F,0.851F); }}
		public static ColourRGB FountainBlue{ get{ return new ColourRGB(0.337F,0.706F,0.745F); }}
		/// <summary>
		/// SaddleBrown, 0.345, 0.204, 0.004, has a third argument barely above zero. Within the
		/// 0.345 group it precedes ScarpaFlow and HippieBlue, whose second arguments are 0.333 and
		/// 0.604.
		/// </summary>
		public static ColourRGB SaddleBrown{ get{ return new ColourRGB(0.345F,0.204F,0.004F); }}
		public static ColourRGB ScarpaFlow{ get{ return new ColourRGB(0.345F,0.333F,0.384F); }}
		public static ColourRGB HippieBlue{ get{ return new ColourRGB(0.345F,0.604F,0.686F); }}
		public static ColourRGB WineBerry{ get{ return new ColourRGB(0.349F,0.114F,0.208F); }}
		/// <summary>
		/// CongoBrown's second and third arguments are both 0.216, and it follows WineBerry because
		/// 0.216 exceeds WineBerry's 0.114 in the second position.
		/// </summary>
		public static ColourRGB CongoBrown{ get{ return new ColourRGB(0.349F,0.216F,0.216F); }}
		public static ColourRGB Bordeaux{ get{ return new ColourRGB(0.361F,0.004F,0.125F); }}
		public static ColourRGB MulberryWood{ get{ return new ColourRGB(0.361F,0.02F,0.212F); }}
		public static ColourRGB Comet{ get{ return new ColourRGB(0.361F,0.365F,0.459F); }}
		public static ColourRGB Verdigris{ get{ return new ColourRGB(0.365F,0.369F,0.216F); }}
		public static ColourRGB Dingley{ get{ return new ColourRGB(0.365F,0.467F,0.278F); }}
		public static ColourRGB BreakerBay{ get{ return new ColourRGB(0.365F,0.631F,0.624F); }}
		public static ColourRGB AquaForest{ get{ return new ColourRGB(0.373F,0.655F,0.467F); }}
		public static ColourRGB Tradewind{ get{ return new ColourRGB(0.373F,0.702F,0.675F); }}
		public static ColourRGB HorsesNeck{ get{ return new ColourRGB(0.376F,0.286F,0.075F); }}
		/// <summary>
		/// Danube, 0.376, 0.576, 0.82, follows HorsesNeck's 0.286 in second position within the
		/// 0.376 group. Eggplant and GladeGreen then open the 0.38 group, written with two
		/// decimals.
		/// </summary>
		public static ColourRGB Danube{ get{ return new ColourRGB(0.376F,0.576F,0.82F); }}
		public static ColourRGB Eggplant{ get{ return new ColourRGB(0.38F,0.251F,0.318F); }}
		public static ColourRGB GladeGreen{ get{ return new ColourRGB(0.38F,0.518F,0.373F); }}
		public static ColourRGB ButterflyBush{ get{ return new ColourRGB(0.384F,0.306F,0.604F); }}
		public static ColourRGB Finch{ get{ return new ColourRGB(0.384F,0.4F,0.286F); }}
		public static ColourRGB Patina{ get{ return new ColourRGB(0.388F,0.604F,0.561F); }}
		public static ColourRGB Fern{ get{ return new ColourRGB(0.388F,0.718F,0.424F); }}
		public static ColourRGB BlueViolet{ get{ return new ColourRGB(0.392F,0.337F,0.718F); }}
		public static ColourRGB Siam{ get{ return new ColourRGB(0.392F,0.416F,0.329F); }}
		public static ColourRGB CornflowerBlue{ get{ return new ColourRGB(0.392F,0.584F,0.929F); }}
		public static ColourRGB Viking{ get{ return new ColourRGB(0.392F,0.8F,0.859F); }}
		/// <summary>
		/// Rosewood passes 0.396, 0.0, 0.043, with only a small third value beside a zero second
		/// argument. It opens the 0.396 group, ahead of PurpleHeart, FernFrond and WillowGrove.
		/// </summary>
		public static ColourRGB Rosewood{ get{ return new ColourRGB(0.396F,0.0F,0.043F); }}
		public static ColourRGB PurpleHeart{ get{ return new ColourRGB(0.396F,0.176F,0.757F); }}
		public static ColourRGB FernFrond{ get{ return new ColourRGB(0.396F,0.447F,0.125F); }}
		public static ColourRGB WillowGrove{ get{ return new ColourRGB(0.396F,0.455F,0.365F); }}
		/// <summary>
		/// Five entries share the first argument 0.4. BrightGreen and ScreaminGreen also tie on a
		/// second argument of 1.0, and their third arguments, 0.0 and 0.4, decide the order.
		/// </summary>
		public static ColourRGB Pompadour{ get{ return new ColourRGB(0.4F,0.0F,0.271F); }}
		public static ColourRGB DarkTan{ get{ return new ColourRGB(0.4F,0.063F,0.063F); }}
		public static ColourRGB SilverTree{ get{ return new ColourRGB(0.4F,0.71F,0.561F); }}
		public static ColourRGB BrightGreen{ get{ return new ColourRGB(0.4F,1.0F,0.0F); }}
		public static ColourRGB ScreaminGreen{ get{ return new ColourRGB(0.4F,1.0F,0.4F); }}
		public static ColourRGB BlackRose{ get{ return new ColourRGB(0.404F,0.012F,0.176F); }}
		public static ColourRGB Scampi{ get{ return new ColourRGB(0.404F,0.373F,0.651F); }}
		public static ColourRGB ViridianGreen{ get{ return new ColourRGB(0.404F,0.537F,0.459F); }}
		public static ColourRGB Christi{ get{ return new ColourRGB(0.404F,0.655F,0.071F); }}
		public static ColourRGB Finn{ get{ return new ColourRGB(0.412F,0.176F,0.329F); }}
		public static ColourRGB HairyHeath{ get{ return new ColourRGB(0.42F,0.165F,0.078F); }}
		public static ColourRGB RoyalPurple{ get{ return new ColourRGB(0.42F,0.247F,0.627F); }}
		public static ColourRGB ShingleFawn{ get{ return new ColourRGB(0.42F,0.306F,0.192F); }}
		/// <summary>
		/// OliveDrab, 0.42, 0.557, 0.137, closes the 0.42 group, whose second arguments climb
		/// 0.165, 0.247, 0.306 and 0.557. That 0.557 is the highest second argument in the group,
		/// which is why it comes last.
		/// </summary>
		public static ColourRGB OliveDrab{ get{ return new ColourRGB(0.42F,0.557F,0.137F); }}
		public static ColourRGB Eminence{ get{ return new ColourRGB(0.424F,0.188F,0.51F); }}
		public static ColourRGB TurquoiseBlue{ get{ return new ColourRGB(0.424F,0.855F,0.906F); }}
		public static ColourRGB Juniper{ get{ return new ColourRGB(0.427F,0.573F,0.573F); }}
		public static ColourRGB PaleSky{ get{ return new ColourRGB(0.431F,0.467F,0.514F); }}
		public static ColourRGB CafeRoyale{ get{ return new ColourRGB(0.435F,0.267F,0.047F); }}
		public static ColourRGB Highland{ get{ return new ColourRGB(0.435F,0.557F,0.388F); }}
		public static ColourRGB Limeade{ get{ return new ColourRGB(0.435F,0.616F,0.008F); }}
		public static ColourRGB Downy{ get{ return new ColourRGB(0.435F,0.816F,0.773F); }}
		/// <summary>
		/// SlateGray passes 0.439, 0.502, 0.565, three values that rise by about 0.063 each. It is
		/// the only entry whose first argument is 0.439.
		/// </summary>
		public static ColourRGB SlateGray{ get{ return new ColourRGB(0.439F,0.502F,0.565F); }}
		public static ColourRGB CedarWoodFinish{ get{ return new ColourRGB(0.443F,0.102F,0.0F); }}
		public static ColourRGB Affair{ get{ return new ColourRGB(0.443F,0.275F,0.576F); }}
		public static ColourRGB Studio{ get{ return new ColourRGB(0.443F,0.29F,0.698F); }}
		public static ColourRGB TobaccoBrown{ get{ return new ColourRGB(0.443F,0.365F,0.278F); }}
		/// <summary>
		/// YellowMetal and Olivetone end a group of six whose first argument is 0.443. The group's
		/// second arguments run 0.102, 0.275, 0.29, 0.365, 0.388 and 0.431.
		/// </summary>
		public static ColourRGB YellowMetal{ get{ return new ColourRGB(0.443F,0.388F,0.22F); }}
		public static ColourRGB Olivetone{ get{ return new ColourRGB(0.443F,0.431F,0.063F); }}
		public static ColourRGB VenetianRed{ get{ return new ColourRGB(0.447F,0.004F,0.059F); }}
		public static ColourRGB Seance{ get{ return new ColourRGB(0.451F,0.118F,0.561F); }}
		public static ColourRGB Kimberly{ get{ return new ColourRGB(0.451F,0.424F,0.624F); }}
		public static ColourRGB Crete{ get{ return new ColourRGB(0.451F,0.471F,0.161F); }}
		public static ColourRGB SpicyMustard{ get{ return new ColourRGB(0.455F,0.392F,0.051F); }}
		public static ColourRGB LimedAsh{ get{ return new ColourRGB(0.455F,0.49F,0.388F); }}
		public static ColourRGB Mantis{ get{ return new ColourRGB(0.455F,0.765F,0.396F); }}
		public static ColourRGB Cosmic{ get{ return new ColourRGB(0.463F,0.224F,0.365F); }}
		public static ColourRGB BlueMarguerite{ get{ return new ColourRGB(0.463F,0.4F,0.776F); }}
		public static ColourRGB Lima{ get{ return new ColourRGB(0.463F,0.741F,0.09F); }}
		public static ColourRGB Oxley{ get{ return new ColourRGB(0.467F,0.62F,0.525F); }}
		/// <summary>
		/// PastelGreen passes 0.467 in both the first and third arguments with 0.867 between them,
		/// much as GreenA does with 0.498 and 1.0, though it has no numbered steps.
		/// </summary>
		public static ColourRGB PastelGreen{ get{ return new ColourRGB(0.467F,0.867F,0.467F); }}
		public static ColourRGB ShipCove{ get{ return new ColourRGB(0.471F,0.545F,0.729F); }}
		public static ColourRGB SeaNymph{ get{ return new ColourRGB(0.471F,0.639F,0.612F); }}
		public static ColourRGB OldLavender{ get{ return new ColourRGB(0.475F,0.408F,0.471F); }}
		public static ColourRGB Rum{ get{ return new ColourRGB(0.475F,0.412F,0.537F); }}
		public static ColourRGB Siren{ get{ return new ColourRGB(0.478F,0.004F,0.227F); }}
		public static ColourRGB FuchsiaBlue{ get{ return new ColourRGB(0.478F,0.345F,0.757F); }}
		public static ColourRGB DeYork{ get{ return new ColourRGB(0.478F,0.769F,0.533F); }}
		public static ColourRGB RedBeech{ get{ return new ColourRGB(0.482F,0.22F,0.004F); }}
		public static ColourRGB Waterloo{ get{ return new ColourRGB(0.482F,0.486F,0.58F); }}
		public static ColourRGB Asparagus{ get{ return new ColourRGB(0.482F,0.627F,0.357F); }}
		public static ColourRGB KenyanCopper{ get{ return new ColourRGB(0.486F,0.11F,0.02F); }}
		public static ColourRGB Gumbo{ get{ return new ColourRGB(0.486F,0.631F,0.651F); }}
		public static ColourRGB Acapulco{ get{ return new ColourRGB(0.486F,0.69F,0.631F); }}
		public static ColourRGB Neptune{ get{ return new ColourRGB(0.486F,0.718F,0.733F); }}
		public static ColourRGB BayLeaf{ get{ return new ColourRGB(0.49F,0.663F,0.553F); }}
		public static ColourRGB Malibu{ get{ return new ColourRGB(0.49F,0.784F,0.969F); }}
		/// <summary>
		/// Bermuda, 0.49, 0.847, 0.776, is the last of three 0.49 entries, which are ordered by
		/// their second arguments 0.663, 0.784 and 0.847.
		/// </summary>
		public static ColourRGB Bermuda{ get{ return new ColourRGB(0.49F,0.847F,0.776F); }}
		public static ColourRGB Claret{ get{ return new ColourRGB(0.498F,0.09F,0.204F); }}
		public static ColourRGB Falcon{ get{ return new ColourRGB(0.498F,0.384F,0.427F); }}
		/// <summary>
		/// Chartreuse and Aquamarine tie on 0.498 and 1.0, so their third arguments, 0.0 and 0.831,
		/// decide the order. Claret and Falcon, with lower second arguments, come first in that
		/// group.
		/// </summary>
		public static ColourRGB Chartreuse{ get{ return new ColourRGB(0.498F,1.0F,0.0F); }}
		public static ColourRGB Aquamarine{ get{ return new ColourRGB(0.498F,1.0F,0.831F); }}
		public static ColourRGB RoseBudCherry{ get{ return new ColourRGB(0.502F,0.043F,0.278F); }}
		public static ColourRGB VividViolet{ get{ return new ColourRGB(0.502F,0.216F,0.565F); }}
		/// <summary>
		/// Olive passes 0.502, 0.502, 0.0: Teal's two numbers moved into the first and second
		/// positions. It sits third among five entries starting at 0.502, which are ordered by
		/// second arguments 0.043 to 0.8.
		/// </summary>
		public static ColourRGB Olive{ get{ return new ColourRGB(0.502F,0.502F,0.0F); }}
		public static ColourRGB GulfStream{ get{ return new ColourRGB(0.502F,0.702F,0.682F); }}
		public static ColourRGB Seagull{ get{ return new ColourRGB(0.502F,0.8F,0.918F); }}
		public static ColourRGB Nutmeg{ get{ return new ColourRGB(0.506F,0.259F,0.173F); }}
		/// <summary>
		/// Gunsmoke's three arguments, 0.51, 0.525 and 0.522, differ by at most 0.015, so it is
		/// nearly neutral, and the third argument is below the second.
		/// </summary>
		public static ColourRGB Gunsmoke{ get{ return new ColourRGB(0.51F,0.525F,0.522F); }}
		public static ColourRGB BattleshipGray{ get{ return new ColourRGB(0.51F,0.561F,0.447F); }}
		public static ColourRGB Merlot{ get{ return new ColourRGB(0.514F,0.098F,0.137F); }}
		public static ColourRGB Shadow{ get{ return new ColourRGB(0.514F,0.439F,0.314F); }}
		public static ColourRGB ChelseaCucumber{ get{ return new ColourRGB(0.514F,0.667F,0.365F); }}
		public static ColourRGB Plum{ get{ return new ColourRGB(0.518F,0.192F,0.475F); }}
		public static ColourRGB ChetwodeBlue{ get{ return new ColourRGB(0.522F,0.506F,0.851F); }}
		public static ColourRGB HalfBaked{ get{ return new ColourRGB(0.522F,0.769F,0.8F); }}
		public static ColourRGB RedDevil{ get{ return new ColourRGB(0.525F,0.004F,0.067F); }}
		public static ColourRGB Lotus{ get{ return new ColourRGB(0.525F,0.235F,0.235F); }}
		public static ColourRGB Ironstone{ get{ return new ColourRGB(0.525F,0.282F,0.235F); }}
		public static ColourRGB RustyNail{ get{ return new ColourRGB(0.525F,0.337F,0.039F); }}
		public static ColourRGB Disco{ get{ return new ColourRGB(0.529F,0.082F,0.314F); }}
		public static ColourRGB Sushi{ get{ return new ColourRGB(0.529F,0.671F,0.224F); }}
		public static ColourRGB SpicyMix{ get{ return new ColourRGB(0.533F,0.325F,0.259F); }}
		public static ColourRGB Kumera{ get{ return new ColourRGB(0.533F,0.384F,0.129F); }}
		public static ColourRGB Avocado{ get{ return new ColourRGB(0.533F,0.553F,0.396F); }}
		public static ColourRGB Camelot{ get{ return new ColourRGB(0.537F,0.204F,0.337F); }}
		public static ColourRGB CannonPink{ get{ return new ColourRGB(0.537F,0.263F,0.404F); }}
		public static ColourRGB BurntUmber{ get{ return new ColourRGB(0.541F,0.2F,0.141F); }}
		public static ColourRGB TrueV{ get{ return new ColourRGB(0.541F,0.451F,0.839F); }}
		public static ColourRGB ClayCreek{ get{ return new ColourRGB(0.541F,0.514F,0.376F); }}
		public static ColourRGB JordyBlue{ get{ return new ColourRGB(0.541F,0.725F,0.945F); }}
		/// <summary>
		/// Seven entries share the first argument 0.545, from ElectricViolet, with second argument
		/// 0.0 and third 1.0, to Riptide. ElectricViolet leads because 0.0 is the lowest possible
		/// second value.
		/// </summary>
		public static ColourRGB ElectricViolet{ get{ return new ColourRGB(0.545F,0.0F,1.0F); }}
		public static ColourRGB Monarch{ get{ return new ColourRGB(0.545F,0.027F,0.137F); }}
		public static ColourRGB CornHarvest{ get{ return new ColourRGB(0.545F,0.42F,0.043F); }}
		public static ColourRGB Mantle{ get{ return new ColourRGB(0.545F,0.612F,0.565F); }}
		public static ColourRGB Portage{ get{ return new ColourRGB(0.545F,0.624F,0.933F); }}
		public static ColourRGB Envy{ get{ return new ColourRGB(0.545F,0.651F,0.565F); }}
		public static ColourRGB Riptide{ get{ return new ColourRGB(0.545F,0.902F,0.847F); }}
		public static ColourRGB CardinalPink{ get{ return new ColourRGB(0.549F,0.02F,0.369F); }}
		public static ColourRGB MuleFawn{ get{ return new ColourRGB(0.549F,0.278F,0.184F); }}
		public static ColourRGB PottersClay{ get{ return new ColourRGB(0.549F,0.341F,0.22F); }}
		public static ColourRGB Cement{ get{ return new ColourRGB(0.553F,0.463F,0.384F); }}
		public static ColourRGB PoloBlue{ get{ return new ColourRGB(0.553F,0.659F,0.8F); }}
		/// <summary>
		/// RedBerry, 0.557, 0.0, 0.0, lights only the first argument, like the plain Red ladder but
		/// at a value that ladder never uses. It precedes Nepal, which shares 0.557 but has second
		/// argument 0.671.
		/// </summary>
		public static ColourRGB RedBerry{ get{ return new ColourRGB(0.557F,0.0F,0.0F); }}
		public static ColourRGB Nepal{ get{ return new ColourRGB(0.557F,0.671F,0.757F); }}
		public static ColourRGB Korma{ get{ return new ColourRGB(0.561F,0.294F,0.055F); }}
		public static ColourRGB VistaBlue{ get{ return new ColourRGB(0.561F,0.839F,0.706F); }}
		public static ColourRGB OldBrick{ get{ return new ColourRGB(0.565F,0.118F,0.118F); }}
		public static ColourRGB Sycamore{ get{ return new ColourRGB(0.565F,0.553F,0.224F); }}
		public static ColourRGB Sangria{ get{ return new ColourRGB(0.573F,0.0F,0.039F); }}
		public static ColourRGB Cumin{ get{ return new ColourRGB(0.573F,0.263F,0.129F); }}
		public static ColourRGB Cornflower{ get{ return new ColourRGB(0.576F,0.8F,0.918F); }}
		public static ColourRGB Strikemaster{ get{ return new ColourRGB(0.584F,0.388F,0.529F); }}
		public static ColourRGB PurpleMountainsMajesty{ get{ return new ColourRGB(0.588F,0.471F,0.714F); }}
		public static ColourRGB Pewter{ get{ return new ColourRGB(0.588F,0.659F,0.631F); }}
		public static ColourRGB SummerGreen{ get{ return new ColourRGB(0.588F,0.733F,0.671F); }}
		public static ColourRGB AuChico{ get{ return new ColourRGB(0.592F,0.376F,0.365F); }}
		public static ColourRGB Atlantis{ get{ return new ColourRGB(0.592F,0.804F,0.176F); }}
		public static ColourRGB Hacienda{ get{ return new ColourRGB(0.596F,0.506F,0.106F); }}
		public static ColourRGB MintGreen{ get{ return new ColourRGB(0.596F,1.0F,0.596F); }}
		/// <summary>
		/// Seven entries share the first argument 0.6, running by second argument from
		/// FreshEggplant's 0.0 to BlueBell's 0.6. BlueBell passes 0.6, 0.6, 0.8, so its first two
		/// channels are equal.
		/// </summary>
		public static ColourRGB FreshEggplant{ get{ return new ColourRGB(0.6F,0.0F,0.4F); }}
		public static ColourRGB VioletEggplant{ get{ return new ColourRGB(0.6F,0.067F,0.6F); }}
		public static ColourRGB Tamarillo{ get{ return new ColourRGB(0.6F,0.086F,0.075F); }}
		public static ColourRGB TotemPole{ get{ return new ColourRGB(0.6F,0.106F,0.027F); }}
		/// <summary>
		/// Amethyst, 0.6, 0.4, 0.8, uses only whole tenths. By the sort rule it sits after
		/// TotemPole's 0.106 and before MountbattenPink's 0.478 in second position.
		/// </summary>
		public static ColourRGB Amethyst{ get{ return new ColourRGB(0.6F,0.4F,0.8F); }}
		public static ColourRGB MountbattenPink{ get{ return new ColourRGB(0.6F,0.478F,0.553F); }}
		public static ColourRGB BlueBell{ get{ return new ColourRGB(0.6F,0.6F,0.8F); }}
		public static ColourRGB PrairieSand{ get{ return new ColourRGB(0.604F,0.22F,0.125F); }}
		public static ColourRGB Olivine{ get{ return new ColourRGB(0.604F,0.725F,0.451F); }}
		public static ColourRGB ShadowGreen{ get{ return new ColourRGB(0.604F,0.761F,0.722F); }}
		public static ColourRGB LemonGrass{ get{ return new ColourRGB(0.608F,0.62F,0.561F); }}
		public static ColourRGB Stiletto{ get{ return new ColourRGB(0.612F,0.2F,0.212F); }}
		public static ColourRGB HawaiianTan{ get{ return new ColourRGB(0.616F,0.337F,0.086F); }}
		public static ColourRGB GullGray{ get{ return new ColourRGB(0.616F,0.675F,0.718F); }}
		public static ColourRGB Pistachio{ get{ return new ColourRGB(0.616F,0.761F,0.035F); }}
		public static ColourRGB GrannySmithApple{ get{ return new ColourRGB(0.616F,0.878F,0.576F); }}
		public static ColourRGB SepiaSkin{ get{ return new ColourRGB(0.62F,0.357F,0.251F); }}
		public static ColourRGB Citron{ get{ return new ColourRGB(0.62F,0.663F,0.122F); }}
		public static ColourRGB RockBlue{ get{ return new ColourRGB(0.62F,0.694F,0.804F); }}
		public static ColourRGB MorningGlory{ get{ return new ColourRGB(0.62F,0.871F,0.878F); }}
		/// <summary>
		/// SantasGray, 0.624, 0.627, 0.694, has its first two arguments within 0.003 of each other.
		/// It precedes Sinbad, which also starts at 0.624 but has second argument 0.843.
		/// </summary>
		public static ColourRGB SantasGray{ get{ return new ColourRGB(0.624F,0.627F,0.694F); }}
		public static ColourRGB Sinbad{ get{ return new ColourRGB(0.624F,0.843F,0.827F); }}
		public static ColourRGB Tabasco{ get{ return new ColourRGB(0.627F,0.153F,0.071F); }}
		public static ColourRGB ButteredRum{ get{ return new ColourRGB(0.631F,0.459F,0.051F); }}
		public static ColourRGB WaterLeaf{ get{ return new ColourRGB(0.631F,0.914F,0.871F); }}
		public static ColourRGB CapePalliser{ get{ return new ColourRGB(0.635F,0.4F,0.271F); }}
		public static ColourRGB Pharlap{ get{ return new ColourRGB(0.639F,0.502F,0.482F); }}
		public static ColourRGB BlizzardBlue{ get{ return new ColourRGB(0.639F,0.89F,0.929F); }}
		public static ColourRGB Wistful{ get{ return new ColourRGB(0.643F,0.651F,0.827F); }}
		public static ColourRGB GreenSmoke{ get{ return new ColourRGB(0.643F,0.686F,0.431F); }}
		public static ColourRGB JazzberryJam{ get{ return new ColourRGB(0.647F,0.043F,0.369F); }}
		public static ColourRGB Zorba{ get{ return new ColourRGB(0.647F,0.608F,0.569F); }}
		public static ColourRGB Paarl{ get{ return new ColourRGB(0.651F,0.333F,0.161F); }}
		public static ColourRGB BarleyCorn{ get{ return new ColourRGB(0.651F,0.545F,0.357F); }}
		public static ColourRGB DonkeyBrown{ get{ return new ColourRGB(0.651F,0.573F,0.475F); }}
		public static ColourRGB MexicanRed{ get{ return new ColourRGB(0.655F,0.145F,0.145F); }}
		public static ColourRGB LuxorGold{ get{ return new ColourRGB(0.655F,0.533F,0.173F); }}
		public static ColourRGB RichGold{ get{ return new ColourRGB(0.659F,0.325F,0.027F); }}
		public static ColourRGB RenoSand{ get{ return new ColourRGB(0.659F,0.396F,0.082F); }}
		/// <summary>
		/// CoralTree belongs to the largest tie group here: nine entries start at 0.659, ordered by
		/// second arguments 0.325, 0.396, 0.42, 0.6, 0.647, 0.682, 0.686, 0.741 and 0.89.
		/// </summary>
		public static ColourRGB CoralTree{ get{ return new ColourRGB(0.659F,0.42F,0.42F); }}
		public static ColourRGB DullLavender{ get{ return new ColourRGB(0.659F,0.6F,0.902F); }}
		public static ColourRGB Tallow{ get{ return new ColourRGB(0.659F,0.647F,0.537F); }}
		public static ColourRGB Bud{ get{ return new ColourRGB(0.659F,0.682F,0.612F); }}
		public static ColourRGB Locust{ get{ return new ColourRGB(0.659F,0.686F,0.557F); }}
		public static ColourRGB Norway{ get{ return new ColourRGB(0.659F,0.741F,0.624F); }}
		public static ColourRGB Chinook{ get{ return new ColourRGB(0.659F,0.89F,0.741F); }}
		public static ColourRGB CadetBlue{ get{ return new ColourRGB(0.663F,0.698F,0.765F); }}
		public static ColourRGB TowerGray{ get{ return new ColourRGB(0.663F,0.741F,0.749F); }}
		public static ColourRGB Perano{ get{ return new ColourRGB(0.663F,0.745F,0.949F); }}
		public static ColourRGB NightShadz{ get{ return new ColourRGB(0.667F,0.216F,0.353F); }}
		public static ColourRGB Fire{ get{ return new ColourRGB(0.667F,0.259F,0.012F); }}
		public static ColourRGB Sandal{ get{ return new ColourRGB(0.667F,0.553F,0.435F); }}
		public static ColourRGB RegentStBlue{ get{ return new ColourRGB(0.667F,0.839F,0.902F); }}
		public static ColourRGB MagicMint{ get{ return new ColourRGB(0.667F,0.941F,0.82F); }}
		public static ColourRGB EastSide{ get{ return new ColourRGB(0.675F,0.569F,0.808F); }}
		public static ColourRGB LemonGinger{ get{ return new ColourRGB(0.675F,0.62F,0.133F); }}
		public static ColourRGB SpringRain{ get{ return new ColourRGB(0.675F,0.796F,0.694F); }}
		public static ColourRGB Conifer{ get{ return new ColourRGB(0.675F,0.867F,0.302F); }}
		public static ColourRGB Celadon{ get{ return new ColourRGB(0.675F,0.882F,0.686F); }}
		public static ColourRGB Mandalay{ get{ return new ColourRGB(0.678F,0.471F,0.106F); }}
		public static ColourRGB Casper{ get{ return new ColourRGB(0.678F,0.745F,0.82F); }}
		public static ColourRGB GreenYellow{ get{ return new ColourRGB(0.678F,1.0F,0.184F); }}
		public static ColourRGB HippiePink{ get{ return new ColourRGB(0.682F,0.271F,0.376F); }}
		public static ColourRGB Desert{ get{ return new ColourRGB(0.682F,0.376F,0.125F); }}
		public static ColourRGB Bouquet{ get{ return new ColourRGB(0.682F,0.502F,0.62F); }}
		public static ColourRGB MediumCarmine{ get{ return new ColourRGB(0.686F,0.251F,0.208F); }}
		public static ColourRGB AppleBlossom{ get{ return new ColourRGB(0.686F,0.302F,0.263F); }}
		public static ColourRGB BrownRust{ get{ return new ColourRGB(0.686F,0.349F,0.243F); }}
		public static ColourRGB Cadillac{ get{ return new ColourRGB(0.69F,0.298F,0.416F); }}
		public static ColourRGB Matrix{ get{ return new ColourRGB(0.69F,0.365F,0.329F); }}
		public static ColourRGB Tapestry{ get{ return new ColourRGB(0.69F,0.369F,0.506F); }}
		public static ColourRGB MaiTai{ get{ return new ColourRGB(0.69F,0.4F,0.031F); }}
		public static ColourRGB PowderBlue{ get{ return new ColourRGB(0.69F,0.878F,0.902F); }}
		public static ColourRGB InchWorm{ get{ return new ColourRGB(0.69F,0.89F,0.075F); }}
		/// <summary>
		/// BrightRed, 0.694, 0.0, 0.0, lights only the first argument. Its zero second argument
		/// puts it first among the three 0.694 entries, ahead of SantaFe and IceCold.
		/// </summary>
		public static ColourRGB BrightRed{ get{ return new ColourRGB(0.694F,0.0F,0.0F); }}
		public static ColourRGB SantaFe{ get{ return new ColourRGB(0.694F,0.427F,0.322F); }}
		public static ColourRGB IceCold{ get{ return new ColourRGB(0.694F,0.957F,0.906F); }}
		public static ColourRGB Shiraz{ get{ return new ColourRGB(0.698F,0.035F,0.192F); }}
		public static ColourRGB BilobaFlower{ get{ return new ColourRGB(0.698F,0.631F,0.918F); }}
		public static ColourRGB TallPoppy{ get{ return new ColourRGB(0.702F,0.176F,0.161F); }}
		public static ColourRGB HotToddy{ get{ return new ColourRGB(0.702F,0.502F,0.027F); }}
		public static ColourRGB LaRioja{ get{ return new ColourRGB(0.702F,0.757F,0.063F); }}
		public static ColourRGB JungleMist{ get{ return new ColourRGB(0.706F,0.812F,0.827F); }}
		public static ColourRGB TurkishRose{ get{ return new ColourRGB(0.71F,0.447F,0.506F); }}
		public static ColourRGB Lavender{ get{ return new ColourRGB(0.71F,0.494F,0.863F); }}
		public static ColourRGB OliveGreen{ get{ return new ColourRGB(0.71F,0.702F,0.361F); }}
		public static ColourRGB Hibiscus{ get{ return new ColourRGB(0.714F,0.192F,0.424F); }}
		public static ColourRGB Eagle{ get{ return new ColourRGB(0.714F,0.729F,0.643F); }}
		public static ColourRGB Spindle{ get{ return new ColourRGB(0.714F,0.82F,0.918F); }}
		public static ColourRGB GumLeaf{ get{ return new ColourRGB(0.714F,0.827F,0.749F); }}
		public static ColourRGB Husk{ get{ return new ColourRGB(0.718F,0.643F,0.345F); }}
		public static ColourRGB Madang{ get{ return new ColourRGB(0.718F,0.941F,0.745F); }}
		public static ColourRGB MilanoRed{ get{ return new ColourRGB(0.722F,0.067F,0.016F); }}
		/// <summary>
		/// Copper, 0.722, 0.451, 0.2, is one of six entries starting at 0.722. MilanoRed, with
		/// second argument 0.067, leads the group, and Sail, at 0.878, ends it.
		/// </summary>
		public static ColourRGB Copper{ get{ return new ColourRGB(0.722F,0.451F,0.2F); }}
		public static ColourRGB Gimblet{ get{ return new ColourRGB(0.722F,0.71F,0.416F); }}
		public static ColourRGB GreenSpring{ get{ return new ColourRGB(0.722F,0.757F,0.694F); }}
		public static ColourRGB Celery{ get{ return new ColourRGB(0.722F,0.761F,0.365F); }}
		public static ColourRGB Sail{ get{ return new ColourRGB(0.722F,0.878F,0.976F); }}
		public static ColourRGB Chestnut{ get{ return new ColourRGB(0.725F,0.306F,0.282F); }}
		public static ColourRGB Marigold{ get{ return new ColourRGB(0.725F,0.553F,0.157F); }}
		public static ColourRGB WildWillow{ get{ return new ColourRGB(0.725F,0.769F,0.416F); }}
		public static ColourRGB Bourbon{ get{ return new ColourRGB(0.729F,0.435F,0.118F); }}
		public static ColourRGB Charlotte{ get{ return new ColourRGB(0.729F,0.933F,0.976F); }}
		public static ColourRGB MediumRedViolet{ get{ return new ColourRGB(0.733F,0.2F,0.522F); }}
		public static ColourRGB BrandyRose{ get{ return new ColourRGB(0.733F,0.537F,0.514F); }}
		public static ColourRGB RioGrande{ get{ return new ColourRGB(0.733F,0.816F,0.035F); }}
		public static ColourRGB Tuscany{ get{ return new ColourRGB(0.741F,0.369F,0.18F); }}
		public static ColourRGB Quicksand{ get{ return new ColourRGB(0.741F,0.592F,0.557F); }}
		public static ColourRGB Chatelle{ get{ return new ColourRGB(0.741F,0.702F,0.78F); }}
		public static ColourRGB LondonHue{ get{ return new ColourRGB(0.745F,0.651F,0.765F); }}
		public static ColourRGB Fuego{ get{ return new ColourRGB(0.745F,0.871F,0.051F); }}
		public static ColourRGB RoseOfSharon{ get{ return new ColourRGB(0.749F,0.333F,0.0F); }}
		public static ColourRGB KeyLimePie{ get{ return new ColourRGB(0.749F,0.788F,0.129F); }}
		public static ColourRGB Ziggurat{ get{ return new ColourRGB(0.749F,0.859F,0.886F); }}
		/// <summary>
		/// Lime, 0.749, 1.0, 0.0, ends the 0.749 group because its second argument is 1.0. The
		/// following Thunderbird starts the next group at a first argument of 0.753.
		/// </summary>
		public static ColourRGB Lime{ get{ return new ColourRGB(0.749F,1.0F,0.0F); }}
		public static ColourRGB Thunderbird{ get{ return new ColourRGB(0.753F,0.169F,0.094F); }}
		public static ColourRGB Mojo{ get{ return new ColourRGB(0.753F,0.278F,0.216F); }}
		public static ColourRGB FuchsiaPink{ get{ return new ColourRGB(0.757F,0.329F,0.757F); }}
		public static ColourRGB BuddhaGold{ get{ return new ColourRGB(0.757F,0.627F,0.016F); }}
		public static ColourRGB Sulu{ get{ return new ColourRGB(0.757F,0.941F,0.486F); }}
		public static ColourRGB Indochine{ get{ return new ColourRGB(0.761F,0.42F,0.012F); }}
		public static ColourRGB Twine{ get{ return new ColourRGB(0.761F,0.584F,0.365F); }}
		public static ColourRGB JaggedIce{ get{ return new ColourRGB(0.761F,0.91F,0.898F); }}
		public static ColourRGB MaroonFlush{ get{ return new ColourRGB(0.765F,0.129F,0.282F); }}
		public static ColourRGB IndianKhaki{ get{ return new ColourRGB(0.765F,0.69F,0.569F); }}
		public static ColourRGB PeriwinkleGray{ get{ return new ColourRGB(0.765F,0.804F,0.902F); }}
		public static ColourRGB TropicalBlue{ get{ return new ColourRGB(0.765F,0.867F,0.976F); }}
		public static ColourRGB Cardinal{ get{ return new ColourRGB(0.769F,0.118F,0.227F); }}
		public static ColourRGB FuzzyWuzzyBrown{ get{ return new ColourRGB(0.769F,0.337F,0.333F); }}
		public static ColourRGB OrangeRoughy{ get{ return new ColourRGB(0.769F,0.341F,0.098F); }}
		public static ColourRGB MintTulip{ get{ return new ColourRGB(0.769F,0.957F,0.922F); }}
		/// <summary>
		/// Nugget and Tussock tie on 0.773 and 0.6, and their third arguments, 0.133 and 0.294,
		/// settle the order, the same rule that separates Valentino and Jagger.
		/// </summary>
		public static ColourRGB Nugget{ get{ return new ColourRGB(0.773F,0.6F,0.133F); }}
		public static ColourRGB Tussock{ get{ return new ColourRGB(0.773F,0.6F,0.294F); }}
		public static ColourRGB SeaMist{ get{ return new ColourRGB(0.773F,0.859F,0.792F); }}
		public static ColourRGB YellowGreen{ get{ return new ColourRGB(0.773F,0.882F,0.478F); }}
		public static ColourRGB BrickRed{ get{ return new ColourRGB(0.776F,0.176F,0.259F); }}
		public static ColourRGB Contessa{ get{ return new ColourRGB(0.776F,0.447F,0.42F); }}
		public static ColourRGB Monza{ get{ return new ColourRGB(0.78F,0.012F,0.118F); }}
		public static ColourRGB RedViolet{ get{ return new ColourRGB(0.78F,0.082F,0.522F); }}
		/// <summary>
		/// Melrose, 0.78, 0.757, 1.0, has its third argument at the maximum. It still sorts by its
		/// second argument, 0.757, between RedViolet's 0.082 and PineGlade's 0.804.
		/// </summary>
		public static ColourRGB Melrose{ get{ return new ColourRGB(0.78F,0.757F,1.0F); }}
		public static ColourRGB PineGlade{ get{ return new ColourRGB(0.78F,0.804F,0.565F); }}
		public static ColourRGB Lilac{ get{ return new ColourRGB(0.784F,0.635F,0.784F); }}
		public static ColourRGB HokeyPokey{ get{ return new ColourRGB(0.784F,0.647F,0.157F); }}
		public static ColourRGB Laser{ get{ return new ColourRGB(0.784F,0.71F,0.408F); }}
		public static ColourRGB Edgewater{ get{ return new ColourRGB(0.784F,0.89F,0.843F); }}
		public static ColourRGB Piper{ get{ return new ColourRGB(0.788F,0.388F,0.137F); }}
		public static ColourRGB Pizza{ get{ return new ColourRGB(0.788F,0.58F,0.082F); }}
		public static ColourRGB LightWisteria{ get{ return new ColourRGB(0.788F,0.627F,0.863F); }}
		public static ColourRGB Sundance{ get{ return new ColourRGB(0.788F,0.702F,0.357F); }}
		public static ColourRGB EarlsGreen{ get{ return new ColourRGB(0.788F,0.725F,0.231F); }}
		/// <summary>
		/// Reef and AeroBlue tie on 0.788 and 1.0, so their third arguments, 0.635 and 0.898,
		/// decide the order. They close a group of seven starting at 0.788.
		/// </summary>
		public static ColourRGB Reef{ get{ return new ColourRGB(0.788F,1.0F,0.635F); }}
		public static ColourRGB AeroBlue{ get{ return new ColourRGB(0.788F,1.0F,0.898F); }}
		public static ColourRGB Turmeric{ get{ return new ColourRGB(0.792F,0.733F,0.282F); }}
		public static ColourRGB Viola{ get{ return new ColourRGB(0.796F,0.561F,0.663F); }}
		public static ColourRGB BurntOrange{ get{ return new ColourRGB(0.8F,0.333F,0.0F); }}
		/// <summary>
		/// Periwinkle, 0.8, 0.8, 1.0, shares 0.8 in its first two arguments with Yellow1's first
		/// two, but carries a full third channel. BurntOrange and ElectricLime flank it within the
		/// 0.8 group.
		/// </summary>
		public static ColourRGB Periwinkle{ get{ return new ColourRGB(0.8F,0.8F,1.0F); }}
		public static ColourRGB ElectricLime{ get{ return new ColourRGB(0.8F,1.0F,0.0F); }}
		public static ColourRGB Onahau{ get{ return new ColourRGB(0.804F,0.957F,1.0F); }}
		public static ColourRGB SorrellBrown{ get{ return new ColourRGB(0.808F,0.725F,0.561F); }}
		public static ColourRGB Eunry{ get{ return new ColourRGB(0.812F,0.639F,0.616F); }}
		public static ColourRGB HummingBird{ get{ return new ColourRGB(0.812F,0.976F,0.953F); }}
		public static ColourRGB Hopbush{ get{ return new ColourRGB(0.816F,0.427F,0.631F); }}
		public static ColourRGB Meteor{ get{ return new ColourRGB(0.816F,0.49F,0.071F); }}
		public static ColourRGB Prelude{ get{ return new ColourRGB(0.816F,0.753F,0.898F); }}
		public static ColourRGB TeaGreen{ get{ return new ColourRGB(0.816F,0.941F,0.753F); }}
		public static ColourRGB Pear{ get{ return new ColourRGB(0.82F,0.886F,0.192F); }}
		public static ColourRGB RawSienna{ get{ return new ColourRGB(0.824F,0.49F,0.275F); }}
		public static ColourRGB CareysPink{ get{ return new ColourRGB(0.824F,0.62F,0.667F); }}
		public static ColourRGB Deco{ get{ return new ColourRGB(0.824F,0.855F,0.592F); }}
		public static ColourRGB Gossip{ get{ return new ColourRGB(0.824F,0.973F,0.69F); }}
		public static ColourRGB Charm{ get{ return new ColourRGB(0.831F,0.455F,0.58F); }}
		public static ColourRGB BirdFlower{ get{ return new ColourRGB(0.831F,0.804F,0.086F); }}
		public static ColourRGB HawkesBlue{ get{ return new ColourRGB(0.831F,0.886F,0.988F); }}
		public static ColourRGB Grenadier{ get{ return new ColourRGB(0.835F,0.275F,0.0F); }}
		public static ColourRGB CanCan{ get{ return new ColourRGB(0.835F,0.569F,0.643F); }}
		public static ColourRGB Whiskey{ get{ return new ColourRGB(0.835F,0.604F,0.435F); }}
		public static ColourRGB MyPink{ get{ return new ColourRGB(0.839F,0.569F,0.533F); }}
		public static ColourRGB Tacha{ get{ return new ColourRGB(0.839F,0.773F,0.384F); }}
		public static ColourRGB MoonRaker{ get{ return new ColourRGB(0.839F,0.808F,0.965F); }}
		public static ColourRGB NewYorkPink{ get{ return new ColourRGB(0.843F,0.514F,0.498F); }}
		public static ColourRGB Valencia{ get{ return new ColourRGB(0.847F,0.267F,0.216F); }}
		public static ColourRGB Japonica{ get{ return new ColourRGB(0.847F,0.486F,0.388F); }}
		/// <summary>
		/// Thistle passes 0.847 in both the first and third arguments, with 0.749 between them, so
		/// its second channel is the lowest. It ends the 0.847 group after Valencia and Japonica.
		/// </summary>
		public static ColourRGB Thistle{ get{ return new ColourRGB(0.847F,0.749F,0.847F); }}
		public static ColourRGB Cabaret{ get{ return new ColourRGB(0.851F,0.286F,0.447F); }}
		public static ColourRGB Cameo{ get{ return new ColourRGB(0.851F,0.725F,0.608F); }}
		public static ColourRGB Tana{ get{ return new ColourRGB(0.851F,0.863F,0.757F); }}
		public static ColourRGB Cerise{ get{ return new ColourRGB(0.855F,0.196F,0.529F); }}
		public static ColourRGB FlamePea{ get{ return new ColourRGB(0.855F,0.357F,0.22F); }}
		public static ColourRGB Bamboo{ get{ return new ColourRGB(0.855F,0.388F,0.016F); }}
		public static ColourRGB RedDamask{ get{ return new ColourRGB(0.855F,0.416F,0.255F); }}
		/// <summary>
		/// Orchid sits fifth in a nine-entry group starting at 0.855, whose second arguments climb
		/// 0.196, 0.357, 0.388, 0.416, 0.439, 0.541, 0.647, 0.925 and 0.957.
		/// </summary>
		public static ColourRGB Orchid{ get{ return new ColourRGB(0.855F,0.439F,0.839F); }}
		public static ColourRGB Copperfield{ get{ return new ColourRGB(0.855F,0.541F,0.404F); }}
		public static ColourRGB GoldenGrass{ get{ return new ColourRGB(0.855F,0.647F,0.125F); }}
		public static ColourRGB Zanah{ get{ return new ColourRGB(0.855F,0.925F,0.839F); }}
		public static ColourRGB Iceberg{ get{ return new ColourRGB(0.855F,0.957F,0.941F); }}
		public static ColourRGB DiSerria{ get{ return new ColourRGB(0.859F,0.6F,0.369F); }}
		public static ColourRGB Crimson{ get{ return new ColourRGB(0.863F,0.078F,0.235F); }}
		public static ColourRGB Galliano{ get{ return new ColourRGB(0.863F,0.698F,0.047F); }}
		public static ColourRGB Blossom{ get{ return new ColourRGB(0.863F,0.706F,0.737F); }}
		public static ColourRGB Wattle{ get{ return new ColourRGB(0.863F,0.843F,0.278F); }}
		public static ColourRGB Caper{ get{ return new ColourRGB(0.863F,0.929F,0.706F); }}
		public static ColourRGB CeriseRed{ get{ return new ColourRGB(0.871F,0.192F,0.388F); }}
		public static ColourRGB Roman{ get{ return new ColourRGB(0.871F,0.388F,0.376F); }}
		public static ColourRGB Tumbleweed{ get{ return new ColourRGB(0.871F,0.651F,0.506F); }}
		/// <summary>
		/// Wafer, 0.871, 0.796, 0.776, has arguments within 0.095 of each other. It is fourth of
		/// six 0.871 entries, which run by second argument from CeriseRed's 0.192 to Barberry's
		/// 0.843.
		/// </summary>
		public static ColourRGB Wafer{ get{ return new ColourRGB(0.871F,0.796F,0.776F); }}
		public static ColourRGB Sapling{ get{ return new ColourRGB(0.871F,0.831F,0.643F); }}
		public static ColourRGB Barberry{ get{ return new ColourRGB(0.871F,0.843F,0.09F); }}
		public static ColourRGB Heliotrope{ get{ return new ColourRGB(0.875F,0.451F,1.0F); }}
		public static ColourRGB Apache{ get{ return new ColourRGB(0.875F,0.745F,0.435F); }}
		public static ColourRGB Chenin{ get{ return new ColourRGB(0.875F,0.804F,0.435F); }}
		/// <summary>
		/// ChartreuseYellow, 0.875, 1.0, 0.0, ends the 0.875 group at the maximum second argument,
		/// as Lime and Harlequin end theirs.
		/// </summary>
		public static ColourRGB ChartreuseYellow{ get{ return new ColourRGB(0.875F,1.0F,0.0F); }}
		public static ColourRGB Anzac{ get{ return new ColourRGB(0.878F,0.714F,0.275F); }}
		public static ColourRGB Equator{ get{ return new ColourRGB(0.882F,0.737F,0.392F); }}
		public static ColourRGB PinkFlare{ get{ return new ColourRGB(0.882F,0.753F,0.784F); }}
		public static ColourRGB Mandy{ get{ return new ColourRGB(0.886F,0.329F,0.396F); }}
		public static ColourRGB Terracotta{ get{ return new ColourRGB(0.886F,0.447F,0.357F); }}
		public static ColourRGB GoldenBell{ get{ return new ColourRGB(0.886F,0.537F,0.075F); }}
		public static ColourRGB Shocking{ get{ return new ColourRGB(0.886F,0.573F,0.753F); }}
		public static ColourRGB Dixie{ get{ return new ColourRGB(0.886F,0.58F,0.094F); }}
		public static ColourRGB LightOrchid{ get{ return new ColourRGB(0.886F,0.612F,0.824F); }}
		public static ColourRGB Snuff{ get{ return new ColourRGB(0.886F,0.847F,0.929F); }}
		public static ColourRGB Razzmatazz{ get{ return new ColourRGB(0.89F,0.043F,0.361F); }}
		public static ColourRGB AlizarinCrimson{ get{ return new ColourRGB(0.89F,0.149F,0.212F); }}
		public static ColourRGB CavernPink{ get{ return new ColourRGB(0.89F,0.745F,0.745F); }}
		public static ColourRGB Mindaro{ get{ return new ColourRGB(0.89F,0.976F,0.533F); }}
		public static ColourRGB DeepBlush{ get{ return new ColourRGB(0.894F,0.463F,0.596F); }}
		public static ColourRGB Melanie{ get{ return new ColourRGB(0.894F,0.761F,0.835F); }}
		public static ColourRGB Sunflower{ get{ return new ColourRGB(0.894F,0.831F,0.133F); }}
		public static ColourRGB SnowFlurry{ get{ return new ColourRGB(0.894F,1.0F,0.82F); }}
		public static ColourRGB Amaranth{ get{ return new ColourRGB(0.898F,0.169F,0.314F); }}
		/// <summary>
		/// BonJour, 0.898, 0.878, 0.882, has its three arguments within 0.02 of each other. It
		/// follows Amaranth, which shares 0.898 but has the far lower second argument 0.169.
		/// </summary>
		public static ColourRGB BonJour{ get{ return new ColourRGB(0.898F,0.878F,0.882F); }}
		public static ColourRGB Trinidad{ get{ return new ColourRGB(0.902F,0.306F,0.012F); }}
		public static ColourRGB GoldSand{ get{ return new ColourRGB(0.902F,0.745F,0.541F); }}
		public static ColourRGB Cashmere{ get{ return new ColourRGB(0.902F,0.745F,0.647F); }}
		public static ColourRGB MangoTango{ get{ return new ColourRGB(0.906F,0.447F,0.0F); }}
		public static ColourRGB Christine{ get{ return new ColourRGB(0.906F,0.451F,0.039F); }}
		public static ColourRGB TonysPink{ get{ return new ColourRGB(0.906F,0.624F,0.549F); }}
		/// <summary>
		/// TonysPink and Kobi tie on 0.906 and 0.624, and their third arguments, 0.549 and 0.769,
		/// set their order inside a seven-entry 0.906 group.
		/// </summary>
		public static ColourRGB Kobi{ get{ return new ColourRGB(0.906F,0.624F,0.769F); }}
		public static ColourRGB RoseFog{ get{ return new ColourRGB(0.906F,0.737F,0.706F); }}
		public static ColourRGB Corn{ get{ return new ColourRGB(0.906F,0.749F,0.02F); }}
		public static ColourRGB Putty{ get{ return new ColourRGB(0.906F,0.804F,0.549F); }}
		public static ColourRGB FireBush{ get{ return new ColourRGB(0.91F,0.6F,0.157F); }}
		public static ColourRGB BurntSienna{ get{ return new ColourRGB(0.914F,0.455F,0.318F); }}
		public static ColourRGB Confetti{ get{ return new ColourRGB(0.914F,0.843F,0.353F); }}
		public static ColourRGB Carissma{ get{ return new ColourRGB(0.918F,0.533F,0.659F); }}
		public static ColourRGB Porsche{ get{ return new ColourRGB(0.918F,0.682F,0.412F); }}
		public static ColourRGB TulipTree{ get{ return new ColourRGB(0.918F,0.702F,0.231F); }}
		public static ColourRGB RobRoy{ get{ return new ColourRGB(0.918F,0.776F,0.455F); }}
		public static ColourRGB Apricot{ get{ return new ColourRGB(0.922F,0.576F,0.451F); }}
		public static ColourRGB FuelYellow{ get{ return new ColourRGB(0.925F,0.663F,0.153F); }}
		public static ColourRGB Ronchi{ get{ return new ColourRGB(0.925F,0.773F,0.306F); }}
		public static ColourRGB FrenchLilac{ get{ return new ColourRGB(0.925F,0.78F,0.933F); }}
		public static ColourRGB WildRice{ get{ return new ColourRGB(0.925F,0.878F,0.565F); }}
		public static ColourRGB FallGreen{ get{ return new ColourRGB(0.925F,0.922F,0.741F); }}
		public static ColourRGB Starship{ get{ return new ColourRGB(0.925F,0.949F,0.271F); }}
		public static ColourRGB RedRibbon{ get{ return new ColourRGB(0.929F,0.039F,0.247F); }}
		public static ColourRGB Tango{ get{ return new ColourRGB(0.929F,0.478F,0.11F); }}
		public static ColourRGB SeaPink{ get{ return new ColourRGB(0.929F,0.596F,0.62F); }}
		public static ColourRGB Tacao{ get{ return new ColourRGB(0.929F,0.702F,0.506F); }}
		public static ColourRGB Primrose{ get{ return new ColourRGB(0.929F,0.918F,0.6F); }}
		public static ColourRGB Honeysuckle{ get{ return new ColourRGB(0.929F,0.988F,0.518F); }}
		public static ColourRGB LavenderMagenta{ get{ return new ColourRGB(0.933F,0.51F,0.933F); }}
		public static ColourRGB BeautyBush{ get{ return new ColourRGB(0.933F,0.757F,0.745F); }}
		public static ColourRGB Flax{ get{ return new ColourRGB(0.933F,0.863F,0.51F); }}
		public static ColourRGB Manz{ get{ return new ColourRGB(0.933F,0.937F,0.471F); }}
		public static ColourRGB Jonquil{ get{ return new ColourRGB(0.933F,1.0F,0.604F); }}
		public static ColourRGB Jaffa{ get{ return new ColourRGB(0.937F,0.525F,0.247F); }}
		public static ColourRGB GoldenDream{ get{ return new ColourRGB(0.941F,0.835F,0.176F); }}
		public static ColourRGB Wewak{ get{ return new ColourRGB(0.945F,0.608F,0.671F); }}
		public static ColourRGB Tidal{ get{ return new ColourRGB(0.945F,1.0F,0.678F); }}
		public static ColourRGB Chiffon{ get{ return new ColourRGB(0.945F,1.0F,0.784F); }}
		public static ColourRGB Flamingo{ get{ return new ColourRGB(0.949F,0.333F,0.165F); }}
		public static ColourRGB Pomegranate{ get{ return new ColourRGB(0.953F,0.278F,0.137F); }}
		public static ColourRGB Buttercup{ get{ return new ColourRGB(0.953F,0.678F,0.086F); }}
		public static ColourRGB Canary{ get{ return new ColourRGB(0.953F,0.984F,0.384F); }}
		/// <summary>
		/// HollywoodCerise, 0.957, 0.0, 0.631, opens the 0.957 group because of its zero second
		/// argument. SandyBrown, Saffron and RipeLemon follow by second arguments 0.643, 0.769 and
		/// 0.847.
		/// </summary>
		public static ColourRGB HollywoodCerise{ get{ return new ColourRGB(0.957F,0.0F,0.631F); }}
		public static ColourRGB SandyBrown{ get{ return new ColourRGB(0.957F,0.643F,0.376F); }}
		public static ColourRGB Saffron{ get{ return new ColourRGB(0.957F,0.769F,0.188F); }}
		public static ColourRGB RipeLemon{ get{ return new ColourRGB(0.957F,0.847F,0.11F); }}
		public static ColourRGB Froly{ get{ return new ColourRGB(0.961F,0.459F,0.518F); }}
		public static ColourRGB CreamCan{ get{ return new ColourRGB(0.961F,0.784F,0.361F); }}
		public static ColourRGB Manhattan{ get{ return new ColourRGB(0.961F,0.788F,0.6F); }}
		public static ColourRGB AustralianMint{ get{ return new ColourRGB(0.961F,1.0F,0.745F); }}
		public static ColourRGB FrenchRose{ get{ return new ColourRGB(0.965F,0.29F,0.541F); }}
		public static ColourRGB BrilliantRose{ get{ return new ColourRGB(0.965F,0.325F,0.651F); }}
		public static ColourRGB Illusion{ get{ return new ColourRGB(0.965F,0.643F,0.788F); }}
		public static ColourRGB PersianPink{ get{ return new ColourRGB(0.969F,0.498F,0.745F); }}
		public static ColourRGB Rajah{ get{ return new ColourRGB(0.969F,0.714F,0.408F); }}
		public static ColourRGB Azalea{ get{ return new ColourRGB(0.969F,0.784F,0.855F); }}
		public static ColourRGB Casablanca{ get{ return new ColourRGB(0.973F,0.722F,0.325F); }}
		public static ColourRGB EnergyYellow{ get{ return new ColourRGB(0.973F,0.867F,0.361F); }}
		public static ColourRGB Texas{ get{ return new ColourRGB(0.973F,0.976F,0.612F); }}
		public static ColourRGB Carnation{ get{ return new ColourRGB(0.976F,0.353F,0.38F); }}
		public static ColourRGB Dolly{ get{ return new ColourRGB(0.976F,1.0F,0.545F); }}
		public static ColourRGB Ecstasy{ get{ return new ColourRGB(0.98F,0.471F,0.078F); }}
		/// <summary>
		/// Turbo, 0.98, 0.902, 0.0, is the second of two entries at 0.98, after Ecstasy's 0.471.
		/// The literal 0.98 sorts as 0.980, ahead of the 0.984 group.
		/// </summary>
		public static ColourRGB Turbo{ get{ return new ColourRGB(0.98F,0.902F,0.0F); }}
		public static ColourRGB BrinkPink{ get{ return new ColourRGB(0.984F,0.376F,0.498F); }}
		public static ColourRGB Geraldine{ get{ return new ColourRGB(0.984F,0.537F,0.537F); }}
		public static ColourRGB LavenderRose{ get{ return new ColourRGB(0.984F,0.627F,0.89F); }}
		public static ColourRGB LavenderPink{ get{ return new ColourRGB(0.984F,0.682F,0.824F); }}
		public static ColourRGB RoseBud{ get{ return new ColourRGB(0.984F,0.698F,0.639F); }}
		public static ColourRGB ApricotPeach{ get{ return new ColourRGB(0.984F,0.808F,0.694F); }}
		public static ColourRGB MarigoldYellow{ get{ return new ColourRGB(0.984F,0.91F,0.439F); }}
		public static ColourRGB SweetCorn{ get{ return new ColourRGB(0.984F,0.918F,0.549F); }}
		public static ColourRGB ShockingPink{ get{ return new ColourRGB(0.988F,0.059F,0.753F); }}
		public static ColourRGB TickleMePink{ get{ return new ColourRGB(0.988F,0.502F,0.647F); }}
		public static ColourRGB TreePoppy{ get{ return new ColourRGB(0.988F,0.612F,0.114F); }}
		public static ColourRGB LightningYellow{ get{ return new ColourRGB(0.988F,0.753F,0.118F); }}
		public static ColourRGB Goldenrod{ get{ return new ColourRGB(0.988F,0.839F,0.404F); }}
		public static ColourRGB TorchRed{ get{ return new ColourRGB(0.992F,0.055F,0.208F); }}
		public static ColourRGB Crusta{ get{ return new ColourRGB(0.992F,0.482F,0.2F); }}
		public static ColourRGB SweetPink{ get{ return new ColourRGB(0.992F,0.624F,0.635F); }}
		public static ColourRGB Lemon{ get{ return new ColourRGB(0.992F,0.914F,0.063F); }}
		public static ColourRGB PersianRose{ get{ return new ColourRGB(0.996F,0.157F,0.635F); }}
		public static ColourRGB Bittersweet{ get{ return new ColourRGB(0.996F,0.435F,0.369F); }}
		public static ColourRGB California{ get{ return new ColourRGB(0.996F,0.616F,0.016F); }}
		public static ColourRGB YellowSea{ get{ return new ColourRGB(0.996F,0.663F,0.016F); }}
		public static ColourRGB BrightSun{ get{ return new ColourRGB(0.996F,0.827F,0.235F); }}
		/// <summary>
		/// Rose opens the last group, whose first argument is 1.0. Inside it the second argument
		/// rises from 0.0 to 1.0, and the tied pairs, such as WildStrawberry with RazzleDazzleRose
		/// and BlazeOrange with PinkFlamingo, split by third argument.
		/// </summary>
		public static ColourRGB Rose{ get{ return new ColourRGB(1.0F,0.0F,0.498F); }}
		public static ColourRGB PurplePizzazz{ get{ return new ColourRGB(1.0F,0.0F,0.8F); }}
		public static ColourRGB Scarlet{ get{ return new ColourRGB(1.0F,0.141F,0.0F); }}
		public static ColourRGB WildStrawberry{ get{ return new ColourRGB(1.0F,0.2F,0.6F); }}
		public static ColourRGB RazzleDazzleRose{ get{ return new ColourRGB(1.0F,0.2F,0.8F); }}
		public static ColourRGB RadicalRed{ get{ return new ColourRGB(1.0F,0.208F,0.369F); }}
		public static ColourRGB Vermilion{ get{ return new ColourRGB(1.0F,0.302F,0.0F); }}
		public static ColourRGB OutrageousOrange{ get{ return new ColourRGB(1.0F,0.376F,0.216F); }}
		public static ColourRGB BlazeOrange{ get{ return new ColourRGB(1.0F,0.4F,0.0F); }}
		public static ColourRGB PinkFlamingo{ get{ return new ColourRGB(1.0F,0.4F,1.0F); }}
		/// <summary>
		/// Orange, 1.0, 0.408, 0.122, sits between PinkFlamingo's 0.4 and HotPink's 0.412 in second
		/// position. It has no numbered steps, unlike OrangeA and OrangeB.
		/// </summary>
		public static ColourRGB Orange{ get{ return new ColourRGB(1.0F,0.408F,0.122F); }}
		public static ColourRGB HotPink{ get{ return new ColourRGB(1.0F,0.412F,0.706F); }}
		public static ColourRGB Persimmon{ get{ return new ColourRGB(1.0F,0.42F,0.325F); }}
		public static ColourRGB BurningOrange{ get{ return new ColourRGB(1.0F,0.439F,0.204F); }}
		public static ColourRGB Coral{ get{ return new ColourRGB(1.0F,0.498F,0.314F); }}
		public static ColourRGB Salmon{ get{ return new ColourRGB(1.0F,0.549F,0.412F); }}
		public static ColourRGB Pizazz{ get{ return new ColourRGB(1.0F,0.565F,0.0F); }}
		public static ColourRGB WestSide{ get{ return new ColourRGB(1.0F,0.569F,0.059F); }}
		public static ColourRGB PinkSalmon{ get{ return new ColourRGB(1.0F,0.569F,0.643F); }}
		public static ColourRGB AtomicTangerine{ get{ return new ColourRGB(1.0F,0.6F,0.4F); }}
		public static ColourRGB VividTangerine{ get{ return new ColourRGB(1.0F,0.6F,0.502F); }}
		public static ColourRGB MonaLisa{ get{ return new ColourRGB(1.0F,0.631F,0.58F); }}
		public static ColourRGB YellowOrange{ get{ return new ColourRGB(1.0F,0.682F,0.259F); }}
		public static ColourRGB MySin{ get{ return new ColourRGB(1.0F,0.702F,0.122F); }}
		public static ColourRGB MacaroniAndCheese{ get{ return new ColourRGB(1.0F,0.725F,0.482F); }}
		public static ColourRGB SelectiveYellow{ get{ return new ColourRGB(1.0F,0.729F,0.0F); }}
		/// <summary>
		/// Pink, 1.0, 0.753, 0.796, falls between SelectiveYellow's 0.729 and YourPink's 0.765 in
		/// second position, within the group that starts at 1.0.
		/// </summary>
		public static ColourRGB Pink{ get{ return new ColourRGB(1.0F,0.753F,0.796F); }}
		public static ColourRGB YourPink{ get{ return new ColourRGB(1.0F,0.765F,0.753F); }}
		public static ColourRGB Supernova{ get{ return new ColourRGB(1.0F,0.788F,0.004F); }}
		public static ColourRGB Chardonnay{ get{ return new ColourRGB(1.0F,0.804F,0.549F); }}
		public static ColourRGB CreamBrulee{ get{ return new ColourRGB(1.0F,0.898F,0.627F); }}
		public static ColourRGB VisVis{ get{ return new ColourRGB(1.0F,0.937F,0.631F); }}
		public static ColourRGB Gorse{ get{ return new ColourRGB(1.0F,0.945F,0.31F); }}
		public static ColourRGB ParisDaisy{ get{ return new ColourRGB(1.0F,0.957F,0.431F); }}
		/// <summary>
		/// LaserLemon, 1.0, 1.0, 0.4, closes the sorted block. Only a triple of 1.0, 1.0 and a
		/// third value above 0.4 would sort after it, and White's 1.0, 1.0, 1.0 would.
		/// </summary>
		public static ColourRGB LaserLemon{ get{ return new ColourRGB(1.0F,1.0F,0.4F); }}
		/// <summary>
		/// From here the arguments are C# int literals between 0 and 255 instead of float
		/// fractions. The compiler picks whichever ColourRGB constructor best fits three int
		/// constants, so how these values compare with the float entries above depends on that
		/// constructor. This block is not sorted by value.
		/// </summary>
		public static ColourRGB AliceBlue{ get{ return new ColourRGB(240,248,255); }}
		public static ColourRGB AntiqueWhite{ get{ return new ColourRGB(250,235,215); }}
		public static ColourRGB Aqua{ get{ return new ColourRGB(0,255,255); }}
		public static ColourRGB Azure{ get{ return new ColourRGB(240,255,255); }}
		public static ColourRGB Beige{ get{ return new ColourRGB(245,245,220); }}
		public static ColourRGB Bisque{ get{ return new ColourRGB(255,228,196); }}
		public static ColourRGB BlanchedAlmond{ get{ return new ColourRGB(255,235,205); }}
		/// <summary>
		/// Brown passes 165, 42, 42, with its second and third arguments equal. If the constructor
		/// treats 255 as full intensity, it is darker than BrownA, which passes 1.0 in its first
		/// argument.
		/// </summary>
		public static ColourRGB Brown{ get{ return new ColourRGB(165,42,42); }}
		public static ColourRGB BurlyWood{ get{ return new ColourRGB(222,184,135); }}
		public static ColourRGB Chocolate{ get{ return new ColourRGB(210,105,30); }}
		public static ColourRGB Cornsilk{ get{ return new ColourRGB(255,248,220); }}
		public static ColourRGB DarkBlue{ get{ return new ColourRGB(0,0,139); }}
		public static ColourRGB DarkCyan{ get{ return new ColourRGB(0,139,139); }}
		public static ColourRGB DarkGoldenrod{ get{ return new ColourRGB(184,134,11); }}
		/// <summary>
		/// DarkGray passes 169 three times. Equal arguments give a neutral grey, the same property
		/// the White ladder has on the fraction scale.
		/// </summary>
		public static ColourRGB DarkGray{ get{ return new ColourRGB(169,169,169); }}
		public static ColourRGB DarkGreen{ get{ return new ColourRGB(0,100,0); }}
		public static ColourRGB DarkKhaki{ get{ return new ColourRGB(189,183,107); }}
		public static ColourRGB DarkMagenta{ get{ return new ColourRGB(139,0,139); }}
		public static ColourRGB DarkOliveGreen{ get{ return new ColourRGB(85,107,47); }}
		public static ColourRGB DarkOrange{ get{ return new ColourRGB(255,140,0); }}
		public static ColourRGB DarkOrchid{ get{ return new ColourRGB(153,50,204); }}
		public static ColourRGB DarkRed{ get{ return new ColourRGB(139,0,0); }}
		public static ColourRGB DarkSalmon{ get{ return new ColourRGB(233,150,122); }}
		public static ColourRGB DarkSeaGreen{ get{ return new ColourRGB(143,188,139); }}
		public static ColourRGB DarkSlateBlue{ get{ return new ColourRGB(72,61,139); }}
		/// <summary>
		/// DarkSlateGray passes 47, 79, 79, so its second and third arguments are equal and its
		/// first is lower. It is not a neutral grey, whatever its name suggests.
		/// </summary>
		public static ColourRGB DarkSlateGray{ get{ return new ColourRGB(47,79,79); }}
		public static ColourRGB DarkTurquoise{ get{ return new ColourRGB(0,206,209); }}
		public static ColourRGB DarkViolet{ get{ return new ColourRGB(148,0,211); }}
		public static ColourRGB DeepPink{ get{ return new ColourRGB(255,20,147); }}
		public static ColourRGB DeepSkyBlue{ get{ return new ColourRGB(0,191,255); }}
		/// <summary>
		/// DimGray passes 105 in each argument, which is below DarkGray's 169. Sorting the grey
		/// entries by value gives DimGray, DarkGray, Silver, LightGray and Gainsboro, then
		/// WhiteSmoke.
		/// </summary>
		public static ColourRGB DimGray{ get{ return new ColourRGB(105,105,105); }}
		public static ColourRGB Firebrick{ get{ return new ColourRGB(178,34,34); }}
		public static ColourRGB FloralWhite{ get{ return new ColourRGB(255,250,240); }}
		/// <summary>
		/// Fuchsia and Magenta pass the identical triple 255, 0, 255, so they produce equal values.
		/// Code comparing colours by value cannot tell which name produced one.
		/// </summary>
		public static ColourRGB Fuchsia{ get{ return new ColourRGB(255,0,255); }}
		/// <summary>
		/// Gainsboro passes 220 in each argument, between LightGray's 211 and WhiteSmoke's 245 on
		/// the same scale.
		/// </summary>
		public static ColourRGB Gainsboro{ get{ return new ColourRGB(220,220,220); }}
		public static ColourRGB GhostWhite{ get{ return new ColourRGB(248,248,255); }}
		public static ColourRGB Gold{ get{ return new ColourRGB(255,215,0); }}
		public static ColourRGB Honeydew{ get{ return new ColourRGB(240,255,240); }}
		public static ColourRGB IndianRed{ get{ return new ColourRGB(205,92,92); }}
		public static ColourRGB Ivory{ get{ return new ColourRGB(255,255,240); }}
		public static ColourRGB Khaki{ get{ return new ColourRGB(240,230,140); }}
		public static ColourRGB LavenderBlush{ get{ return new ColourRGB(255,240,245); }}
		public static ColourRGB LawnGreen{ get{ return new ColourRGB(124,252,0); }}
		public static ColourRGB LemonChiffon{ get{ return new ColourRGB(255,250,205); }}
		public static ColourRGB LightBlue{ get{ return new ColourRGB(173,216,230); }}
		/// <summary>
		/// LightCoral, 240, 128, 128, has equal second and third arguments, like Brown and
		/// IndianRed in this block.
		/// </summary>
		public static ColourRGB LightCoral{ get{ return new ColourRGB(240,128,128); }}
		public static ColourRGB LightCyan{ get{ return new ColourRGB(224,255,255); }}
		public static ColourRGB LightGoldenrodYellow{ get{ return new ColourRGB(250,250,210); }}
		public static ColourRGB LightGreen{ get{ return new ColourRGB(144,238,144); }}
		/// <summary>
		/// LightGray passes 211 three times. Its line comes after LightGreen, so the names here do
		/// not follow strict alphabetical order, and a newcomer cannot be placed by name alone.
		/// </summary>
		public static ColourRGB LightGray{ get{ return new ColourRGB(211,211,211); }}
		public static ColourRGB LightPink{ get{ return new ColourRGB(255,182,193); }}
		public static ColourRGB LightSalmon{ get{ return new ColourRGB(255,160,122); }}
		public static ColourRGB LightSeaGreen{ get{ return new ColourRGB(32,178,170); }}
		public static ColourRGB LightSkyBlue{ get{ return new ColourRGB(135,206,250); }}
		public static ColourRGB LightSlateGray{ get{ return new ColourRGB(119,136,153); }}
		public static ColourRGB LightSteelBlue{ get{ return new ColourRGB(176,196,222); }}
		public static ColourRGB LightYellow{ get{ return new ColourRGB(255,255,224); }}
		public static ColourRGB LimeGreen{ get{ return new ColourRGB(50,205,50); }}
		public static ColourRGB Linen{ get{ return new ColourRGB(250,240,230); }}
		/// <summary>
		/// Magenta repeats Fuchsia's 255, 0, 255. Both names stay as separate getters that build
		/// equal values.
		/// </summary>
		public static ColourRGB Magenta{ get{ return new ColourRGB(255,0,255); }}
		/// <summary>
		/// Maroon passes 128, 0, 0, lighting only the first argument, as Red does on the fraction
		/// scale with 1.0, 0.0, 0.0, though at a lower value within its own range.
		/// </summary>
		public static ColourRGB Maroon{ get{ return new ColourRGB(128,0,0); }}
		public static ColourRGB MediumAquamarine{ get{ return new ColourRGB(102,205,170); }}
		public static ColourRGB MediumBlue{ get{ return new ColourRGB(0,0,205); }}
		public static ColourRGB MediumOrchid{ get{ return new ColourRGB(186,85,211); }}
		public static ColourRGB MediumPurple{ get{ return new ColourRGB(147,112,219); }}
		public static ColourRGB MediumSeaGreen{ get{ return new ColourRGB(60,179,113); }}
		public static ColourRGB MediumSlateBlue{ get{ return new ColourRGB(123,104,238); }}
		public static ColourRGB MediumSpringGreen{ get{ return new ColourRGB(0,250,154); }}
		public static ColourRGB MediumTurquoise{ get{ return new ColourRGB(72,209,204); }}
		public static ColourRGB MediumVioletRed{ get{ return new ColourRGB(199,21,133); }}
		/// <summary>
		/// MidnightBlue passes 25, 25, 112, with equal first and second arguments and a larger
		/// third. The argument types, not the name, decide which constructor builds it.
		/// </summary>
		public static ColourRGB MidnightBlue{ get{ return new ColourRGB(25,25,112); }}
		public static ColourRGB MintCream{ get{ return new ColourRGB(245,255,250); }}
		public static ColourRGB MistyRose{ get{ return new ColourRGB(255,228,225); }}
		public static ColourRGB Moccasin{ get{ return new ColourRGB(255,228,181); }}
		public static ColourRGB NavajoWhite{ get{ return new ColourRGB(255,222,173); }}
		/// <summary>
		/// Navy passes 0, 0, 128 as ints, while NavyBlue in the fraction block passes 0.0, 0.0,
		/// 0.502. These are two different names that go through different argument types.
		/// </summary>
		public static ColourRGB Navy{ get{ return new ColourRGB(0,0,128); }}
		public static ColourRGB OldLace{ get{ return new ColourRGB(253,245,230); }}
		public static ColourRGB OrangeRed{ get{ return new ColourRGB(255,69,0); }}
		public static ColourRGB PaleGoldenrod{ get{ return new ColourRGB(238,232,170); }}
		public static ColourRGB PaleGreen{ get{ return new ColourRGB(152,251,152); }}
		public static ColourRGB PaleTurquoise{ get{ return new ColourRGB(175,238,238); }}
		public static ColourRGB PaleVioletRed{ get{ return new ColourRGB(219,112,147); }}
		public static ColourRGB PapayaWhip{ get{ return new ColourRGB(255,239,213); }}
		public static ColourRGB PeachPuff{ get{ return new ColourRGB(255,218,185); }}
		public static ColourRGB Peru{ get{ return new ColourRGB(205,133,63); }}
		public static ColourRGB RosyBrown{ get{ return new ColourRGB(188,143,143); }}
		public static ColourRGB SeaGreen{ get{ return new ColourRGB(46,139,87); }}
		public static ColourRGB SeaShell{ get{ return new ColourRGB(255,245,238); }}
		public static ColourRGB Sienna{ get{ return new ColourRGB(160,82,45); }}
		/// <summary>
		/// Silver passes 192 in each argument, placing it between DarkGray's 169 and LightGray's
		/// 211 among the neutral greys of this block.
		/// </summary>
		public static ColourRGB Silver{ get{ return new ColourRGB(192,192,192); }}
		public static ColourRGB SkyBlue{ get{ return new ColourRGB(135,206,235); }}
		public static ColourRGB SlateBlue{ get{ return new ColourRGB(106,90,205); }}
		/// <summary>
		/// Snow passes 255, 250, 250: full first argument and equal, slightly lower second and
		/// third arguments.
		/// </summary>
		public static ColourRGB Snow{ get{ return new ColourRGB(255,250,250); }}
		public static ColourRGB Tan{ get{ return new ColourRGB(210,180,140); }}
		public static ColourRGB Tomato{ get{ return new ColourRGB(255,99,71); }}
		public static ColourRGB Violet{ get{ return new ColourRGB(238,130,238); }}
		public static ColourRGB Wheat{ get{ return new ColourRGB(245,222,179); }}
		/// <summary>
		/// WhiteSmoke, 245 in each argument, is the last entry and the lightest of the
		/// equal-argument greys in the integer block. White on the fraction scale stays the only
		/// entry passing a full value in all three.
		/// </summary>
		public static ColourRGB WhiteSmoke{ get{ return new ColourRGB(245,245,245); }}
	}

}
