/*
 * Lets a Control edit its text in place. BeginEdit copies the first frame into the shared
 * ButtonState and sets isDataBound. Keys, clicks and mapped input events then change that text and
 * its caret through HandleKey3, HandleNavigationKey and ReplaceText. EndEdit writes the result
 * back to the control and to the first bound holder. On phones, tablets or while the host is
 * processing, a popup text prompt replaces inline editing, and CompleteEdit finishes that path.
 * The nested classes, structs, enums and delegates hold the control's editing, layout, caret,
 * list, event and binding data.
 */
using System;
using Microsoft.Xna.Framework;

using System.Collections.Generic;

namespace Core
{
	public partial class Control
	{
		/// <summary>
		/// Starts inline editing (mode 1) or popup editing (mode 2). Calls made while already
		/// editing return at once, so the caret and text are not reset twice. The caret is placed
		/// after the last character, so "abc" gives CaretPosition 3.
		/// </summary>
		internal void BeginEdit(sbyte mode = 1)
		{
			if (this.isDataBound)
			{
				return;
			}
			// The notifier runs before any state changes, so it sees the control as it was before
			// editing began.
			this.state.Notifier?.Invoke();
			this.state.EditMode = mode;
			if (this.state.IsMultilineText)
			{
				// Multiline controls start from an empty text rather than keeping the shown one.
				this.SetTextNoLookup(null);
			}
			this.state.CurrentText = this.Frames[0];
			// A null key becomes "" so the length, substring and caret arithmetic below always has
			// a string to work on.
			if (this.state.CurrentText.GetKey() == null)
			{
				this.state.CurrentText.ChangeKey("");
			}
			this.state.CaretPosition = global::App.LocalizedTextExtensions.GetKeyLength(this.state.CurrentText);
			// The edit flag is set only after the text and caret are ready; the key and mouse
			// handlers check this flag first.
			this.isDataBound = true;
			if (this.Host != null)
			{
				this.Host.SetRedraw(global::Core.MessageWindowManager.RedrawMode.Refresh);
			}
			// The controller's container is activated before the controller is focused, so focus
			// lands inside an active container.
			if (this.Controller != null)
			{
				global::Core.Window window = this.Controller;
				if (window.Container != null)
				{
					window.Container.Activate();
				}
			}
			if (this.Controller != null)
			{
				this.Controller.Focus();
			}
			this.Press();
			this.Host.RequestRedraw();
		}
		/// <summary>
		/// Stores text in the edit buffer. Null or empty input becomes "", and text over a positive
		/// MaxLength is cut to that length. For example, "abcdef" with MaxLength 4 is stored as
		/// "abcd". A null or non-positive MaxLength means no limit.
		/// </summary>
		private void SetText2(string text)
		{
			if (global::App.StringExtensions.IsNullOrEmpty(text))
			{
				this.state.CurrentText.ChangeKey("");
				return;
			}
			if (this.state.MaxLength.HasValue && this.state.MaxLength.Value > 0 && text.Length > this.state.MaxLength.Value)
			{
				this.state.CurrentText.ChangeKey(text.Substring(0, this.state.MaxLength.Value));
				return;
			}
			this.state.CurrentText.ChangeKey(text);
		}
		/// <summary>
		/// Ends editing and commits the buffer. result is 0 for Escape, a click outside or focus
		/// loss, 1 for Enter, and 2 when the popup prompt completes. It is also passed on as the
		/// event Delta.
		/// </summary>
		internal void EndEdit(int result)
		{
			if (!this.isDataBound)
			{
				return;
			}
			if (this.state.CurrentText == null)
			{
				global::App.Log2.Error("No text");
				return;
			}
			// The buffer is truncated again here, so text that reached it through other paths
			// still respects MaxLength when committed.
			if (this.state.MaxLength.HasValue && this.state.MaxLength.Value > 0 && global::App.LocalizedTextExtensions.GetKeyLength(this.state.CurrentText) > this.state.MaxLength.Value)
			{
				this.state.CurrentText.ChangeKey(this.state.CurrentText.GetKey().Substring(0, this.state.MaxLength.Value));
			}
			this.SetTextObject(this.state.CurrentText);
			// Edit mode, caret and edit flag are cleared before the bindings are written, so no
			// key handler sees a half-closed edit.
			this.state.EditMode = 0;
			this.state.CaretPosition = 0;
			this.IsFocusable2 = false;
			this.isDataBound = false;
			// Only the first non-null holder is written, checked in the order TextSink, IntValue,
			// ShortState, UShortState. The numeric holders receive GetIntValue cast to their
			// width.
			if (this.Binding.TextSink != null)
			{
				if (this.state.CurrentText != null)
				{
					this.Binding.TextSink.SetValue(global::App.LocalizedTextExtensions.GetKeyOrNull(this.state.CurrentText));
				}
				else
				{
					this.Binding.TextSink.SetValue("");
				}
			}
			else if (this.Binding.IntValue != null)
			{
				this.Binding.IntValue.SetValue(this.GetIntValue());
			}
			else if (this.Binding.ShortState != null)
			{
				this.Binding.ShortState.SetValue((short)this.GetIntValue());
			}
			else if (this.Binding.UShortState != null)
			{
				this.Binding.UShortState.SetValue((ushort)this.GetIntValue());
			}
			// A cancel (result 0) skips the full redraw request.
			if (this.Host != null && result != 0)
			{
				this.Host.SetRedraw(global::Core.MessageWindowManager.RedrawMode.Redraw);
			}
			// When the control is busy and shown, an activation event carries result as its Delta.
			// Otherwise the click handler runs, and a false return skips the final redraw and
			// refresh.
			if (this.IsBusy(false) && this.IsShown())
			{
				Control.ControlEvent controlEvent = this.CreateEventArgs();
				controlEvent.Delta = result;
				this.Activate(controlEvent);
			}
			else if (!this.RunClickHandler())
			{
				return;
			}
			this.Host.RequestRedraw();
			this.Host.Refresh();
		}
		/// <summary>
		/// Returns whether an edit mode is set; EndEdit sets EditMode back to 0.
		/// </summary>
		public bool HasSelection()
		{
			return this.state.EditMode != 0;
		}
		/// <summary>
		/// Draws the control's text. While editing and ready, it also draws the MeasureSample glyph
		/// at the caret position with 40% of the base alpha; for example, alpha 1.0 becomes 0.4.
		/// </summary>
		private void DrawText()
		{
			if (this.Host == null)
			{
				return;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			if (this.isDataBound && this.state.IsReady)
			{
				App.TextRenderer renderer = this.Host.Fonts.GetFontGraphics(this.FontId);
				if (renderer == null)
				{
					return;
				}
				float caretX = 0f;
				renderer.MeasureCursorX(this.state.CaretPosition);
				float drawX;
				// With text present and the mouse state set, the characters are drawn as stars
				// through GetCaretX, and its returned X replaces the renderer's cursor X. Without
				// text, a single space sample is drawn instead.
				if (this.HasText(0))
				{
					if (!this.state.IsMouseDown)
					{
						this.RenderFrames();
					}
					else
					{
						caretX = this.GetCaretX();
					}
				}
				else
				{
					this.Host.DrawText(this.FontId, this.Alignment, layout.TextPadding, this.Bounds2, default(Engine.Dimension?), this.state.SpaceSample, this.Controller.IsFocused, true, this.ClipText);
				}
				drawX = renderer.MeasureCursorX(-1);
				if (caretX > 0f)
				{
					drawX = caretX;
				}
				renderer.SetTint(this.BaseColour.R, this.BaseColour.G, this.BaseColour.B, this.BaseColour.A * 0.4f);
				// FrameOffsetScale is applied only when both of its components are positive. The
				// vertical scale always gets an extra factor of 1.5.
				if (layout.FrameOffsetScale.X > 0f && layout.FrameOffsetScale.Y > 0f)
				{
					renderer.SetScale(this.OffsetX * layout.FrameOffsetScale.X * this.GetParentScaleX(), this.OffsetY * layout.FrameOffsetScale.Y * this.GetParentScaleY() * 1.5f);
				}
				else
				{
					renderer.SetScale(this.OffsetX * this.GetParentScaleX(), this.OffsetY * this.GetParentScaleY() * 1.5f);
				}
				// The glyph is drawn vertically centred in Bounds2.
				renderer.DrawTextAligned(drawX, this.Bounds2.Y + this.Bounds2.H / 2f, this.state.MeasureSample, true);
				this.PrepareFrame();
				this.Host.Host.NoOp();
				return;
			}
			// Outside editing, frames are rendered normally unless the mouse state is set, in
			// which case the star drawing in GetCaretX is used.
			if (!this.state.IsMouseDown)
			{
				this.RenderFrames();
				return;
			}
			this.GetCaretX();
		}
		/// <summary>
		/// Draws one "*" per character of the first text, moving Bounds2.X by the star width each
		/// time. It returns the X half a star past the last one, clamped to the right edge.
		/// Example: X 10, star width 8, three characters give X 34 after the loop and a result of
		/// 38. The value is 0 when there is no host, no text or no renderer.
		/// </summary>
		private float GetCaretX()
		{
			if (this.Host == null)
			{
				return 0f;
			}
			MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
			if (!this.HasText(0))
			{
				return 0f;
			}
			App.TextRenderer renderer = this.Host.Fonts.GetFontGraphics(this.FontId);
			if (renderer == null)
			{
				return 0f;
			}
			float result = 0f;
			float starWidth = renderer.MeasureTextWidth("*", true);
			int count = this.GetFirstText().Length;
			float startX = this.Bounds2.X;
			for (int i = 0; i < count; i++)
			{
				this.Host.DrawText(this.FontId, this.Alignment, layout.TextPadding, this.Bounds2, default(Engine.Dimension?), this.state.WildcardSample, this.Controller.IsFocused, true, this.ClipText);
				this.Bounds2.X += starWidth;
			}
			result = this.Bounds2.X + starWidth / 2f;
			// Bounds2.X is moved inside the loop, so it must be restored before the clamp and
			// before any later drawing uses it.
			this.Bounds2.X = startX;
			if (result > this.Bounds2.X + this.Bounds2.W)
			{
				result = this.Bounds2.X + this.Bounds2.W;
			}
			return result;
		}
		/// <summary>
		/// Handles a press on the control. On phones, tablets or while the host is processing, it
		/// opens a popup prompt instead of inline editing. Otherwise, a press starts editing,
		/// places the caret when the press is inside the bounds during editing, or cancels editing
		/// when the press is outside.
		/// </summary>
		private void HandleMouseDown()
		{
			if (this.Host.Processing || global::App.PlatformDetector.IsPhoneOrTablet())
			{
				// The popup is opened only when not already editing and no popup is showing;
				// otherwise the press is only logged.
				if (!this.isDataBound && !this.Host.IsPopupOn())
				{
					this.BeginEdit(2);
					// The prompt edits this holder, not the buffer. CompleteEdit reads it back
					// once the popup closes.
					this.pressedText = new Engine.StringHolder(this.state.CurrentText.GetKey());
					this.Host.SetInputMode(this.state.FilterMode, this.state.IsMouseDown, this.state.KeepFocus);
					this.Host.AskText(null, null, this.pressedText, new MessageWindowManager.PopupCallback(this.CompleteEdit), default(int?), default(MessageWindowManager.TextValidator), default(Control.ControlKind2?), default(int?));
					return;
				}
				global::App.Log2.Error("Not handling mouse press.");
				return;
			}
			if (this.state.EditMode != 0)
			{
				if (this.Host.IsMouseOver(this.Bounds2, default(Engine.Dimension?)))
				{
					if (this.state.CurrentText != null)
					{
						App.TextRenderer renderer = this.Host.Fonts.GetFontGraphics(this.FontId);
						MessageWindowManager.WindowLayout layout = this.GetTextMetrics();
						if (renderer != null)
						{
							int caret = -1;
							this.PrepareFrame();
							// Finds the first prefix whose right edge lies at or to the right of
							// the mouse X. Its length becomes the caret, and the loop is stopped
							// by pushing i to the end. Example: text "abc" at X 100 with prefix
							// widths 0, 5 and 10, and mouse X 103, gives caret 1. A click left of
							// the text gives 0.
							for (int i = 0; i < this.state.CurrentText.GetKey().Length; i++)
							{
								string prefix = this.state.CurrentText.GetKey().Substring(0, i);
								float edge = this.Bounds2.X + layout.TextPadding + renderer.MeasureTextWidth(prefix, true);
								if (this.Host.MousePosition.X <= edge)
								{
									caret = i;
								}
								if (caret >= 0)
								{
									i = this.state.CurrentText.GetKey().Length;
								}
							}
							// A click past every prefix edge puts the caret after the last
							// character.
							if (caret < 0)
							{
								caret = this.state.CurrentText.GetKey().Length;
							}
							this.state.CaretPosition = caret;
							if (this.state.CaretPosition > this.state.CurrentText.GetKey().Length)
							{
								this.state.CaretPosition = this.state.CurrentText.GetKey().Length;
							}
							if (this.state.CaretPosition < 0)
							{
								this.state.CaretPosition = 0;
							}
							this.ToggleValue();
							return;
						}
					}
				}
				else
				{
					this.EndEdit(0);
					return;
				}
			}
			else
			{
				this.BeginEdit(1);
			}
		}
		/// <summary>
		/// Popup callback for mode 2 editing. EndEdit(2) commits and writes the bindings first. The
		/// prompt's value is then applied with SetText, and the holder is cleared so a second
		/// callback is reported as an internal error.
		/// </summary>
		private void CompleteEdit(MessageWindowManager.PopupResult result)
		{
			this.EndEdit(2);
			if (this.pressedText == null)
			{
				global::App.Log2.ReportInternalError(null);
				return;
			}
			this.SetText(this.pressedText.GetValue(), false);
			this.pressedText = null;
		}
		/// <summary>
		/// Routes a key while editing and returns true when the key is consumed. Editing and
		/// navigation keys go to HandleNavigationKey, and Tab is left unhandled. Other keys are
		/// turned into a character that is filtered and inserted at the caret.
		/// </summary>
		private bool HandleKey3(App.VirtualKey key)
		{
			if (!this.isDataBound)
			{
				return false;
			}
			// A missing buffer is reported, but the key is still reported as consumed.
			if (this.state.CurrentText?.GetKey() == null)
			{
				global::App.Log2.ReportNotSetup(null);
				return true;
			}
			switch (key)
			{
			case global::App.VirtualKey.Backspace:
			case global::App.VirtualKey.Enter:
			case global::App.VirtualKey.Escape:
			case global::App.VirtualKey.End:
			case global::App.VirtualKey.Home:
			case global::App.VirtualKey.ArrowLeft:
			case global::App.VirtualKey.ArrowRight:
			case global::App.VirtualKey.Delete:
				return this.HandleNavigationKey(key);
			case global::App.VirtualKey.Tab:
				return false;
			default:
			{
				char? c = this.Host2.GetKeyCharacter(key, false);
				if (!c.HasValue)
				{
					return false;
				}
				char value = c.Value;
				// Without Shift, 'A' to 'Z' are turned into lower case by moving from code 65 to
				// 97. For example, 'C' (67) becomes 'c' (99).
				if (!this.Host2.IsShiftHeld() && value >= 'A' && value <= 'Z')
				{
					value = (char)((int)value - 65 + 97);
				}
				// Right Alt with V, and no Shift, Ctrl or left Alt, pastes at the caret. The caret
				// moves by the pasted length.
				if (key == global::App.VirtualKey.KeyV && this.Host2.IsRightAltHeld() && !this.Host2.IsShiftHeld() && !this.Host2.IsLeftAltAlias() && !this.Host2.IsCtrlHeld())
				{
					if (!global::App.Clipboard.IsSupported())
					{
						return true;
					}
					string pasted = global::App.Clipboard.PasteText(-1);
					if (global::App.StringExtensions.IsNullOrEmpty(pasted))
					{
						return true;
					}
					// CRLF is replaced first so that each line break becomes one space rather than
					// two.
					pasted = pasted.Replace("\r\n", " ");
					pasted = pasted.Replace("\r", " ");
					pasted = pasted.Replace("\n", " ");
					this.ReplaceText(this.state.CurrentText.GetKey().Substring(0, this.state.CaretPosition) + pasted + this.state.CurrentText.GetKey().Substring(this.state.CaretPosition), new int?(pasted.Length), true);
					return true;
				}
				else if (key == global::App.VirtualKey.KeyC && this.Host2.IsRightAltAlias() && !this.Host2.IsShiftHeld() && !this.Host2.IsLeftAltAlias() && !this.Host2.IsCtrlHeld())
				{
					if (this.state.CurrentText.GetKey().Length <= 0)
					{
						return true;
					}
					if (!global::App.Clipboard.IsSupported())
					{
						return true;
					}
					global::App.Clipboard.CopyText(this.state.CurrentText.GetKey());
					return true;
				}
				else
				{
					// Any other Alt combination is left unhandled.
					if (this.Host2.IsAnyAltHeld())
					{
						return false;
					}
					if (this.state.CurrentText.GetKey() == null)
					{
						global::App.Log2.ReportNotSetup(null);
						return false;
					}
					int length = this.state.CurrentText.GetKey().Length;
					// At MaxLength the character is dropped but the key is still consumed, so it
					// goes no further.
					if (this.state.MaxLength.HasValue && this.state.MaxLength.Value > 0 && length >= this.state.MaxLength.Value)
					{
						return true;
					}
					// Integer mode accepts digits plus the minus and period keys. Minus is
					// accepted only on empty text. Minus is also refused once '½' is present, and
					// period or minus once '¾' is present.
					if (this.state.FilterMode == global::Core.Control.ControlKind2.Integer)
					{
						if (key == global::App.VirtualKey.OemMinus && length != 0)
						{
							return false;
						}
						if ((value < '0' || value > '9') && key != global::App.VirtualKey.OemMinus && key != global::App.VirtualKey.OemPeriod)
						{
							return false;
						}
						for (int i = 0; i < length; i++)
						{
							if (this.state.CurrentText.GetKey()[i] == '½' && key == global::App.VirtualKey.OemMinus)
							{
								return false;
							}
						}
						for (int i = 0; i < length; i++)
						{
							if (this.state.CurrentText.GetKey()[i] == '¾' && (key == global::App.VirtualKey.OemPeriod || key == global::App.VirtualKey.OemMinus))
							{
								return false;
							}
						}
					}
					// Decimal mode accepts digits and period. Period is refused on empty text or
					// right after '¾'. From three characters on, a digit is refused unless one of
					// the last three characters is '¾'.
					if (this.state.FilterMode == global::Core.Control.ControlKind2.Decimal)
					{
						if ((value < '0' || value > '9') && key != global::App.VirtualKey.OemPeriod)
						{
							return false;
						}
						if (length > 0 && this.state.CurrentText.GetKey()[length - 1] == '¾' && key == global::App.VirtualKey.OemPeriod)
						{
							return false;
						}
						if (length == 0 && key == global::App.VirtualKey.OemPeriod)
						{
							return false;
						}
						if (value >= '0' && value <= '9' && length >= 3 && this.state.CurrentText.GetKey()[length - 3] != '¾' && this.state.CurrentText.GetKey()[length - 2] != '¾' && this.state.CurrentText.GetKey()[length - 1] != '¾')
						{
							return false;
						}
					}
					if (this.state.FilterMode == global::Core.Control.ControlKind2.Signed && key == global::App.VirtualKey.Space)
					{
						return false;
					}
					// The character is spliced in at the caret, and the caret moves one place. For
					// example, "ab" with caret 1 and 'x' gives "axb" with caret 2.
					this.ReplaceText(this.state.CurrentText.GetKey().Substring(0, this.state.CaretPosition) + value.ToString() + this.state.CurrentText.GetKey().Substring(this.state.CaretPosition), new int?(1), true);
					return true;
				}
			}
			}
		}
		/// <summary>
		/// Replaces the whole buffer and returns false when there is no buffer or the validator
		/// rejects the text. The validator sees the text before MaxLength truncation. The caret is
		/// shifted by caretShift and clamped to 0 through the text length.
		/// </summary>
		private bool ReplaceText(string text, int? caretShift, bool notify)
		{
			if (this.state.CurrentText == null)
			{
				global::App.Log2.ReportNotSetup(null);
				return false;
			}
			if (this.state.Validator != null && !this.state.Validator(text))
			{
				return false;
			}
			this.state.CurrentText.ChangeKey(text);
			if (this.state.MaxLength.HasValue && this.state.MaxLength.Value > 0 && this.state.CurrentText.GetKey().Length > this.state.MaxLength.Value)
			{
				this.state.CurrentText.ChangeKey(this.state.CurrentText.GetKey().Substring(0, this.state.MaxLength.Value));
			}
			if (caretShift.HasValue)
			{
				this.state.CaretPosition += caretShift.Value;
				if (this.state.CaretPosition < 0)
				{
					this.state.CaretPosition = 0;
				}
				if (this.state.CaretPosition > this.state.CurrentText.GetKey().Length)
				{
					this.state.CaretPosition = this.state.CurrentText.GetKey().Length;
				}
			}
			this.ToggleValue();
			// With notify and CommitOnExit set, each change activates the control with Delta -1
			// while it is busy and shown. This happens before any commit.
			if (notify && this.state.CommitOnExit && this.IsBusy(false) && this.IsShown())
			{
				Control.ControlEvent controlEvent = this.CreateEventArgs();
				controlEvent.Delta = -1;
				this.Activate(controlEvent);
			}
			this.RefreshHost();
			return true;
		}
		/// <summary>
		/// Handles the navigation and editing keys. Escape cancels with EndEdit(0), and Enter
		/// commits with EndEdit(1). The arrow, Home and End keys move the caret without changing
		/// text. Backspace and Delete rebuild the text through ReplaceText.
		/// </summary>
		private bool HandleNavigationKey(App.VirtualKey key)
		{
			// Enter reaching this method while not editing starts an inline edit.
			if (!this.isDataBound && key == global::App.VirtualKey.Enter)
			{
				this.BeginEdit(1);
				return true;
			}
			if (!this.isDataBound)
			{
				return false;
			}
			if (this.state.CurrentText == null)
			{
				global::App.Log2.Error("No text");
				return false;
			}
			if (key == global::App.VirtualKey.Escape)
			{
				this.EndEdit(0);
				return true;
			}
			if (key == global::App.VirtualKey.Enter)
			{
				this.EndEdit(1);
				return true;
			}
			if (key == global::App.VirtualKey.ArrowLeft)
			{
				if (this.state.CaretPosition > 0)
				{
					this.state.CaretPosition--;
				}
				this.ToggleValue();
				this.RefreshHost();
				return true;
			}
			if (key == global::App.VirtualKey.ArrowRight)
			{
				if (this.state.CaretPosition < this.state.CurrentText.GetKey().Length)
				{
					this.state.CaretPosition++;
				}
				this.ToggleValue();
				this.RefreshHost();
				return true;
			}
			if (key == global::App.VirtualKey.Home)
			{
				this.state.CaretPosition = 0;
				this.ToggleValue();
				this.RefreshHost();
				return true;
			}
			if (key == global::App.VirtualKey.End)
			{
				this.state.CaretPosition = this.state.CurrentText.GetKey().Length;
				this.ToggleValue();
				this.RefreshHost();
				return true;
			}
			if (key == global::App.VirtualKey.Backspace)
			{
				if (this.state.CaretPosition <= 0)
				{
					return true;
				}
				// Backspace removes the character before the caret and moves the caret back one
				// place. For example, "abc" with caret 2 gives "ac" with caret 1. At caret 0 the
				// key is consumed with no change.
				this.ReplaceText(this.state.CurrentText.GetKey().Substring(0, this.state.CaretPosition - 1) + this.state.CurrentText.GetKey().Substring(this.state.CaretPosition), new int?(-1), true);
				return true;
			}
			else if (key == global::App.VirtualKey.Delete)
			{
				if (this.state.CaretPosition >= this.state.CurrentText.GetKey().Length)
				{
					return true;
				}
				// Delete removes the character at the caret and keeps the caret in place; at the
				// end of the text it does nothing.
				this.ReplaceText(this.state.CurrentText.GetKey().Substring(0, this.state.CaretPosition) + this.state.CurrentText.GetKey().Substring(this.state.CaretPosition + 1), new int?(0), true);
				return true;
			}
			else
			{
				// Up and down are swallowed so they do nothing while the text is being edited.
				if (key == global::App.VirtualKey.ArrowUp || key == global::App.VirtualKey.ArrowDown)
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Maps input events to editing actions. A release of a None event starts editing, or
		/// commits with Enter if editing is already on. A DragEnd release cancels with Escape. The
		/// remaining two groups map to Left, Right, Home and End on press.
		/// </summary>
		private bool HandleInput4(MessageWindowManager.InputEvent input)
		{
			switch (input.Kind)
			{
			case global::Core.MessageWindowManager.InputKind.None:
				if (!input.Pressed)
				{
					if (!this.isDataBound)
					{
						this.HandleMouseDown();
					}
					else
					{
						this.HandleKey3(global::App.VirtualKey.Enter);
					}
				}
				return true;
			case global::Core.MessageWindowManager.InputKind.Tap:
			case global::Core.MessageWindowManager.InputKind.DragStart:
				return true;
			case global::Core.MessageWindowManager.InputKind.DragEnd:
				if (!this.isDataBound)
				{
					return false;
				}
				if (!input.Pressed)
				{
					this.HandleKey3(global::App.VirtualKey.Escape);
				}
				return true;
			case global::Core.MessageWindowManager.InputKind.Scroll:
			case global::Core.MessageWindowManager.InputKind.Zoom:
			case global::Core.MessageWindowManager.InputKind.Escape:
			case global::Core.MessageWindowManager.InputKind.Back:
				// This group acts only while an edit mode is set, and otherwise returns false.
				if (this.HasSelection())
				{
					if (input.Pressed)
					{
						if (input.Kind == global::Core.MessageWindowManager.InputKind.Scroll)
						{
							this.HandleKey3(global::App.VirtualKey.ArrowLeft);
						}
						if (input.Kind == global::Core.MessageWindowManager.InputKind.Zoom)
						{
							this.HandleKey3(global::App.VirtualKey.ArrowRight);
						}
						if (input.Kind == global::Core.MessageWindowManager.InputKind.Escape)
						{
							this.HandleKey3(global::App.VirtualKey.Home);
						}
						if (input.Kind == global::Core.MessageWindowManager.InputKind.Back)
						{
							this.HandleKey3(global::App.VirtualKey.End);
						}
					}
					return true;
				}
				return false;
			case global::Core.MessageWindowManager.InputKind.Wheel:
			case global::Core.MessageWindowManager.InputKind.Hover:
			case global::Core.MessageWindowManager.InputKind.PageUp:
			case global::Core.MessageWindowManager.InputKind.PageDown:
				// Unlike the group above, this one is consumed even when no edit is active.
				if (input.Pressed)
				{
					if (input.Kind == global::Core.MessageWindowManager.InputKind.Wheel)
					{
						this.HandleKey3(global::App.VirtualKey.ArrowLeft);
					}
					if (input.Kind == global::Core.MessageWindowManager.InputKind.Hover)
					{
						this.HandleKey3(global::App.VirtualKey.ArrowRight);
					}
					if (input.Kind == global::Core.MessageWindowManager.InputKind.PageUp)
					{
						this.HandleKey3(global::App.VirtualKey.Home);
					}
					if (input.Kind == global::Core.MessageWindowManager.InputKind.PageDown)
					{
						this.HandleKey3(global::App.VirtualKey.End);
					}
				}
				return true;
			default:
				return false;
			}
		}
		/// <summary>
		/// Turns a scroll amount beyond ±0.5 into a left or right caret move while an edit mode is
		/// set. The cooldown limits how often a move happens, but the scroll is consumed even when
		/// the cooldown blocks it.
		/// </summary>
		private bool HandleScroll2(float amount)
		{
			if (this.HasSelection())
			{
				if (amount < -0.5f)
				{
					if (this.TryAcquireCooldown(true))
					{
						this.HandleKey3(global::App.VirtualKey.ArrowLeft);
					}
					return true;
				}
				if (amount > 0.5f)
				{
					if (this.TryAcquireCooldown(true))
					{
						this.HandleKey3(global::App.VirtualKey.ArrowRight);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Cancels editing when focus is lost, except during popup editing (mode 2) on phones and
		/// tablets. That edit is finished by CompleteEdit.
		/// </summary>
		private void ResetOnFocusLoss()
		{
			if (!this.isDataBound)
			{
				return;
			}
			if (global::App.PlatformDetector.IsPhoneOrTablet() && this.state.EditMode == 2)
			{
				return;
			}
			this.EndEdit(0);
		}
		internal bool IsEditing()
		{
			return this.isDataBound;
		}
		/// <summary>
		/// Requests a refresh redraw; unlike BeginEdit and EndEdit, it does not request the full
		/// redraw.
		/// </summary>
		private void RefreshHost()
		{
			if (this.Host != null)
			{
				this.Host.SetRedraw(global::Core.MessageWindowManager.RedrawMode.Refresh);
			}
		}

		internal class ButtonRings
		{
			public float LeftPadding;

			public float RightPadding;

			public Engine.ColourRGBA BorderColour;

			public Engine.ColourRGBA TextColour;

			public Engine.ColourRGBA SelectionColour;

			public VertexBuffer NormalStyle;

			public VertexBuffer FocusStyle;

			public VertexBuffer DisabledStyle;
		}

		internal class Placeholder
		{
		}

		internal class CheckState
		{
			public bool IsWrapped;

			public int LineCount;

			public int FirstLine;

			public MessageWindowManager.ButtonFactory ScrollMode;

			public MessageWindowManager.AutoplayCallback AlignMode;

			public App.LocalizedText[] LineBuffers;

			public string[] LineTexts;

			public float[] LineWidths;

			public bool IsClipped;

			public bool IsMultiline;

			public int MaxLength;

			public bool ShowCaret;

			public float Spacing;

			public bool IsReadOnly;

			public bool HasBorder;

			public Engine.Margin? OverrideMargin;
		}

		private struct Binding2
		{
			public MessageWindowManager Host;

			public string Placeholder;

			public string Caption;

			public string Hint;
		}

		/// <summary>
		/// The constructor fills most numeric fields with -1, and MaxWidth with
		/// InitialScrollInterval.
		/// </summary>
		private class LayoutState
		{
			private readonly Control owner;

			public int FirstVisible;

			public int LastVisible;

			public MessageWindowManager.ButtonFactory ScrollKindValue;

			public App.LocalizedText[] CachedLines;

			public MessageWindowManager.AutoplayCallback AlignKindValue;

			public string[] CachedTexts;

			public bool IsDirty;

			public bool NeedsLayout;

			public int CaretLine;

			public int CaretColumn;

			public int SelectionStart;

			public int SelectionEnd;

			public float ScrollX;

			public float ScrollY;

			public float ContentWidth;

			public float ContentHeight;

			public float LeftInset;

			public float RightInset;

			public float TopInset;

			public bool IsFocused;

			public bool IsHovered;

			public float Zoom;

			public float OffsetX;

			public float OffsetY;

			public float BlinkPhase;

			public int Repeat;

			public int MaxWidth;

			public double LastTick;

			public Microsoft.Xna.Framework.Vector2 Origin;

			public sbyte Mode;

			public LayoutState(Control control)
			{
				this.owner = control;
				this.FirstVisible = 0;
				this.LastVisible = 0;
				this.ScrollKindValue = null;
				this.CachedLines = null;
				this.AlignKindValue = null;
				this.CachedTexts = null;
				this.IsDirty = false;
				this.NeedsLayout = false;
				this.CaretLine = -1;
				this.CaretColumn = -1;
				this.SelectionStart = -1;
				this.SelectionEnd = -1;
				this.ScrollX = -1f;
				this.ScrollY = -1f;
				this.ContentWidth = -1f;
				this.ContentHeight = -1f;
				this.LeftInset = -1f;
				this.RightInset = -1f;
				this.TopInset = -1f;
				this.IsFocused = false;
				this.IsHovered = false;
				this.Zoom = -1f;
				this.OffsetX = -1f;
				this.OffsetY = -1f;
				this.BlinkPhase = -1f;
				this.Repeat = 0;
				this.MaxWidth = Control.InitialScrollInterval;
				this.Mode = 0;
			}
		}

		internal class ListData
		{
			public bool IsLocked;

			public int ColumnCount;

			public int RowCount;

			public bool[] RowFlags;

			public int MinWidth;

			public int MinHeight;

			public int MaxRows;

			public bool IsVisible;

			public bool IsActive;

			public bool IsEnabled = true;

			public MessageWindowManager.ButtonFactory Scroll;

			public MessageWindowManager.AutoplayCallback Align;

			public App.LocalizedText[] Items;

			public string[] Labels;

			public bool IsSorted;

			public Control.DrawCallback DrawHandler;

			public float Gap;

			public float Spacing;

			public int Columns;

			public bool HasHeader;

			public Control.Edges Padding;

			public List<Engine.ColourRGBA> Palette;

			public bool IsPressed;

			public bool IsSelected;

			public bool IsHighlighted;

			public float Scale;

			public float Weight;

			public float Rate;

			public double StartTime;

			public double EndTime;

			public float Angle;

			public float Radius;
		}

		internal class CaretState
		{
			public sbyte Kind;

			public ManagedTexture Shape;

			public PictureManager Brush;

			public bool IsRounded;

			public float Thickness;

			public bool IsFilled;

			public Engine.TexCoords UVs;

			public bool IsTiled;

			public bool IsMirrored;

			public Engine.Dimension Area;

			public Engine.Dimension Bounds;

			public bool ClipsContent;

			public float[] Corners = new float[4];

			public float Opacity = 1f;
		}

		/// <summary>
		/// Shared editing state used by the methods above. CaretPosition is kept between 0 and the
		/// buffer length, and a MaxLength that is null or non-positive means no limit.
		/// MeasureSample, SpaceSample and WildcardSample are the one-character texts DrawText and
		/// GetCaretX draw.
		/// </summary>
		internal class ButtonState
		{
			public bool IsReady = false;

			public sbyte EditMode = 0;

			public App.LocalizedText CurrentText = new App.LocalizedText("");

			public int? MaxLength = null;

			public int CaretPosition = 0;

			public global::Core.Control.ControlKind2 FilterMode = global::Core.Control.ControlKind2.None;

			public MessageWindowManager.TextValidator Validator;

			public MessageWindowManager.CloseHandler Notifier = null;

			public bool IsMultilineText = false;

			public bool CommitOnExit = false;

			public bool IsMouseDown = false;

			public bool KeepFocus = false;

			public App.LocalizedText MeasureSample = new App.LocalizedText("I");

			public App.LocalizedText SpaceSample = new App.LocalizedText(" ");

			public App.LocalizedText WildcardSample = new App.LocalizedText("*");
		}

		public enum ControlKind
		{
			Invalid = -1,
			ImageText,
			Button,
			Text2,
			Field,
			Slider,
			ScrollBar,
			ScrollBar2,
			Dropdown,
			CheckBox,
			Input2,
			List,
			ColourPicker,
			PieChart,
			Graph,
			Text,
			Table,
			Sixteen,
			ActionButton,
			TextBox
		}

		/// <summary>
		/// Input filter used as FilterMode in HandleKey3. None applies no character filter beyond
		/// MaxLength.
		/// </summary>
		public enum ControlKind2
		{
			None,
			Integer,
			Decimal,
			Signed
		}

		public delegate void SimpleHandler();

		public delegate void DragHandler(Control control);

		public delegate bool ScrollHandler(float amount);

		public delegate void IndexChangedCallback(Control control);

		public delegate void DrawCallback(Control control, in Engine.Dimension area, TextureButtonManager.ButtonState2 buttonState, int index);

		public enum SourceKind
		{
			None,
			Bool,
			SByte,
			Byte,
			Int,
			UInt,
			Short,
			UShort,
			Long,
			ULong,
			Float,
			SixthAlt,
			Colour,
			String,
			Eighth
		}

		public delegate void DrawHandler(Control control, in Engine.Dimension area, TextureButtonManager.ButtonState2 buttonState, int index);

		public delegate void ControlHandler(MessageWindowManager manager, Control.ControlEvent args, int x, int y);

		public delegate void ControllerAction(Window window);

		public delegate bool ToggleFilter(bool value);

		public delegate bool ControlSelectHandler(App.VirtualKey key, Control control);

		public delegate bool ClickHandler(Control control, MessageWindowManager.InputEvent input);

		internal struct Edges
		{
			public float Left;

			public float Top;

			public float Right;

			public float Bottom;

			public float OuterLeft;

			public float OuterTop;

			public float OuterRight;

			public float OuterBottom;

			public float InnerLeft;

			public float InnerTop;

			public float InnerRight;

			public float InnerBottom;

			public float ShadowLeft;

			public float ShadowTop;

			public float ShadowRight;

			public float ShadowBottom;
		}

		/// <summary>
		/// In the editing code, Delta carries the EndEdit result or -1 for a change made through
		/// ReplaceText.
		/// </summary>
		public class ControlEvent
		{
			public string Label;

			public string Tooltip;

			public global::Core.Control Owner;

			public int Delta;

			public bool IsConfirmed;

			public double Timestamp;

			public sbyte Source;

			public int AnchorIndex = -1;

			public bool WasSelected;

			public int StartIndex = -1;

			public bool IsHandled;

			public int EndIndex = -1;

			public int CaretIndex = -1;

			public sbyte Modifiers;

			/// <summary>
			/// The value is still changing (a slider or colour being dragged); a final event follows.
			/// </summary>
			public bool InProgress;

			/// <summary>
			/// The new value of a slider or scroll bar event.
			/// </summary>
			public double Value;

			/// <summary>
			/// True for the final event of a change, once the value is no longer in progress.
			/// </summary>
			public bool Finished
			{
				get { return !InProgress; }
			}

			public int ClickCount = -1;

			public bool IsDouble;

			public bool IsShift;

			public sbyte Button;

			public bool IsCancelled;
		}

		/// <summary>
		/// EndEdit writes back through TextSink, IntValue, ShortState and UShortState only, taking
		/// the first one that is not null.
		/// </summary>
		internal class BindingSet
		{
			public global::Core.Control.SourceKind Kind;

			public Engine.BoolHolder BoolState;

			public Engine.SByteHolder SByteValue;

			public Engine.ByteHolder ByteValue;

			public Engine.IntHolder IntValue;

			public int IntScale;

			public Engine.UIntHolder UIntValue;

			public uint UIntScale;

			public Engine.ShortHolder ShortState;

			public short ShortScale;

			public Engine.UShortHolder UShortState;

			public ushort UShortScale;

			public Engine.LongHolder LongValue;

			public long LongScale;

			public Engine.ULongHolder ULongValue;

			public ulong ULongScale;

			public Engine.FloatHolder FloatValue;

			public float FloatScale;

			public Engine.ColourRGBHolder ColourHolder;

			public Engine.StringHolder TextSink;
		}
	}
}
