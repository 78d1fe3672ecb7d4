using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using App;
using App.Friends;
using Core;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// The start: the program's own self-test run as a user would start it, and the update
	/// check a start makes, with the download of an update.
	/// </summary>
	public class PublishTestRun
	{
		const string Screenshot = "/Projects/Publish_Screenshot.png";

		[Fact]
		public void SelfTestExitsWith100AndWritesAScreenshot()
		{
			string home = Path.Combine(Path.GetTempPath(), "solitaire-publish-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(home, "Documents"));
			Directory.CreateDirectory(Path.Combine(home, "Library", "Application Support"));
			Directory.CreateDirectory(Path.GetDirectoryName(Screenshot));
			File.Delete(Screenshot);
			DateTime started = DateTime.UtcNow;
			try
			{
				var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "Solitaire.dll Publish_Test")
				{
					WorkingDirectory = AppContext.BaseDirectory,
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
				};
				start.Environment["HOME"] = home;
				start.Environment["ENCRYPTION_PASSWORD"] = "LocalKey-0123";
				using (Process program = Process.Start(start))
				{
					var output = new System.Text.StringBuilder();
					program.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
					program.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
					program.BeginOutputReadLine();
					program.BeginErrorReadLine();
					if (!program.WaitForExit(180000))
					{
						program.Kill(true);
						Assert.Fail("The self-test did not end within 3 minutes.\n" + output);
					}
					program.WaitForExit();
					Assert.True(program.ExitCode == 100, "Exit code " + program.ExitCode + "\n" + output);
				}
				Assert.True(File.Exists(Screenshot));
				Assert.True(File.GetLastWriteTimeUtc(Screenshot) >= started.AddSeconds(-1));
				byte[] png = File.ReadAllBytes(Screenshot);
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
				var image = StbImageSharp.ImageResult.FromMemory(png, StbImageSharp.ColorComponents.RedGreenBlue);
				bool varied = false;
				for (int i = 3; i < image.Data.Length && !varied; i++)
					varied = image.Data[i] != image.Data[i % 3];
				Assert.True(varied, "The screenshot is one colour.");
			}
			finally
			{
				try { Directory.Delete(home, true); } catch (IOException) { }
			}
		}
	}

	[Collection("Game")]
	public class StartTests
	{
		readonly GameHost host;

		public StartTests(GameHost host) { this.host = host; }

		// The update check at start (GameLauncher: SettingsManager.CheckForUpdates, at most weekly): its request
		// to the maker's server fails here, which is logged and stamped as the week's check, and the main
		// menu opens and answers as usual.
		[Fact]
		public void UpdateCheckAtStartFailsAndIsLogged_AndTheMainMenuIsUsable()
		{
			host.AtMain();
			// The last check was over a week ago: the next start checks again.
			host.Run(() => host.Session.GetSettings(false).Resolution.LastVersionCheckDate = CalendarDate.Today().AddDays(-8));
			var logged = new List<string>();
			Log2.LogHandler onLog = a => { lock (logged) logged.Add(a.Caller + ": " + a.Message); };
			Log2.Subscribe(onLog);
			try { host.Restart(); }
			finally { Log2.Unsubscribe(onLog); }
			Assert.Contains(logged, m => m.Contains("UpdateManager::FetchUpdateResult: Got result"));
			Assert.True(CalendarDate.Today() == host.Run(() => host.Session.GetSettings(false).Resolution.LastVersionCheckDate));
			host.AtMain();
			host.Click(host.Run(() => ((MainMenuScreen2)host.Session.GetScreens(false)).GamePanel.ConsoleMenuButton));
			Assert.True(host.Run(() => host.Session.GetWindows(false).IsPopupOn()), "The main menu's Menu button opens nothing.");
			host.Run(() => host.Session.GetWindows(false).EndPopup(MessageWindowManager.PopupResult.None));
			host.Frames(2);
			host.AtMain();
		}

		// Cancel in the update's download window (UpdateManager.CancelDownload) while the file is on its way from
		// the server: the transfer runs to its end, but no file is put in place and the download stays cancelled. A
		// download that cannot start ends at once.
		[Fact]
		public void CancelledUpdateDownloadPutsNoFileInPlace_AndOneThatCannotStartEnds()
		{
			const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;
			FieldInfo Field(string name) => typeof(UpdateManager).GetField(name, Hidden);
			var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			port.Start();
			string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var server = new System.Net.HttpListener();
			server.Prefixes.Add(url);
			server.Start();
			var cancelled = new ManualResetEventSlim();
			var served = Task.Run(() =>
			{
				var c = server.GetContext();
				cancelled.Wait(10000);
				c.Response.OutputStream.Write(new byte[600000]);
				c.Response.Close();
			});
			string part = null;
			try
			{
				Field("downloadLink").SetValue(null, url + "Solitaire.zip");
				Field("downloadFileName").SetValue(null, "Solitaire.zip");
				Field("downloadState").SetValue(null, 0);
				Assert.True((bool)typeof(UpdateManager).GetMethod("ProcessDownload", Hidden).Invoke(null, null));
				part = (string)Field("partFilePath").GetValue(null);
				typeof(UpdateManager).GetMethod("CancelDownload", Hidden).Invoke(null, null);
				cancelled.Set();
				served.Wait(10000);
				for (int i = 0; i < 100 && File.Exists(part); i++) Thread.Sleep(100);
				Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(part), "Solitaire.zip")), "The cancelled download was put in place.");
				Assert.Equal(3, Field("downloadState").GetValue(null));

				// A link that is no web address never starts: the download ends as not started (4), not left in progress.
				Field("downloadLink").SetValue(null, "Solitaire.zip");
				Field("downloadState").SetValue(null, 0);
				Assert.False((bool)typeof(UpdateManager).GetMethod("ProcessDownload", Hidden).Invoke(null, null));
				Assert.Equal(4, Field("downloadState").GetValue(null));
			}
			finally
			{
				server.Stop();
				if (part != null) File.Delete(Path.Combine(Path.GetDirectoryName(part), "Solitaire.zip"));
			}
		}
	}
}
