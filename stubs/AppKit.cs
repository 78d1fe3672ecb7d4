// Stand-in for Xamarin.Mac's AppKit namespace, with only the members the program calls. Nothing is shown
// on screen and nothing outside the process is touched:
// - NSApplication.MainWindow is one NSWindow standing for the game's SDL window (it keeps its settings only);
// - NSScreen.Screens is one screen the size of the display, as SDL reports it through MonoGame;
// - NSAlert.RunModal prints the alert's text and returns at once;
// - NSOpenPanel.RunModal answers Cancel (0) with no URLs;
// - NSWorkspace prints what it was asked to open or show, and opens nothing;
// - NSPasteboard keeps its text in memory, for this process only;
// - NSDocumentController keeps the recent documents in an in-memory list.
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSApplication : NSObject
	{
		private static NSApplication shared;

		public static void Init()
		{
			shared = new NSApplication();
		}

		public static NSApplication SharedApplication => shared ??= new NSApplication();

		private NSWindow mainWindow;

		/// <summary>Stands for the game's window (SDL's): the same NSWindow every time.</summary>
		public NSWindow MainWindow => mainWindow ??= new NSWindow();

		/// <summary>Nothing to bring to the front.</summary>
		public void ActivateIgnoringOtherApps(bool flag)
		{
		}

		/// <summary>No modal session ever blocks here (NSAlert.RunModal returns at once), so there is nothing to abort.</summary>
		public void AbortModal()
		{
		}
	}

	[Flags]
	public enum NSWindowCollectionBehavior : ulong
	{
		Default = 0,
		FullScreenNone = 1 << 9,
	}

	public class NSWindow : NSObject
	{
		public NSWindowCollectionBehavior CollectionBehavior { get; set; }

		public string Title { get; set; } = "";

		/// <summary>There is no window server to order windows: nothing happens.</summary>
		public void MakeKeyAndOrderFront(NSObject sender)
		{
		}
	}

	public class NSScreen : NSObject
	{
		/// <summary>One screen: the display's current mode, as SDL reports it through MonoGame.</summary>
		public static NSScreen[] Screens
		{
			get
			{
				var mode = Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
				return new[] { new NSScreen { VisibleFrame = new CGRect(0, 0, mode.Width, mode.Height) } };
			}
		}

		public CGRect VisibleFrame { get; private set; }
	}

	public enum NSAlertStyle
	{
		Warning = 0,
		Informational = 1,
		Critical = 2,
	}

	public class NSAlert : NSObject
	{
		private readonly List<NSButton> buttons = new List<NSButton>();

		public string MessageText { get; set; } = "";

		public string InformativeText { get; set; } = "";

		public NSAlertStyle AlertStyle { get; set; }

		public NSView AccessoryView { get; set; }

		public NSWindow Window { get; } = new NSWindow();

		public NSButton AddButton(string title)
		{
			NSButton button = new NSButton() { Title = title };
			buttons.Add(button);
			return button;
		}

		/// <summary>Prints the alert and returns at once; no button is pressed, so the answer is "aborted" (-1001).</summary>
		public nint RunModal()
		{
			Console.WriteLine("NSAlert (" + AlertStyle + "): " + MessageText + (string.IsNullOrEmpty(InformativeText) ? "" : ": " + InformativeText));
			return -1001;
		}
	}

	public enum NSTextAlignment
	{
		Left = 0,
		Right = 1,
		Center = 2,
	}

	public class NSView : NSObject
	{
		private readonly List<NSView> subviews = new List<NSView>();
		private bool wantsLayer;

		public NSView()
		{
		}

		public NSView(CGRect frame)
		{
			Frame = frame;
		}

		public CGRect Frame { get; set; }

		/// <summary>Setting it gives the view a layer, as AppKit does.</summary>
		public bool WantsLayer
		{
			get => wantsLayer;
			set
			{
				wantsLayer = value;
				if (value && Layer == null)
				{
					Layer = new CALayer();
				}
			}
		}

		public CALayer Layer { get; set; }

		public void AddSubview(NSView view)
		{
			subviews.Add(view);
		}
	}

	public class NSControl : NSView
	{
		public NSTextAlignment Alignment { get; set; }
	}

	public class NSTextField : NSControl
	{
		public string StringValue { get; set; } = "";

		public bool Editable { get; set; } = true;

		public bool DrawsBackground { get; set; } = true;

		public bool Bezeled { get; set; } = true;

		public bool Selectable { get; set; } = true;
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; } = "";

		/// <summary>Raised when the button is pressed; nothing is shown here, so no one presses it.</summary>
#pragma warning disable CS0067
		public event EventHandler Activated;
#pragma warning restore CS0067
	}

	public class NSOpenPanel : NSObject
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();

		public string Directory { get; set; }

		public bool CanChooseFiles { get; set; } = true;

		public bool CanChooseDirectories { get; set; }

		public string[] AllowedFileTypes { get; set; }

		public bool CanCreateDirectories { get; set; }

		public bool ResolvesAliases { get; set; } = true;

		public bool AllowsMultipleSelection { get; set; }

		public bool ReleasedWhenClosed { get; set; }

		public string Message { get; set; }

		public string Prompt { get; set; }

		/// <summary>No panel can be shown, so the answer is Cancel (0) and nothing is chosen.</summary>
		public nint RunModal()
		{
			Console.WriteLine("NSOpenPanel: " + (Message ?? Prompt) + ": cancelled (no panel here)");
			return 0;
		}

		public NSUrl[] Urls { get; } = new NSUrl[0];
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

		/// <summary>Prints the URL and opens nothing; the answer is false (not opened).</summary>
		public bool OpenUrl(NSUrl url)
		{
			Console.WriteLine("NSWorkspace.OpenUrl (not opened): " + url);
			return false;
		}

		/// <summary>Prints the path and opens nothing; the answer is false (not opened).</summary>
		public bool OpenFile(string fullPath)
		{
			Console.WriteLine("NSWorkspace.OpenFile (not opened): " + fullPath);
			return false;
		}

		/// <summary>Prints the URLs and shows nothing.</summary>
		public void ActivateFileViewer(NSUrl[] fileUrls)
		{
			Console.WriteLine("NSWorkspace.ActivateFileViewer (not shown): " + string.Join<NSUrl>(", ", fileUrls));
		}
	}

	public class NSPasteboard : NSObject
	{
		private readonly Dictionary<string, string> contents = new Dictionary<string, string>();
		private nint changeCount;

		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

		public static string NSStringType => "public.utf8-plain-text";

		/// <summary>Empties the pasteboard and returns its new change count.</summary>
		public nint ClearContents()
		{
			lock (contents)
			{
				contents.Clear();
				return ++changeCount;
			}
		}

		public bool SetStringForType(string str, string type)
		{
			lock (contents)
			{
				contents[type] = str;
				changeCount++;
				return true;
			}
		}

		/// <summary>The text last set for the type, or null.</summary>
		public string GetStringForType(string type)
		{
			lock (contents)
			{
				return contents.TryGetValue(type, out string s) ? s : null;
			}
		}
	}

	public class NSDocumentController : NSObject
	{
		private readonly List<NSUrl> recent = new List<NSUrl>();

		public static NSDocumentController SharedDocumentController { get; } = new NSDocumentController();

		public nint MaximumRecentDocumentCount => 10;

		/// <summary>The noted documents, the latest first.</summary>
		public NSUrl[] RecentDocumentUrls
		{
			get
			{
				lock (recent)
				{
					return recent.ToArray();
				}
			}
		}

		/// <summary>Puts the URL first in the list (once) and keeps at most MaximumRecentDocumentCount entries.</summary>
		public void NoteNewRecentDocumentURL(NSUrl url)
		{
			lock (recent)
			{
				recent.RemoveAll(u => u.ToString() == url.ToString());
				recent.Insert(0, url);
				if (recent.Count > MaximumRecentDocumentCount)
				{
					recent.RemoveRange((int)MaximumRecentDocumentCount, recent.Count - (int)MaximumRecentDocumentCount);
				}
			}
		}
	}
}
