// Stand-in for the Xam.Plugin.DeviceInfo package (Plugin.DeviceInfo.CrossDeviceInfo and its IDeviceInfo), with
// the properties App/Friends/GameLauncher.cs and App/PlatformDetector.cs read. The answers come from this
// machine: the operating system from System.Environment, the app version from the program's assembly.
using System;
using System.Reflection;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
	public enum Platform
	{
		Unknown,
		Linux,
		macOS,
		Windows,
	}

	public enum Idiom
	{
		Unknown,
		Desktop,
	}

	public interface IDeviceInfo
	{
		string AppVersion { get; }
		string AppBuild { get; }
		Platform Platform { get; }
		Idiom Idiom { get; }
		string Version { get; }
		Version VersionNumber { get; }
		bool IsDevice { get; }
	}
}

namespace Plugin.DeviceInfo
{
	public static class CrossDeviceInfo
	{
		public static IDeviceInfo Current { get; } = new MachineInfo();

		private sealed class MachineInfo : IDeviceInfo
		{
			private static Version AssemblyVersion => (Assembly.GetEntryAssembly() ?? typeof(CrossDeviceInfo).Assembly).GetName().Version ?? new Version(0, 0);

			/// <summary>The program's assembly version, major.minor.</summary>
			public string AppVersion => AssemblyVersion.ToString(2);

			/// <summary>The program's full assembly version.</summary>
			public string AppBuild => AssemblyVersion.ToString();

			public Platform Platform => OperatingSystem.IsLinux() ? Platform.Linux : OperatingSystem.IsMacOS() ? Platform.macOS : OperatingSystem.IsWindows() ? Platform.Windows : Platform.Unknown;

			/// <summary>The game runs on desktop machines only.</summary>
			public Idiom Idiom => Idiom.Desktop;

			/// <summary>The operating system's version, e.g. "6.1.0.0".</summary>
			public string Version => Environment.OSVersion.Version.ToString();

			public Version VersionNumber => Environment.OSVersion.Version;

			/// <summary>A real machine, not a simulator.</summary>
			public bool IsDevice => true;
		}
	}
}
