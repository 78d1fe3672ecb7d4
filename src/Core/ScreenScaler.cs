/*
 * Maps between two sizes: a base size that follows the window's client area and a current size
 * that the game draws at, and keeps the ratios between them in public fields. SetSize and
 * RefreshScale change the sizes and end in RecalculateScale, which rebuilds the mouse, inverse,
 * aspect, fit and point-scale values from both sizes; SetSize then raises the resize handlers.
 * Mouse helpers read and move the cursor through the XNA Mouse class, converting through the
 * game's screen transforms or mouseScale, and a successful move raises the mouse-move handlers.
 */
using System;
using System.Collections.Generic;
using App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Core
{
	public class ScreenScaler
	{
		public delegate void ResizeHandler(ScreenScaler scaler);

		public delegate void MouseMoveHandler(int x, int y);

		private AppGame game;

		/// <summary>
		/// Set by UpdateWindowBounds to whether the game is windowed, so it is false while full
		/// screen.
		/// </summary>
		public bool needsRefresh = true;

		public bool FitWidth = false;

		public bool FitHeight = false;

		public bool IsPortrait = false;

		public bool Scaled = false;

		public MenuPanel displayHandler = null;

		/// <summary>
		/// Follows the window's client area in pixels; UpdateWindowBounds keeps each side at least
		/// 1, so the divisions by base sides in RecalculateScale never divide by zero.
		/// </summary>
		private Engine.ISize baseSize = new Engine.ISize(640, 480);

		private bool matchAspect = false;

		private bool followWindow = false;

		/// <summary>
		/// Size the game draws at; SetSize only accepts sides above 80x60, and with aspect matching
		/// the height is derived from the width.
		/// </summary>
		private Engine.ISize currentSize = new Engine.ISize(640, 480);

		public Vector2 inverseScale = new Vector2(1f, 1f);

		public Vector2 mouseScale = new Vector2(1f, 1f);

		public float fitX = 1f;

		public float pointScaleX = 1f;

		public float fitY = 1f;

		public float pointScaleY = 1f;

		public bool lockAspect = true;

		public float aspectRatio = 1.3333334f;

		public float inverseAspectRatio = 0.75f;

		/// <summary>
		/// Multiplier from client pixels to current size, used when following the window;
		/// SetScaleFactor stores the reciprocal of its factor.
		/// </summary>
		private float windowScale = 1f;

		private ScreenScaler.ResizeHandler resized = null;

		private ScreenScaler.MouseMoveHandler mouseMoved = null;

		/// <summary>
		/// Ratio of the last requested size to a fixed 640x480 reference, independent of baseSize;
		/// for example SetSize(1280, 960, ...) gives (2, 2).
		/// </summary>
		public Vector2 scaleRatio = new Vector2(1f, 1f);

		public Engine.ISize BaseSize() { return this.baseSize; }
		public Engine.ISize CurrentSize() { return this.currentSize; }
		public Vector2 ScaleRatio() { return this.scaleRatio; }

		/// <summary>
		/// Adds without a lock: it combines onto a snapshot and retries when CompareExchange finds
		/// another thread replaced the list in between. The other three accessors use the same
		/// loop.
		/// </summary>
		public void ResizedAdd(ScreenScaler.ResizeHandler handler) { ResizeHandler current = this.resized; ResizeHandler previous, combined; do { previous = current; combined = (ResizeHandler)Delegate.Combine(previous, handler); current = System.Threading.Interlocked.CompareExchange<ResizeHandler>(ref this.resized, combined, previous); } while((object)current != (object)previous); }
		public void ResizedRemove(ScreenScaler.ResizeHandler handler) { ResizeHandler current = this.resized; ResizeHandler previous, remaining; do { previous = current; remaining = (ResizeHandler)Delegate.Remove(previous, handler); current = System.Threading.Interlocked.CompareExchange<ResizeHandler>(ref this.resized, remaining, previous); } while((object)current != (object)previous); }

		public void MouseMovedAdd(ScreenScaler.MouseMoveHandler handler) { MouseMoveHandler current = this.mouseMoved; MouseMoveHandler previous, combined; do { previous = current; combined = (MouseMoveHandler)Delegate.Combine(previous, handler); current = System.Threading.Interlocked.CompareExchange<MouseMoveHandler>(ref this.mouseMoved, combined, previous); } while((object)current != (object)previous); }
		public void MouseMovedRemove(ScreenScaler.MouseMoveHandler handler) { MouseMoveHandler current = this.mouseMoved; MouseMoveHandler previous, remaining; do { previous = current; remaining = (MouseMoveHandler)Delegate.Remove(previous, handler); current = System.Threading.Interlocked.CompareExchange<MouseMoveHandler>(ref this.mouseMoved, remaining, previous); } while((object)current != (object)previous); }

		public ScreenScaler(AppGame game) { this.game = game; }

		/// <summary>
		/// Does nothing until the graphics manager and device exist. When following the window the
		/// current size becomes the client area times windowScale; otherwise, with aspect matching
		/// on, the current width is reapplied so the height is re-derived, using the base size from
		/// before this refresh since UpdateWindowBounds runs afterwards.
		/// </summary>
		public void RefreshScale()
		{
			if (this.game.graphicsManager == null || this.game.GraphicsDevice == null) return;
			if (this.followWindow) this.SetSize(MathUtil.Round(this.game.Window.ClientBounds.Width * this.windowScale), MathUtil.Round(this.game.Window.ClientBounds.Height * this.windowScale), false);
			else if (this.matchAspect) this.SetSize(this.currentSize.W, this.currentSize.H, true);
			this.UpdateWindowBounds(!this.game.graphicsManager.IsFullScreen, this.game.Window.ClientBounds.X, this.game.Window.ClientBounds.Y, this.game.Window.ClientBounds.Width, this.game.Window.ClientBounds.Height);
		}

		/// <summary>
		/// A factor of 2 gives windowScale 0.5, so a 1280x720 client area becomes a 640x360 current
		/// size on the next refresh; zero or negative factors fall back to 1.
		/// </summary>
		public void SetScaleFactor(bool follow = true, float factor = 1f) { this.followWindow = follow; if (factor <= 0f) this.windowScale = 1f; else this.windowScale = 1f / factor; }

		public void SetSize(int width, int height, bool keepAspect)
		{
			// Rejects tiny sizes by logging and returning, leaving every size, ratio and handler
			// untouched.
			if (width <= 80 || height <= 60) { Log2.ReportIncorrectParameters(null); return; }
			this.matchAspect = keepAspect;
			if (!this.matchAspect) { this.currentSize.W = width; this.currentSize.H = height; }
			else { this.currentSize.W = width; this.currentSize.H = width * this.BaseSize().H / this.BaseSize().W; }
			// Uses the requested width and height, not currentSize, so with keepAspect the Y ratio
			// follows the requested height rather than the derived one.
			this.scaleRatio.X = (float)width / (float)640f;
			this.scaleRatio.Y = (float)height / (float)480f;
			this.RecalculateScale();
			// Handlers run after the ratios are rebuilt, so they see the new values; copying to a
			// local first keeps a concurrent removal from nulling the field between the check and
			// the call.
			ScreenScaler.ResizeHandler handler; if ((handler = this.resized) != null) handler(this);
		}

		public Engine.Dimension ScaleDimension(Engine.Dimension dimension) { return new Engine.Dimension(dimension.X * this.scaleRatio.X, dimension.Y * this.scaleRatio.Y, dimension.W * this.scaleRatio.X, dimension.H * this.scaleRatio.Y); }
		public float ScaleWidth(float value) { return value * this.scaleRatio.X; }
		public float ScaleHeight(float value) { return value * this.scaleRatio.Y; }

		/// <summary>
		/// A zero or negative side keeps the previous base side; after recalculating, the scene
		/// renderer is asked for its default viewport.
		/// </summary>
		private void UpdateWindowBounds(bool windowed, int x, int y, int width, int height)
		{
			this.needsRefresh = windowed;
			if (width > 0) this.baseSize.W = width;
			if (height > 0) this.baseSize.H = height;
			if (this.baseSize.W < 1) this.baseSize.W = 1;
			if (this.baseSize.H < 1) this.baseSize.H = 1;
			this.RecalculateScale();
			if (this.game.SceneRenderer != null) this.game.SceneRenderer.UseDefaultViewport();
		}

		public void SetFitMode(bool fitWidth = true, bool fitHeight = true) { this.FitWidth = fitWidth; this.FitHeight = fitHeight; this.RecalculateScale(); }

		/// <summary>
		/// fitX and fitY compare the two aspect ratios and are reciprocals before clamping, so at
		/// most one stays below 1: with base 1280x720 and current 640x480, fitX = 0.5625*1.333 =
		/// 0.75 and fitY = 1.333, clamped to 1. mouseScale maps current-size coordinates to base
		/// ones and inverseScale maps back.
		/// </summary>
		public void RecalculateScale(bool keepSize = false, bool forceMobile = false, AppGame.Layout? layout = null)
		{
			this.mouseScale.X = (float)this.BaseSize().W / (float)this.CurrentSize().W;
			this.mouseScale.Y = (float)this.BaseSize().H / (float)this.CurrentSize().H;
			this.inverseScale.X = (float)this.CurrentSize().W / (float)this.BaseSize().W;
			this.inverseScale.Y = (float)this.CurrentSize().H / (float)this.BaseSize().H;
			this.aspectRatio = (float)this.BaseSize().W / (float)this.BaseSize().H;
			this.inverseAspectRatio = (float)this.BaseSize().H / (float)this.BaseSize().W;
			if (this.BaseSize().H > this.BaseSize().W) this.IsPortrait = true; else this.IsPortrait = false;
			this.fitX = (float)this.BaseSize().H / (float)this.BaseSize().W;
			this.fitX *= (float)this.CurrentSize().W / (float)this.CurrentSize().H;
			if (this.fitX > 1f) this.fitX = 1f;
			if (this.FitWidth) this.fitX = 1f;
			bool portrait = this.game.IsPortraitNow();
			// An explicit layout overrides the game's own orientation check; only the two portrait
			// layouts count as portrait.
			if (layout.HasValue) portrait = layout == AppGame.Layout.PhonePortrait || layout == AppGame.Layout.TabletPortrait;
			// On phones and tablets in portrait, when the width already fits, the horizontal point
			// scale becomes baseH/baseW times currentH/currentW, capped at 1; otherwise it copies
			// fitX.
			if ((forceMobile || PlatformDetector.IsPhoneOrTablet()) && portrait != false && this.fitX == 1f)
			{
				this.pointScaleX = this.inverseAspectRatio * (float)this.CurrentSize().H / (float)this.CurrentSize().W;
				if (this.pointScaleX > 1f) this.pointScaleX = 1f;
			}
			else
			{
				this.pointScaleX = this.fitX;
			}
			this.fitY = (float)this.BaseSize().W / (float)this.BaseSize().H;
			this.fitY *= (float)this.CurrentSize().H / (float)this.CurrentSize().W;
			if (this.fitY > 1f) this.fitY = 1f;
			if (forceMobile || PlatformDetector.IsPhoneOrTablet())
			{
				if (this.fitY > 1f) this.fitY = 1f;
				this.pointScaleY = this.fitY;
			}
			else
			{
				this.pointScaleY = this.fitY;
			}
			// lockAspect only resets fitY and keeps pointScaleY as computed; FitHeight resets
			// both.
			if (this.lockAspect) this.fitY = 1f;
			if (this.FitHeight) { this.fitY = 1f; this.pointScaleY = 1f; }
		}

		/// <summary>
		/// Clamps each side of the game's ViewportManager base size to maxSize separately, and
		/// recalculates this instance's scales only when a side changed.
		/// </summary>
		public void KeepWindowInBounds(Engine.ISize maxSize)
		{
			bool changed = false;
			if (this.game.ViewportManager.BaseSize().W > maxSize.W) { this.game.ViewportManager.baseSize.W = maxSize.W; changed = true; }
			if (this.game.ViewportManager.BaseSize().H > maxSize.H) { this.game.ViewportManager.baseSize.H = maxSize.H; changed = true; }
			if (changed)
			{
				Log2.Warn("Keeping window size to: " + maxSize.ToString());
				this.RecalculateScale();
			}
		}

		/// <summary>
		/// Replaces the ViewportManager's base size outright, then recalculates with the given
		/// options.
		/// </summary>
		public void SetWindowSize(Engine.ISize size, bool keepSize = false, bool forceMobile = false, AppGame.Layout? layout = null)
		{
			this.game.ViewportManager.baseSize = size;
			this.RecalculateScale(keepSize, forceMobile, layout);
		}

		/// <summary>
		/// Multiplies only the axes whose scale differs from 1.
		/// </summary>
		public void ApplyPointScale(ref Vector2 point)
		{
			if (this.pointScaleX != 1f) point.X *= this.pointScaleX;
			if (this.pointScaleY != 1f) point.Y *= this.pointScaleY;
		}

		/// <summary>
		/// False when there is no window or reading its position throws; if the Y read fails, x has
		/// already been overwritten.
		/// </summary>
		public bool GetWindowPosition(ref int x, ref int y)
		{
			if (this.game.Window == null) return false;
			try
			{
				x = this.game.Window.Position.X;
				y = this.game.Window.Position.Y;
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// On failure logs and reports (0, 0) with false, so callers can tell a real origin from an
		/// error.
		/// </summary>
		public bool TryGetMousePosition(out float x, out float y)
		{
			try
			{
				MouseState state = Mouse.GetState();
				x = state.X;
				y = state.Y;
				return true;
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
				x = 0f;
				y = 0f;
				return false;
			}
		}

		/// <summary>
		/// Unlike TryGetMousePosition, a failure returns Vector2.Zero with no flag to tell it
		/// apart.
		/// </summary>
		public Vector2 GetMousePosition()
		{
			try { MouseState state = Mouse.GetState(); return new Vector2(state.X, state.Y); }
			catch (Exception ex) { Log2.LogException(ex, null); return Vector2.Zero; }
		}

		public Vector2 GetScaledMousePosition() { return this.game.TransformPointToScreen(this.GetMousePosition()); }

		/// <summary>
		/// Coordinates are truncated toward zero; handlers get the same truncated values and are
		/// skipped when moving the cursor throws.
		/// </summary>
		public void SetMousePosition(in Vector2 pos)
		{
			try { Mouse.SetPosition((int)pos.X, (int)pos.Y); }
			catch (Exception ex) { Log2.LogException(ex, null); return; }
			ScreenScaler.MouseMoveHandler handler; if ((handler = this.mouseMoved) != null) handler((int)pos.X, (int)pos.Y);
		}

		/// <summary>
		/// Runs the point through the game's TransformPointFromScreen before moving the cursor;
		/// SetMouseCoords does the same for separate floats.
		/// </summary>
		public void SetScaledMousePosition(in Vector2 pos) { Vector2 screen = this.game.TransformPointFromScreen(in pos); this.SetMousePosition(in screen); }

		public void SetMouseCoords(float x, float y) { Vector2 screen = this.game.TransformPointFromScreen(new Vector2(x, y)); this.SetMousePosition(in screen); }

		/// <summary>
		/// Scales by base over current: with a base 1280 wide and a current size 640 wide, x = 100
		/// becomes 200. ToBaseVector3 sets Z to 0.
		/// </summary>
		public Vector2 ToBaseVector2(Vector2 point) { return new Vector2(point.X * this.mouseScale.X, point.Y * this.mouseScale.Y); }

		public Vector3 ToBaseVector3(Vector3 point) { return new Vector3(point.X * this.mouseScale.X, point.Y * this.mouseScale.Y, 0f); }

		public void ToBaseCoords(ref float x, ref float y) { x *= this.mouseScale.X; y *= this.mouseScale.Y; }

		public void SetDisplayHandler(MenuPanel handler) { this.displayHandler = handler; }

		public bool CheckDevice()
		{
			Log2.NoteNotImplemented();
			return false;
		}
	}
}
