/*
 * Shows the application's log in a multi-select list and lets the user copy all lines, or only the
 * selected ones, to the clipboard. ApplyData reloads lines from the log file that Log2 names,
 * falling back to the theme overlay's lines when the file yields none, caps the list at
 * MaxEntries, and feeds it to LogTextBox through GetEntryLabel, which hides each line's tag
 * prefix. Dispatch handles the copy and help buttons, and copying builds a dated text block from
 * the unstripped lines. Closing clears the list before going back.
 */
using System;
using System.Collections.Generic;
using App;
using Core;
using DeckGenerator;
using Hud;

namespace Screens;

public class LogScreen : LogWindowBuilder
{
	private const int MaxEntries = 5000;

	private List<string> entries = new List<string>();

	public LogScreen(ScreenHost pBoard) : base(pBoard)
	{
	}

	/// <summary>
	/// Clears the list and drops the reference when the object is finalized.
	/// </summary>
	~LogScreen()
	{
		this.ClearEntries();
		this.entries = null;
	}

	public override void HandleEvent(ScreenView pWhat)
	{
	}

	public override void ApplyData(object pData)
	{
		this.ReloadEntries();
		// The list always gets at least one item, so an empty log still shows the placeholder row
		// from GetEntryLabel.
		int num = 1;
		if (this.CountEntries() > 0)
		{
			num = this.CountEntries();
		}
		this.LogTextBox.SetTintAlpha2(0.6f);
		this.LogTextBox.SetMultiSelect(true);
		this.LogTextBox.SetFlags(true, true);
		this.LogTextBox.SetItems(num, -2, new MessageWindowManager.AutoplayCallback(this.GetEntryLabel));
		// Scrolls to the last item, the newest line: with 120 entries the scroll is 119.
		this.LogTextBox.SetScroll((float)(num - 1));
		if (this.ClearButton != null)
		{
			this.ClearButton.Hide();
		}
		// The copy and help buttons depend on clipboard support, so all three are hidden without
		// it.
		if (!Clipboard.IsSupported())
		{
			if (this.CopyAllButton != null)
			{
				this.CopyAllButton.Hide();
			}
			if (this.CopySelectedButton != null)
			{
				this.CopySelectedButton.Hide();
			}
			if (this.HelpButton != null)
			{
				this.HelpButton.Hide();
			}
		}
	}

	public void ReloadEntries()
	{
		this.entries.Clear();
		bool flag = false;
		string logFilePath = Log2.GetLogFilePath();
		if (StringExtensions.IsNotNullOrEmpty(logFilePath) && DataFile.FileExists(logFilePath, false))
		{
			DataFile file = new DataFile();
			if (file.OpenForTextRead(logFilePath, true))
			{
				string text;
				// Lines are stripped of newline characters and blank ones are dropped; flag
				// records whether the file gave at least one line.
				while ((text = file.ReadLine2()) != null)
				{
					text = TextTools.TrimNewlines(text);
					if (StringExtensions.IsNotNullOrEmpty(text))
					{
						this.entries.Add(text);
						flag = true;
					}
				}
				file.Close();
			}
		}
		// The overlay is used only when the file is missing, cannot be opened or gave no non-empty
		// lines.
		if (!flag && this.Theme.Overlay != null)
		{
			for (int i = 0; i < this.Theme.Overlay.GetLineCount(); i++)
			{
				LogPanel.LogLine line = this.Theme.Overlay.GetLine(i);
				if (line != null && StringExtensions.IsNotNullOrEmpty(line.Text))
				{
					this.entries.Add(line.Text);
				}
			}
		}
		if (this.entries.Count > MaxEntries)
		{
			this.entries[0] = "(Entries truncated...)";
			while (this.entries.Count > MaxEntries)
			{
				this.entries.RemoveAt(1);
			}
		}
	}

	public int CountEntries()
	{
		return this.entries.Count;
	}

	/// <summary>
	/// Out-of-range indices give an empty string. With pRemoveTags, text up to and including the
	/// first " =&gt; " is cut off and each | becomes " - ", so "a|b =&gt; x|y" shows as "x - y"; a
	/// line without " =&gt; " only has its pipes replaced.
	/// </summary>
	public string GetEntryText(int pIndex, bool pRemoveTags = false)
	{
		if (pIndex < 0 || pIndex >= this.entries.Count)
		{
			return "";
		}
		if (pRemoveTags)
		{
			int num = this.entries[pIndex].IndexOf(" => ");
			if (num < 0)
			{
				return this.entries[pIndex].Replace("|", " - ");
			}
			return this.entries[pIndex].Substring(num + 4).Replace("|", " - ");
		}
		else
		{
			return this.entries[pIndex];
		}
	}

	public override void Update()
	{
	}

	/// <summary>
	/// With an empty log, row 0 reads "No log entries." and any other row is blank; otherwise each
	/// row is the tag-stripped entry.
	/// </summary>
	public string GetEntryLabel(int pIntValue, Control pSender)
	{
		if (this.CountEntries() <= 0)
		{
			if (pIntValue == 0)
			{
				return "No log entries.";
			}
			return "";
		}
		else
		{
			return this.GetEntryText(pIntValue, true);
		}
	}

	/// <summary>
	/// Decides by the event's owner rather than by pSource. Events from the list itself are
	/// consumed without action. A copy request is refused with a message when there is nothing to
	/// copy or, for a selection copy, when no line is selected. The window's hide button empties
	/// the list and goes back; any other owner returns false.
	/// </summary>
	public override bool Dispatch(Control pSource, Control.ControlEvent pEvent)
	{
		if (pEvent.Owner == this.LogTextBox)
		{
			return true;
		}
		if (pEvent.Owner == this.CopySelectedButton)
		{
			if (this.CountEntries() <= 0)
			{
				Screen.ShowMessage("There are no log entries to copy.");
				return true;
			}
			if (this.LogTextBox.GetSelectionCount() <= 0)
			{
				Screen.ShowMessage("You have not selected any lines.");
				return true;
			}
			this.GetController(true);
		}
		else if (pEvent.Owner == this.CopyAllButton)
		{
			if (this.CountEntries() <= 0)
			{
				Screen.ShowMessage("There are no log entries to copy.");
				return true;
			}
			this.GetController(false);
		}
		else if (pEvent.Owner == this.HelpButton)
		{
			Screen.ShowMessage("Use the copy buttons to copy the log entries to the system clipboard.\n\nYou can then use an external app's \"Paste\" command to paste the entries into an e-Mail or forum posting.");
		}
		else
		{
			if (this.MainWindow == null || !this.MainWindow.IsHideButton(pEvent.Owner))
			{
				return false;
			}
			this.ClearEntries();
			Screen.GoBack();
		}
		return true;
	}

	/// <summary>
	/// Builds the clipboard text: a header with the current date, then one raw line per entry, each
	/// ending in a newline, taken either from the selected indices in the order GetSelectedItem
	/// returns them or from every entry. A failed copy shows an error; a successful one shows a
	/// confirmation.
	/// </summary>
	public void GetController(bool pSelected)
	{
		int num = 0;
		if (pSelected)
		{
			num = this.LogTextBox.GetSelectionCount();
		}
		string text = "";
		if (pSelected)
		{
			text = "Selected log entries (" + DateTimeExtensions.FormatLongDate(DateTime.Now) + "):\n\n";
		}
		else
		{
			text = "Log entries (" + DateTimeExtensions.FormatLongDate(DateTime.Now) + "):\n\n";
		}
		if (pSelected)
		{
			for (int i = 0; i < num; i++)
			{
				text += this.GetEntryText(this.LogTextBox.GetSelectedItem(i), false);
				text += "\n";
			}
		}
		else
		{
			for (int j = 0; j < this.CountEntries(); j++)
			{
				text += this.GetEntryText(j, false);
				text += "\n";
			}
		}
		if (!Clipboard.CopyText(text))
		{
			Screen.ShowError("A problem occurred copying the logs to the clipboard.");
			text = null;
			return;
		}
		Screen.ShowMessage("Copy successful.\n\nYou can now use an external app's \"Paste\" command to paste the log entries into an e-Mail or forum posting.");
	}

	public void ClearEntries()
	{
		this.entries.Clear();
	}
}
