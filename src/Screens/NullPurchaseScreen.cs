/*
 * Stub panel: ApplyData reports not implemented and goes back, Dispatch handles no controls, and
 * the query methods return fixed values (cannot close, not busy, no title, visible).
 */
using App;
using App.Friends;
using Core;
using Hud;

namespace Screens
{
	public class NullPurchaseScreen : FriendsPanel
	{

		public NullPurchaseScreen(GameSession2 session, ScreenHost oHtmlEng) : base(oHtmlEng)
		{

		}

		override public void ApplyData(object a_oParam1)
		{
			Log2.ReportNotImplemented(null);
			Screen.GoBack();
		}

		override public bool Dispatch(Control a_oSrc, Control.ControlEvent a_eEvent)
		{
			return(false);
		}

		override public void Update()
		{
		}

		override public void HandleEvent(ScreenView a_eAction)
		{
			return;
		}

		public void Reset()
		{
		}

		public bool CanClose()
		{
			return(false);
		}

		public bool IsBusy()
		{
			return(false);
		}

		public string GetTitle()
		{
			return(null);
		}

		public bool IsVisible()
		{
			return(true);
		}

		public void OnResize()
		{
		}

		public void OnUpdate()
		{

		}
	} // class

} // namespace
