// Stand-in for Xamarin.Mac's Security namespace (the macOS keychain), as App/KeychainAccess.cs calls it.
// There is no keychain here: nothing is ever found and nothing is kept. Look-ups answer "item not found"
// (-25300) with no data; adding or updating stores nothing and answers "no keychain available" (-25291).
using Foundation;

namespace Security
{
	public enum SecStatusCode
	{
		Success = 0,
		NotAvailable = -25291,
		ItemNotFound = -25300,
	}

	public enum SecKind
	{
		GenericPassword,
	}

	public class SecRecord
	{
		public SecRecord(SecKind kind)
		{
		}

		public string Service { get; set; }

		public string Account { get; set; }

		public NSData ValueData { get; set; }
	}

	public static class SecKeyChain
	{
		/// <summary>Nothing is stored: always null.</summary>
		public static NSData QueryAsData(SecRecord query)
		{
			return null;
		}

		/// <summary>Stores nothing: always NotAvailable.</summary>
		public static SecStatusCode AddGenericPassword(string serviceName, string accountName, byte[] password)
		{
			return SecStatusCode.NotAvailable;
		}

		/// <summary>Stores nothing: always NotAvailable.</summary>
		public static SecStatusCode Update(SecRecord query, SecRecord newAttributes)
		{
			return SecStatusCode.NotAvailable;
		}

		/// <summary>Nothing is stored: always ItemNotFound (-25300), with no data.</summary>
		public static SecStatusCode FindGenericPassword(string serviceName, string accountName, out byte[] password)
		{
			password = null;
			return SecStatusCode.ItemNotFound;
		}
	}
}
