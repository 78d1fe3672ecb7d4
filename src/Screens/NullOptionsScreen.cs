using Engine;
using Core;
using App.Friends;

namespace Screens
{
	/** <summary>Options screen without content</summary> */
	public class NullOptionsScreen : LayoutDesignerWindow
	{
		/** <summary>Constructor</summary> */
		public NullOptionsScreen(ScreenHost host)
			: base(host)
		{
			// Do nothing.
		}

		/** <summary>The screen can always be closed</summary> */
		public bool CanClose()
		{
			return true;
		}

		/** <summary>Refresh the screen</summary> */
		public void Refresh()
		{
			// Do nothing.
		}

		/** <summary>Fill in the screen</summary> */
		public override void ApplyData(object data=null)
		{
			// Do nothing.
		}

		/** <summary>Handle control events</summary> */
		public override bool Dispatch(Control k,Control.ControlEvent p)
		{
			// Returning false lets the caller treat every control event as not processed.
			return false;
		}

		/** <summary>Update the screen</summary> */
		public override void Update()
		{
			// Do nothing.
		}

		/** <summary>Set up after view open</summary> */
		public override void HandleEvent(ScreenView k)
		{
			// Do nothing.
		}
	}
}
