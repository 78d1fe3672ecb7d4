/*
 * Starts the Mac game: initialises AppKit, runs a GameLauncher, disposes it, and returns a stored
 * exit code or 0.
 */
using System;
using AppKit;
using App;
using App.Friends;

namespace Solitaire.Mac {
	[global::System.Reflection.ObfuscationAttribute]
	static class Program {
		static int Main(string[] args) {
			GameLauncher host = null;
			try {
				NSApplication.Init();

				var isPublishTest = false;
				// Test mode needs exactly one argument equal to "Publish_Test".
				if (args != null && args.Length == 1 && args[0] != null && args[0].Equals("Publish_Test")) {
					isPublishTest = true;
				}

				host = new GameLauncher(true, default(AppGame.FolderLocation?), null, "Free Solitaire 3D", true, default(AppGame.FolderLocation?), null, isPublishTest);
				host.Run();

				try {
					host.Dispose();
				} catch (Exception ex) {
					Console.WriteLine("Exception during dispose: " + ex);
				}
				// Cleared so the outer catch won't dispose it twice.
				host = null;

				AppGame.ExitIfNotNeeded();
				// Uses the stored code when set.
				if (AppGame.OptionalIndex.HasValue) return AppGame.OptionalIndex.Value;
			} catch (Exception ex) {
				if (host != null) {
					try {
						host.Dispose();
					} catch (Exception ex2) {
						Console.WriteLine("Exception (2) during dispose: " + ex2);
					}
				}
				// Any failure shows a critical alert, then returns 0.
				DesktopHelper.ShowAlert(DesktopHelper.PopupStyle.Critical, "Free Solitaire 3D - ERROR", Log2.FormatException(ex));
			}
			return 0;
		}
	}
}
