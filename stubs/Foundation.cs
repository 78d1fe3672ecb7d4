// Stand-in for Xamarin.Mac's Foundation namespace (NSObject, NSString, NSUrl, NSData, NSError, NSDictionary,
// NSNumber, NSPredicate, NSFileManager, NSAutoreleasePool), with only the members the program calls.
// There is no Objective-C runtime here: the objects are plain managed values (Handle is IntPtr.Zero),
// paths and URLs are worked out with System.IO and System.Uri, and the app-group container does not exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Foundation
{
	public class NSObject : IDisposable
	{
		/// <summary>No native object stands behind a stand-in, so the handle is always zero.</summary>
		public IntPtr Handle => IntPtr.Zero;

		/// <summary>There is one thread of UI work here, so the action runs at once, on the caller's thread.</summary>
		public void BeginInvokeOnMainThread(Action action)
		{
			action();
		}

		/// <summary>There is nothing native to release.</summary>
		public void Dispose()
		{
		}
	}

	public class NSAutoreleasePool : NSObject
	{
	}

	public class NSString : NSObject
	{
		private readonly string value;

		public NSString(string value)
		{
			this.value = value;
		}

		/// <summary>Expands a leading ~, and for an absolute path removes "." and ".." parts, doubled and trailing slashes.</summary>
		public NSString StandarizePath()
		{
			string p = value;
			if (p == "~" || p.StartsWith("~/", StringComparison.Ordinal))
			{
				p = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + p.Substring(1);
			}
			if (Path.IsPathRooted(p))
			{
				p = Path.GetFullPath(p);
				if (p.Length > 1)
				{
					p = p.TrimEnd('/');
				}
			}
			return new NSString(p);
		}

		/// <summary>Replaces every symbolic link along an absolute path by its target. A relative path is returned as it is.</summary>
		public NSString ResolveSymlinksInPath()
		{
			return new NSString(Path.IsPathRooted(value) ? ResolveLinks(value) : value);
		}

		private static string ResolveLinks(string path)
		{
			string resolved = "/";
			foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				string next = Path.Combine(resolved, part);
				FileSystemInfo target = new FileInfo(next).ResolveLinkTarget(true);
				resolved = target == null ? next : ResolveLinks(target.FullName);
			}
			return resolved;
		}

		public override string ToString() => value;
	}

	public class NSUrl : NSObject
	{
		private readonly Uri uri;

		public NSUrl(string urlString)
		{
			uri = new Uri(urlString, UriKind.RelativeOrAbsolute);
		}

		private NSUrl(Uri uri)
		{
			this.uri = uri;
		}

		/// <summary>A file URL; a relative path is taken from the current directory.</summary>
		public static NSUrl FromFilename(string path)
		{
			return new NSUrl(new Uri(System.IO.Path.GetFullPath(path)));
		}

		/// <summary>The path part, unescaped (the local path for a file URL).</summary>
		public string Path
		{
			get
			{
				if (!uri.IsAbsoluteUri)
				{
					return Uri.UnescapeDataString(uri.OriginalString.Split('?', '#')[0]);
				}
				return uri.IsFile ? uri.LocalPath : Uri.UnescapeDataString(uri.AbsolutePath);
			}
		}

		public override string ToString() => uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
	}

	public class NSData : NSObject
	{
		private readonly byte[] bytes;

		private NSData(byte[] bytes)
		{
			this.bytes = bytes;
		}

		/// <summary>The UTF-8 bytes of the text.</summary>
		public static NSData FromString(string s)
		{
			return new NSData(Encoding.UTF8.GetBytes(s));
		}

		public override string ToString() => "NSData (" + bytes.Length + " bytes)";
	}

	public class NSError : NSObject
	{
		private readonly string description;

		internal NSError(string description)
		{
			this.description = description;
		}

		public override string ToString() => description;
	}

	public class NSNumber : NSObject
	{
		private readonly double value;

		internal NSNumber(double value)
		{
			this.value = value;
		}

		public bool BoolValue => value != 0;

		public int Int32Value => (int)value;
	}

	public class NSDictionary : NSObject
	{
		private readonly Dictionary<string, NSObject> entries = new Dictionary<string, NSObject>();

		/// <summary>The value for the key, or null when there is none.</summary>
		public NSObject this[string key] => entries.TryGetValue(key, out NSObject v) ? v : null;
	}

	public class NSPredicate : NSObject
	{
	}

	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager();

		/// <summary>There are no app-group containers here: always null.</summary>
		public NSUrl GetContainerUrl(string securityApplicationGroupIdentifier)
		{
			return null;
		}

		public bool FileExists(string path, ref bool isDirectory)
		{
			if (Directory.Exists(path))
			{
				isDirectory = true;
				return true;
			}
			isDirectory = false;
			return File.Exists(path);
		}

		/// <summary>Deletes a file, or a folder with everything in it. On failure returns false with the reason in error.</summary>
		public bool Remove(string path, out NSError error)
		{
			error = null;
			try
			{
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
				else if (File.Exists(path))
				{
					File.Delete(path);
				}
				else
				{
					error = new NSError("No such file or folder: " + path);
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				error = new NSError(e.Message);
				return false;
			}
		}
	}
}
