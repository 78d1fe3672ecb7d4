/*
 * Shows a read-only, three-column table of key bindings whose rows come from a caller-supplied
 * provider delegate. ApplyData pulls the list through LoadEntries, which rewrites modifier words
 * in each Keys string with localized names, then lays out the table and adds one row per entry
 * that has both text fields. Static Create*Entry helpers build common rows from localized text
 * with English defaults. Closing goes through an optional guard delegate before Screen.GoBack, and
 * an optional back delegate is tied to MouseControlsButton; whether that delegate is set also
 * decides whether the button stays visible.
 */
using System.Collections.Generic;
using App;
using Core;
using DeckGenerator;
using Engine;
using Hud;

namespace Screens;

public class KeyHelpScreen : KeyMappingScreen
{
	/// <summary>
	/// Replaced wholesale by LoadEntries; starts empty so a screen with no provider still renders
	/// an empty table.
	/// </summary>
	private List<KeyHelpScreen.KeyEntry> entries = new List<KeyHelpScreen.KeyEntry>();
	private GamePadController inputController;
	/// <summary>
	/// Has effect only together with a non-null inputController; ApplyData needs both before it
	/// registers OnSelectionChanged.
	/// </summary>
	private bool showScrollWheelTip;
	private KeyHelpScreen.EntriesProvider entriesProvider;
	/// <summary>
	/// When null, ApplyData hides MouseControlsButton and gives its space to the table; when set,
	/// Dispatch invokes it for that button.
	/// </summary>
	private KeyHelpScreen.BackAction backAction;
	/// <summary>
	/// Asked by Close whether to stay; a true result suppresses Screen.GoBack.
	/// </summary>
	private OptionsScreen2.CloseGuard closeGuard;

	public KeyHelpScreen(ScreenHost pBoard, GamePadController pInputData, bool pShowScrollWheelTip, KeyHelpScreen.EntriesProvider pGetKeyListCallback, KeyHelpScreen.BackAction pLostFocusCallback, OptionsScreen2.CloseGuard pLeaveDialogCallback)
		: base(pBoard) => (this.inputController, this.showScrollWheelTip, this.entriesProvider, this.backAction, this.closeGuard) = (pInputData, pShowScrollWheelTip, pGetKeyListCallback, pLostFocusCallback, pLeaveDialogCallback);

	public override void HandleEvent(ScreenView pWhat)
	{
	}

	public override void ApplyData(object pData)
	{
		// Entries must be loaded first because their count below picks the table's size mode.
		this.LoadEntries();
		// With no back action the table takes over the button's area: Mappings keeps its X, Y and
		// width, and its height is stretched so its bottom meets the hidden button's bottom.
		if (this.backAction == null && this.MouseControlsButton != null)
		{
			Dimension dimension = this.MouseControlsButton.GetBounds();
			this.MouseControlsButton.Hide();
			Dimension dimension2 = ((Control)this.Mappings).GetBounds();
			this.Mappings.SetBounds(new Dimension(dimension2.X, dimension2.Y, dimension2.W, dimension.Bottom - dimension2.Top));
		}
		if (this.backAction == null)
		{
			this.MouseControlsButton?.Hide();
		}
		this.Mappings.SetColumnCount(3);
		this.Mappings.SetStyleFlags(false, false, null, false, null, null, null);
		this.Mappings.SetMetrics(false, null, null, null, false, null, null, false, null, null, null);
		// Widths are shares of 100: description 65, an empty spacer 2, keys 33.
		this.Mappings.SetColumnPercentages(new int[]
		{
			65,
			2,
			33
		});
		this.Mappings.SetColumnAlignment(0, TextRenderer.HorizontalAlignment.Right);
		// Descriptions are drawn in white at 70% alpha and right-aligned so they sit against the
		// spacer next to their keys.
		this.Mappings.SetColumnStyle(0, null, new ColourRGBA(1f, 1f, 1f, 0.7f));
		// Twelve or more rows switch the table to Compact; eleven or fewer use Fit.
		if (this.entries.Count >= 12)
		{
			this.Mappings.SetSizeMode(TableView.SizeMode.Compact, null);
		}
		else
		{
			this.Mappings.SetSizeMode(TableView.SizeMode.Fit, null);
		}
		// Clearing first keeps repeated ApplyData calls from stacking duplicate rows.
		this.Mappings.RemoveAllRows();
		foreach (KeyHelpScreen.KeyEntry entry in this.entries)
		{
			// Entries with a null or empty description or keys are skipped, including KeyEntry
			// objects built from a null LocalizedText.
			if (StringExtensions.IsNotNullOrEmpty(entry.Description) && StringExtensions.IsNotNullOrEmpty(entry.Keys))
			{
				this.Mappings.AddRowWithTexts(new string[]
				{
					entry.Description + ":",
					null,
					entry.Keys
				});
			}
		}
		if (this.inputController != null && this.showScrollWheelTip)
		{
			Screen.SetSelectionChangedHandler(new MessageWindowManager.SelectionChangedHandler(this.OnSelectionChanged));
		}
	}

	/// <summary>
	/// Gets the list from entriesProvider when one exists and falls back to an empty list on null,
	/// then localizes key words inside each Keys string. The substitutions change the KeyEntry
	/// objects in place, so the objects the provider returned are altered as well.
	/// </summary>
	private void LoadEntries()
	{
		if (this.entriesProvider != null)
		{
			this.entries = this.entriesProvider();
		}
		if (this.entries == null)
		{
			this.entries = new List<KeyHelpScreen.KeyEntry>();
		}
		LanguageManager.FetchText("Misc_ControlKey").GetKey();
		string commandKey = LanguageManager.FetchText("Misc_MacCommandKey").GetKey();
		string shiftKey = LanguageManager.FetchText("Misc_ShiftKey").GetKey();
		string tabKey = LanguageManager.FetchText("Misc_TabKey").GetKey();
		string escapeKey = LanguageManager.FetchText("Misc_EscapeKey").GetKey();
		string numberKeys = LanguageManager.FetchText("Misc_NumberKeys").GetKey();
		foreach (KeyHelpScreen.KeyEntry entry in this.entries)
		{
			if (StringExtensions.IsNotNullOrEmpty(entry.Keys))
			{
				// Five substitutions run in a fixed order (control, shift, number keys, tab,
				// escape), each on the result of the one before; control is replaced with the
				// Misc_MacCommandKey text. A null or empty result from ReplaceMatch leaves Keys as
				// it was instead of blanking it.
				string text = TextTools.ReplaceMatch(entry.Keys, "control", commandKey, false, true);
				if (StringExtensions.IsNotNullOrEmpty(text))
				{
					entry.Keys = text;
				}
				text = TextTools.ReplaceMatch(entry.Keys, "shift", shiftKey, false, true);
				if (StringExtensions.IsNotNullOrEmpty(text))
				{
					entry.Keys = text;
				}
				text = TextTools.ReplaceMatch(entry.Keys, "number keys", numberKeys, false, true);
				if (StringExtensions.IsNotNullOrEmpty(text))
				{
					entry.Keys = text;
				}
				text = TextTools.ReplaceMatch(entry.Keys, "tab", tabKey, false, true);
				if (StringExtensions.IsNotNullOrEmpty(text))
				{
					entry.Keys = text;
				}
				text = TextTools.ReplaceMatch(entry.Keys, "escape", escapeKey, false, true);
				if (StringExtensions.IsNotNullOrEmpty(text))
				{
					entry.Keys = text;
				}
			}
		}
	}

	/// <summary>
	/// Each Create*Entry helper looks up localized description and key text, passing English
	/// default text, and returns a row ready for an EntriesProvider list.
	/// </summary>
	public static KeyHelpScreen.KeyEntry CreateToggleFullscreenEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_ToggleMode", "Toggle Fullscreen Mode", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_AltAndEnter", "Alt + Enter", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys);
	}

	public static KeyHelpScreen.KeyEntry CreateMainMenuEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_MainMenu", "Main Menu", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_EscapeKey", "Escape", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys);
	}

	public static KeyHelpScreen.KeyEntry CreateCameraEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_Cameras", "Select Camera", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_NumberKeys", "Number Keys", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys);
	}

	/// <summary>
	/// The key label is the raw string passed in, O by default, and is not localized.
	/// </summary>
	public static KeyHelpScreen.KeyEntry CreateOptionsEntry(string pKeys = "O")
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_MainOptions", "Show Options", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, pKeys);
	}

	public static KeyHelpScreen.KeyEntry CreateBoardEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_Boards", "Select Board", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_ControlAndNumberKeys", "Control + Number Keys", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys);
	}

	/// <summary>
	/// Only the modifier is localized; the letter is appended as is, giving Shift + B with the
	/// default text.
	/// </summary>
	public static KeyHelpScreen.KeyEntry CreateEditBoardEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_EditBoard", "Edit Created Board", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_ShiftKey", "Shift", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys + " + B");
	}

	public static KeyHelpScreen.KeyEntry CreateEditDeckEntry()
	{
		string description = LanguageManager.FetchTextOrDefault("Keys_EditDeck", "Edit Created Card Deck", false).GetKey();
		string keys = LanguageManager.FetchTextOrDefault("Misc_ShiftKey", "Shift", false).GetKey();
		return new KeyHelpScreen.KeyEntry(description, keys + " + D");
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Returns true when the event was consumed: the window's hide button closes through the guard,
	/// MouseControlsButton runs the back action if one is set, and any other source returns false
	/// so the caller can handle it.
	/// </summary>
	public override bool Dispatch(Control pSource, Control.ControlEvent pEvent)
	{
		if (this.MainWindow != null && this.MainWindow.IsHideButton(pSource))
		{
			this.Close();
		}
		else
		{
			if (pSource != this.MouseControlsButton)
			{
				return false;
			}
			this.backAction?.Invoke();
		}
		return true;
	}

	/// <summary>
	/// Nothing on this screen is editable, so the data is always reported as valid.
	/// </summary>
	public void Confirm(bool pInReadOnlyMode, out bool pDataValid)
	{
		pDataValid = true;
	}

	/// <summary>
	/// A guard returning true keeps the screen open; with no guard, or a false result, the screen
	/// navigates back.
	/// </summary>
	public void Close()
	{
		if (this.closeGuard == null || !this.closeGuard())
		{
			Screen.GoBack();
		}
	}

	/// <summary>
	/// Acts only when focus moves into or out of the mappings table, passing both controls to the
	/// controller with the HiddenRight button position.
	/// </summary>
	private void OnSelectionChanged(Control pA, Control pB, bool pDoDispose)
	{
		if (pA == this.Mappings || pB == this.Mappings)
		{
			this.inputController.ApplyUnitCommand(pA, pB, ControllerButtonRenderer.ButtonPosition.HiddenRight);
		}
	}

	/// <summary>
	/// One table row: Description fills the first column and Keys the third; LoadEntries may
	/// rewrite Keys in place.
	/// </summary>
	public class KeyEntry
	{
		public string Description;

		public string Keys;

		/// <summary>
		/// The four overloads accept any mix of LocalizedText and string; a null LocalizedText
		/// yields a null field, and ApplyData then skips that entry.
		/// </summary>
		public KeyEntry(LocalizedText pDescription, LocalizedText pKeys)
		{
			this.Description = pDescription?.GetKey();
			this.Keys = pKeys?.GetKey();
		}

		public KeyEntry(LocalizedText pDescription, string pKeys)
		{
			this.Description = pDescription?.GetKey();
			this.Keys = pKeys;
		}

		public KeyEntry(string pDescription, LocalizedText pKeys)
		{
			this.Description = pDescription;
			this.Keys = pKeys?.GetKey();
		}

		public KeyEntry(string pDescription, string pKeys)
		{
			this.Description = pDescription;
			this.Keys = pKeys;
		}
	}

	/// <summary>
	/// Invoked by Dispatch when MouseControlsButton is pressed.
	/// </summary>
	public delegate void BackAction();

	/// <summary>
	/// Called on every ApplyData; a null return is turned into an empty list.
	/// </summary>
	public delegate List<KeyHelpScreen.KeyEntry> EntriesProvider();
}
