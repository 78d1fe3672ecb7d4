using System;
using System.Diagnostics;
using System.IO;
using App.Friends;
using Xunit;

namespace Solitaire.Tests
{
	/// <summary>
	/// The start (issue 10): the program's own self-test run as a user would start it, and the first
	/// start of the shared in-process host, which ends on the main menu.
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

		[Fact]
		public void MainMenuIsOpenAfterTheNewPlayerIsCreated()
		{
			Assert.Equal(MainMenuScreen2.MainScreen, host.CurrentScreen());
			Assert.Equal(GameHost.PlayerName, host.Run(() => host.Session.GetUser(false).GetName()));
		}
	}
}
