// Stand-in for Xamarin.Mac's Contacts namespace (the macOS address book), as App/Friends/ContactsProvider.cs
// calls it. There is no address book here: the store has no default container (null) and a fetch answers
// null with an error, so the program reads no contacts.
using Foundation;

namespace Contacts
{
	public static class CNContactKey
	{
		public static NSString GivenName { get; } = new NSString("givenName");

		public static NSString FamilyName { get; } = new NSString("familyName");

		public static NSString EmailAddresses { get; } = new NSString("emailAddresses");
	}

	public class CNLabeledValue<T> : NSObject where T : NSObject
	{
		public T Value { get; }
	}

	public class CNContact : NSObject
	{
		public string GivenName { get; }

		public string FamilyName { get; }

		public CNLabeledValue<NSString>[] EmailAddresses { get; }

		public static NSPredicate GetPredicateForContactsInContainer(string containerIdentifier)
		{
			return new NSPredicate();
		}
	}

	public class CNContactStore : NSObject
	{
		/// <summary>No address book: always null.</summary>
		public string DefaultContainerIdentifier => null;

		/// <summary>No address book: answers null, with the reason in error.</summary>
		public CNContact[] GetUnifiedContacts<T>(NSPredicate predicate, T[] keys, out NSError error) where T : NSObject
		{
			error = new NSError("There is no address book here.");
			return null;
		}
	}
}
