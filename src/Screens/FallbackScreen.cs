/*
 * Placeholder screen: opening it reports the feature as not implemented and goes straight back,
 * and it handles no controls or events.
 */
using App;
using App.Friends;
using Core;
using Hud;

namespace Screens
{
	public class FallbackScreen : FriendsScreen
	{

		public FallbackScreen(GameSession2 session, ScreenHost bVEng) : base(bVEng)
		{

		}

		override public void ApplyData(object param1)
		{
			Log2.ReportNotImplemented(null);
			Screen.GoBack();
		}

		override public bool Dispatch(Control src, Control.ControlEvent eEvent)
		{
			return(false);
		}

		override public void Update()
		{

		}

		override public void HandleEvent(ScreenView action)
		{

		}
	} // class

} // namespace
