/*
 * Profile object that every User creates; its constructor keeps none of its arguments.
 */
using App;

namespace App.Friends
{
	public class UserProfile
	{
		public const int MaxNameLength = 20;
		
		public UserProfile(AppGame game, string programName)
		{
		}
	}
}
