/*
 * Reads the system address book through the Contacts framework and flattens it into simple name
 * and email records, returning null on any failure.
 */
using System;
using System.Collections.Generic;

using Foundation;
using Contacts;

namespace App.Friends
{
  public static class ContactsProvider
  {
    /// <summary>
    /// Gets a list of available contacts on the system.
    /// </summary>
    /// <param name="EmailOnly">
    /// True to get only entries where an email address exists, else all entries.
    /// </param>
    public static List<ContactRecord> ReadSystemContacts(bool EmailOnly = false)
    {
      try
      {
        // Create top level arguments.
        NSString[] PermissionKeys = new NSString[]
          { CNContactKey.GivenName, CNContactKey.FamilyName, CNContactKey.EmailAddresses };

        NSError error;
        CNContact[] result;

        // A null default container aborts with null; the store created here only supplies the
        // identifier.
        string Identifier = new CNContactStore().DefaultContainerIdentifier;
        if (Identifier == null)
        {
          Log2.Error("Could not get a container id.");
          return null;
        }

        List<ContactRecord> SystemContacts;

        // Fetches only the given name, family name and email addresses from the default container;
        // a null result logs the NSError and returns null.
        using (NSPredicate predicate =
              CNContact.GetPredicateForContactsInContainer(Identifier))
        using (CNContactStore store = new CNContactStore())
          result = store.GetUnifiedContacts<NSString>(predicate, PermissionKeys, out error);

        if (result == null)
        {
          Log2.Error("No contact list (" + error?.ToString() + ")");
          return null;
        }

        SystemContacts = new List<ContactRecord>();

        // A contact with several addresses yields one record per address, so one person can appear
        // more than once. A contact without addresses is kept, with a null EmailText, only when
        // EmailOnly is false.
        foreach (CNContact Entry in result)
        {
          // Get email address(es) for this entry.          
          CNLabeledValue<NSString>[] EmailAddresses = Entry.EmailAddresses;
          if (EmailAddresses != null && EmailAddresses.Length > 0)
          {
            foreach (var Item in EmailAddresses)
            {
              SystemContacts.Add(new ContactRecord()
              {
                GivenName  = Entry.GivenName,
                FamilyName = Entry.FamilyName,
                EmailText  = Item.Value.ToString()
              });
            }
          }
          else if (EmailOnly == false)
          {
            SystemContacts.Add(new ContactRecord()
            {
              GivenName  = Entry.GivenName,
              FamilyName = Entry.FamilyName
            });
          }
        }

        return SystemContacts;
      }
      catch (Exception Exc)
      {
        // Any exception is logged and gives null, the same result as the other failure paths.
        Log2.LogException(Exc, null);
        return null;
      }
    }

    /// <summary>
    /// Represents a single contact item.
    /// </summary>
    public class ContactRecord
    {
      public string GivenName;
      public string FamilyName;
      public string EmailText;

      public override string ToString()
      {
        return GivenName + ", " + FamilyName + ", " + EmailText;
      }
    }
  }
}
