// GameHost: the real program booted in this test process, shared by the tests of the "Game" collection.
// Usage:
//   [Collection("Game")]
//   public class MyTests { readonly GameHost host; public MyTests(GameHost host) { this.host = host; } ... }
// - host.Run(() => ...) / host.Run(() => value) runs code on the game's own thread (GL is bound to it);
//   touch Launcher, Session and any game object only inside Run.
// - host.Frames(n) steps n frames (Game.RunOneFrame); host.Click(control) and host.Key(key) send input
//   through the program's own mouse and key handlers. Do not call Run, Frames, Click or Key from inside Run.
// - After boot a new player (PlayerName) exists and the main menu (MAIN) is open; one boot per test run,
//   so tests share that state. HOME is a temp folder, ENCRYPTION_PASSWORD a local test key.
// - host.Restart() ends the program and starts it again on the same HOME, back at MAIN with the player.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using App;
using App.Friends;
using AppKit;
using Core;
using Hud;
using Xunit;

// The program keeps much of its state in statics (texts, log, sounds): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solitaire.Tests
{
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameHost> { }

	public sealed class GameHost : IDisposable
	{
		public const string PlayerName = "tester";

		readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		readonly Thread thread;

		public string Home { get; }
		public GameLauncher Launcher { get; private set; }
		public GameSession2 Session { get; private set; }
		// Set when the program's run ends (MonoGame's Exiting: Program.Main's Run returns).
		public bool Ended { get; private set; }

		public GameHost()
		{
			// Program.Main's environment: a home with the folders a Mac home has, the save-file key,
			// and the folder holding Assets/ and Content/ as working directory.
			Home = Path.Combine(Path.GetTempPath(), "solitaire-home-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Home, "Documents"));
			Directory.CreateDirectory(Path.Combine(Home, "Library", "Application Support"));
			Environment.SetEnvironmentVariable("HOME", Home);
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ENCRYPTION_PASSWORD")))
				Environment.SetEnvironmentVariable("ENCRYPTION_PASSWORD", "LocalKey-0123");
			Directory.SetCurrentDirectory(AppContext.BaseDirectory);
			// Xvfb resets when its last client leaves, and a start that connects meanwhile gets SDL's offscreen
			// display (1024x768) as the screen, to which the program shrinks its view in the larger window: a
			// connection held for the whole run keeps the X server up while Restart ends the program and starts it again.
			XOpenDisplay(null);
			thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true, Name = "Game" };
			thread.Start();
			Run(Boot);
		}

		[System.Runtime.InteropServices.DllImport("libX11.so.6")]
		static extern IntPtr XOpenDisplay(string name);

		public void Run(Action action) { Run<object>(() => { action(); return null; }); }

		public T Run<T>(Func<T> func)
		{
			var done = new TaskCompletionSource<T>();
			work.Add(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
			if (Task.WaitAny(new Task[] { done.Task }, TimeSpan.FromMinutes(4)) < 0)
				throw new TimeoutException("The game thread did not finish the work in 4 minutes.");
			return done.Task.GetAwaiter().GetResult();
		}

		public void Frames(int n) { Run(() => Step(n)); }

		public void Click(Control control) { Run(() => ClickNow(control)); }

		public void Key(VirtualKey key) { Run(() => KeyNow(key)); }

		public ScreenId CurrentScreen() { return Run(() => ((ScreenHost)Session.GetScreens(false)).CurrentState()); }

		// What the program draws, taken through its own screenshot path (AppGame.RenderToTexture): for each
		// area (screen units, as GetScreenBounds gives them), the pixels that stand out from its ground (the colour most of it has).
		// While an area shows nothing it is taken again over the next frames, up to about a second and a half: what
		// the program does meanwhile on its own (a screen just opened, a server's answer) may cover it for a moment.
		public int[] Lit(params Engine.Dimension[] areas)
		{
			int[] lit = LitOnce(areas);
			for (int i = 0; i < 30 && Array.IndexOf(lit, 0) >= 0; i++)
			{
				Thread.Sleep(50);
				Frames(1);
				lit = LitOnce(areas);
			}
			return lit;
		}

		// Taken once, for areas a test expects to stay blank.
		public int[] LitOnce(params Engine.Dimension[] areas) => Shot(pixels =>
		{
			var ground = pixels.GroupBy(c => c.PackedValue).OrderByDescending(g => g.Count()).First().First();
			return pixels.Count(c => Math.Abs(c.R - ground.R) + Math.Abs(c.G - ground.G) + Math.Abs(c.B - ground.B) > 60);
		}, areas);

		// The same screenshot, each area's pixels measured as the caller asks.
		public int[] Shot(Func<Microsoft.Xna.Framework.Color[], int> measure, params Engine.Dimension[] areas) => Run(() =>
		{
			using (var shot = (Microsoft.Xna.Framework.Graphics.Texture2D)typeof(AppGame).GetMethod("RenderToTexture", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Launcher, null))
			{
				Microsoft.Xna.Framework.Vector2 s = Launcher.ViewportManager.inverseScale;
				return Array.ConvertAll(areas, area =>
				{
					var r = Microsoft.Xna.Framework.Rectangle.Intersect(shot.Bounds, new Microsoft.Xna.Framework.Rectangle((int)(area.X / s.X), (int)(area.Y / s.Y), (int)(area.W / s.X), (int)(area.H / s.Y)));
					var pixels = new Microsoft.Xna.Framework.Color[r.Width * r.Height];
					if (pixels.Length == 0) return 0;
					shot.GetData(0, r, pixels, 0, pixels.Length);
					return measure(pixels);
				});
			}
		});

		// Where each test starts and ends: the main menu, with no popup.
		public void AtMain()
		{
			Assert.Equal(MainMenuScreen2.MainScreen, CurrentScreen());
			Assert.False(Run(() => Session.GetWindows(false).IsPopupOn()));
		}

		// As Program.Main does, then the first start as a user goes through it: the free licence dialog is
		// answered with its "I Accept" button, the language list with OK, a new player is made on the
		// player screen (New, the name typed in, OK, Continue), and a country is picked when asked.
		void Boot()
		{
			Launch();
			MessageWindowManager windows = Session.GetWindows(false);
			UserMenu users = Session.GetScreens(false).GetCountryScores();
			StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == UserMenu.UserKey && windows.IsPopupOn());
			ClickNow(windows.GetFirstPopupButton());
			StepUntil(() => windows.IsPopupOn());
			ClickNow(windows.GetFirstPopupButton());
			StepUntil(() => !windows.IsPopupOn());
			ClickNow(users.GetUserPanel().NewButton);
			StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == UserMenu.NewKey);
			ClickNow(users.GetNewPanel().NameButton);
			StepUntil(() => windows.IsPopupOn());
			for (int i = 0; i < 24; i++) KeyNow(VirtualKey.Backspace);
			foreach (char c in PlayerName) KeyNow((VirtualKey)char.ToUpperInvariant(c));
			KeyNow(VirtualKey.Enter);
			ClickNow(windows.GetFirstPopupButton());
			Step(10);
			ClickNow(users.GetNewPanel().ContinueButton);
			StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == MainMenuScreen2.MainScreen);
			PickCountryNow();
		}

		// Where the system names no region (a C locale), the program asks a new player for a country over
		// the main menu: its OK opens the country list, a row is picked and Continue closes the list.
		public void PickCountryIfAsked() { Run(PickCountryNow); }

		void PickCountryNow()
		{
			MessageWindowManager windows = Session.GetWindows(false);
			Step(2);
			if (!windows.IsPopupOn())
				return;
			ClickNow(windows.GetFirstPopupButton());
			StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == CountryFlagMap.CountryTag);
			ClickNow(Session.GetScreens(false).GetCountryScores().GetAccessPanel().CountryList);
			ClickNow(Session.GetScreens(false).GetCountryScores().GetAccessPanel().ContinueButton);
			StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == MainMenuScreen2.MainScreen && !windows.IsPopupOn());
		}

		void Launch()
		{
			NSApplication.Init();
			// Program.Main passes the product's name; here the data folder is named "Solitaire".
			Launcher = new GameLauncher(true, default(AppGame.FolderLocation?), null, "Solitaire", true, default(AppGame.FolderLocation?), null, false);
			Ended = false;
			Launcher.Exiting += (s, e) => Ended = true;
			Step(1);
			Session = (GameSession2)typeof(GameLauncher).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Launcher);
		}

		// The program ended (as closing its window ends it, unless it already ended) and started again on the
		// same HOME, as Program.Main runs it: the player screen's "Continue Player" loads the last player and
		// the main menu opens.
		public void Restart()
		{
			Run(() =>
			{
				if (!Ended)
				{
					Launcher.Exit();
					Step(1);
				}
				Launcher.Dispose();
				Launch();
				StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == UserMenu.UserKey);
				ClickNow(Session.GetScreens(false).GetCountryScores().GetUserPanel().ContinueButton);
				StepUntil(() => ((ScreenHost)Session.GetScreens(false)).CurrentState() == MainMenuScreen2.MainScreen && !Session.GetWindows(false).IsPopupOn());
			});
		}

		void Step(int n) { for (int i = 0; i < n; i++) Launcher.RunOneFrame(); }

		void StepUntil(Func<bool> done)
		{
			for (int i = 0; i < 600 && !done(); i++) Launcher.RunOneFrame();
			if (!done()) throw new TimeoutException("The game did not get there in 600 frames.");
		}

		// The handlers MonoGame's mouse polling calls, at the centre of the control (window pixels).
		void ClickNow(Control control)
		{
			Engine.Dimension b = control.GetScreenBounds();
			float x = (b.X + b.W / 2) / Launcher.ViewportManager.inverseScale.X;
			float y = (b.Y + b.H / 2) / Launcher.ViewportManager.inverseScale.Y;
			Invoke("OnMouseMove", x, y);
			Step(1);
			Invoke("OnMouseButton", (byte)0, true, x, y);
			Step(1);
			Invoke("OnMouseButton", (byte)0, false, x, y);
			Step(2);
		}

		// The handler of the window's key events: a press and a release.
		void KeyNow(VirtualKey key)
		{
			Invoke("OnKey", (Microsoft.Xna.Framework.Input.Keys)key, true, false);
			Invoke("OnKey", (Microsoft.Xna.Framework.Input.Keys)key, false, false);
			Step(1);
		}

		void Invoke(string handler, params object[] args)
		{
			typeof(AppGame).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Launcher, args);
		}

		public void Dispose()
		{
			Run(() => Launcher?.Dispose());
			work.CompleteAdding();
			thread.Join(10000);
			try { Directory.Delete(Home, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}
}
