/*
 * Three screen views ordered by value, from Background at 0 to Foreground at 2.
 */
namespace Core
{
	public enum ScreenView
	{
		Background = 0,
		Middle = 1,
		Foreground = 2,
	}
}
