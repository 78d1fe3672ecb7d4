using System;
using Microsoft.Xna.Framework;

namespace App
{
	/// <summary>
	/// Keeps the pointer inside a screen area while the game pad drives it. After SetArea, each
	/// game update moves a pointer that has left the area back to the nearest point inside it.
	/// Window pixel coordinates are used, the same as ScreenScaler's mouse position.
	/// </summary>
	public class ScreenBoundsTracker
	{
		private AppGame game;
		private GamePadController controller;
		private Engine.Dimension? area;
		private bool hooked;

		public ScreenBoundsTracker (AppGame game, GamePadController controller)
		{
			this.game = game;
			this.controller = controller;
			if (this.game != null)
			{
				this.game.Updated += this.KeepPointerInArea;
				this.hooked = true;
			}
		}

		public bool IsReady ()
		{
			return this.hooked && this.game != null && this.game.ViewportManager != null;
		}

		public void SetArea (in Engine.Dimension area)
		{
			this.area = area;
		}

		/// <summary>
		/// Stops tracking and forgets the area.
		/// </summary>
		public void Release ()
		{
			if (this.hooked && this.game != null)
			{
				this.game.Updated -= this.KeepPointerInArea;
			}
			this.hooked = false;
			this.area = null;
		}

		private void KeepPointerInArea ()
		{
			if (!this.area.HasValue || this.game.ViewportManager == null || this.controller == null || !this.controller.CanMoveWithSticks ())
			{
				return;
			}
			Engine.Dimension bounds = this.area.Value;
			if (bounds.W <= 0f || bounds.H <= 0f)
			{
				return;
			}
			Vector2 position = this.game.ViewportManager.GetMousePosition ();
			Vector2 inside = new Vector2 (
				MathHelper.Clamp (position.X, bounds.X, bounds.Right - 1f),
				MathHelper.Clamp (position.Y, bounds.Y, bounds.Bottom - 1f));
			if (inside != position)
			{
				this.game.ViewportManager.SetMousePosition (in inside);
			}
		}
	}
}
