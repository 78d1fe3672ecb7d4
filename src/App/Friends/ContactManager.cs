/*
 * Keeps an in-memory list of contacts, each with a unique email, and stores it in a Contacts.dat
 * file, encrypted when an Encryptor is supplied and plain JSON otherwise. The constructor loads
 * the file, AddContact validates and appends, and RemoveContact deletes and saves.
 * ImportSystemContacts feeds entries from ContactsProvider through AddContact and saves once at
 * the end. The list and the SystemContactsRetreived flag are saved together, so the once-only
 * import choice survives restarts. Indices are list positions and shift after a removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Hud;

namespace App.Friends
{
  public class ContactManager
  {
    private AppGame               App;
    /// <summary>
    /// Null selects plain JSON for both loading and saving.
    /// </summary>
    private Encryptor             FileStorage;
    private List<ContactEntry>    Contacts;
    /// <summary>
    /// Set after any import attempt and restored from the file; together with OnlyOnce it blocks
    /// later imports.
    /// </summary>
    private bool                  SystemContactsRetreived;

    public const int MaxEmailLength = 254;

    private bool                  SaveAfterImport;
    /// <summary>
    /// Stored per call; the callback is invoked before ImportSystemContacts returns.
    /// </summary>
    private ContactResultCallback CompletedHandler;

    /// <summary>
    /// The delegate type used for receiving the result of retreiving the
    /// system's contact list.
    /// </summary>
    /// <param name="HasSystemContacts">
    /// True if the system contacts were added, else false.
    /// </param>
    public delegate void ContactResultCallback(bool HasSystemContacts);


    /// <summary>
    /// Loads saved contacts immediately; a missing or unreadable file leaves the list empty.
    /// </summary>
    public ContactManager(AppGame App, Encryptor FileStorage)
    {
      this.App                  = App;
      this.FileStorage          = FileStorage; 
      this.Contacts             = new List<ContactEntry>();

      LoadContacts();
    }

    /// <summary>
    /// Adds the system contact list.
    /// </summary>
    /// <param name="OnlyOnce">True to skip when already retrieved.</param>
    /// <param name="LeaveFullScreen">True to leave full screen while reading.</param>
    /// <param name="Save">True to write the list to disk when contacts were added.</param>
    /// <param name="CompletedHandler">The delegate to receive the operation
    /// result.
    /// </param>
    public void ImportSystemContacts(bool OnlyOnce, bool LeaveFullScreen, bool Save,
      ContactResultCallback CompletedHandler)
    {
      if ((OnlyOnce == true) && (SystemContactsRetreived == true))
      {
        // A skipped import still invokes the callback, with false.
        CompletedHandler?.Invoke(false);
        return;
      }

      bool HasAdded             = false;
      SaveAfterImport           = Save;
      this.CompletedHandler     = CompletedHandler;
      bool IsChanged            = false;

      // Full screen is left only when a viewport manager exists and does not need a refresh. The
      // app stays paused while contacts are read, and both changes are undone afterwards.
      if (LeaveFullScreen && (App.ViewportManager != null) && !App.ViewportManager.needsRefresh)
      {
        App.IsPaused = true;
        App.ExitFullScreen(null, null, null, null, null, null);
        IsChanged = true;
      }

      // Get system contacts if available.
      IEnumerable<ContactsProvider.ContactRecord> SystemContactsResults =
        ContactsProvider.ReadSystemContacts(true);

      // Only entries with an email are requested. Each goes through AddContact as a system entry
      // without saving, so invalid or duplicate emails are logged and skipped.
      if (SystemContactsResults != null)
      {
        foreach (var Item in SystemContactsResults)
        {
          string Error;

          if (AddContact(Item.GivenName, Item.FamilyName, Item.EmailText, true, false, out Error) >= 0)
          {
            HasAdded = true;
          }
          else
          {
            Log2.Warn("Contact not added: " + Error);
          }
        }
      }

      if (IsChanged)
      {
        App.EnterFullScreen(null, null, null, null);
        App.IsPaused = false;
      }

      // Warns when nothing was added even though the full-screen condition held and full screen
      // was not left, which happens when LeaveFullScreen was false.
      if (!HasAdded && !IsChanged && (App.ViewportManager != null) && !App.ViewportManager.needsRefresh)
      {
        Log2.Warn("Contacts probably did not work due to fullscreen mode.");
      }

      // Marked as retrieved even when the read failed or added nothing.
      SystemContactsRetreived = true;

      // One save covers the whole import, and only when something was added.
      if (HasAdded && SaveAfterImport)
      {
        SaveContacts();
      }

      this.CompletedHandler?.Invoke(HasAdded);
    }

    public int Count()
    {
      return Contacts.Count;
    }

    public ContactEntry GetContact(int Index)
    {
      // Out-of-range indices log an error and return null instead of throwing.
      if ((Index < 0) || (Index >= Contacts.Count))
      {
        Log2.Error("Bad num: " + Index.ToString());
        return null;
      }

      return Contacts[Index];
    }

    public string GetContactName(int Index, bool IncludeEmail)
    {
      ContactEntry Entry = GetContact(Index);
      if (Entry == null)
      {
        return null;
      }

      return Entry.GetDisplayText(IncludeEmail);
    }

    public int AddContact(string FirstName, string LastName, string Email, bool SystemEntry,
      bool Save, out string Error)
    {
      // Checks stop at the first failure and return -1, in this order: empty email, trimmed email
      // longer than 254 characters, invalid email, missing first name, duplicate email. Error
      // receives the key of the localized message, which can be null. On success the entry is
      // appended, optionally saved, and its index returned, for example 3 when the list held 3
      // entries before.
      Error = null;

      if (StringExtensions.IsNullOrEmpty(Email))
      {
        Error = LanguageManager.FetchTextOrDefault("Contacts_EmailMissing", "You must provide an email address.", false)?.GetKey();
        return -1;
      }

      Email = Email.Trim();
      if (Email.Length > MaxEmailLength)
      {
        Error = LanguageManager.FetchTextOrDefault("Contacts_EmailTooLong", "The email address is too long.", false)?.GetKey();
        return -1;
      }

      if (!DesktopHelper.IsValidEmail(Email, -1))
      {
        Error = LanguageManager.FetchTextOrDefault("Contacts_EmailNotValid", "The email address is not valid.", false)?.GetKey();
        return -1;
      }

      // A null first name stays null after trimming and is rejected below with -1.
      FirstName = FirstName?.Trim();
      if (StringExtensions.IsNullOrEmpty(FirstName))
      {
        Error = LanguageManager.FetchTextOrDefault("Contacts_FirstNameMissing", "You must provide a first name.", false)?.GetKey();
        return -1;
      }

      // The last name is optional and trimmed only when present; null stays null.
      if (StringExtensions.IsNotNullOrEmpty(LastName))
      {
        LastName = LastName.Trim();
      }

      // Compares against the trimmed email using a different helper from the one AddLoadedContact
      // uses.
      if (Contacts.Where(Item => StringExtensions.EqualsNullSafe(Item.Email, Email)).FirstOrDefault() != null)
      {
        Error = LanguageManager.FetchTextOrDefault("Contacts_EmailAlreadyExists", "A contact with that email address already exists.", false)?.GetKey();
        return -1;
      }

      Contacts.Add(new ContactEntry()
      {
        FirstName   = FirstName,
        LastName    = LastName,
        Email       = Email,
        SystemEntry = SystemEntry
      });

      if (Save)
      {
        SaveContacts();
      }

      return Contacts.Count - 1;
    }

    public bool RemoveContact(int Index)
    {
      // The removal is saved immediately; if saving throws, the entry stays removed in memory and
      // false is returned.
      if ((Index < 0) || (Index >= Contacts.Count))
      {
        Log2.Error("Bad num " + Index.ToString());
        return false;
      }

      try
      {
        Contacts.RemoveAt(Index);
        SaveContacts();
        return true;
      }
      catch (Exception Exc)
      {
        Log2.LogException(Exc, null);
        return false;
      }
    }

    public int CountVerified()
    {
      int Total = 0;

      // Indices stay below Count, so GetContact never returns null here.
      for (int Index = 0; Index < Count(); Index++)
      {
        if (GetContact(Index).Verified)
        {
          Total++;
        }
      }

      return Total;
    }

    private bool LoadContacts()
    {
      // Entries pass through AddLoadedContact, so empty or duplicate records in the file are
      // dropped. The path is resolved without creating the shared folder, so while that folder
      // does not exist yet, the app data folder is used.
      string Path = GetContactsPath(false);
      if (!DataFile.FileExists(Path, false))
      {
        return false;
      }

      ContactFile File;
      // With an Encryptor, a failed read returns false before the retrieved flag is restored.
      if (FileStorage != null)
      {
        bool IsRead;

        File = FileStorage.TryReadObjectFromFile<ContactFile>(Path, out IsRead);
        if (!IsRead)
        {
          return false;
        }
      }
      else
      {
        File = DataFile.ReadJson<ContactFile>(Path, false);
      }

      if (File == null)
      {
        return false;
      }

      SystemContactsRetreived = File.SystemContactsRetreived;

      if (File.Contacts != null)
      {
        foreach (var Item in File.Contacts)
        {
          AddLoadedContact(Item);
        }
      }

      return true;
    }

    /// <summary>
    /// Loaded entries are dropped without a message when they have no display name or email, or
    /// when the email matches an entry already in the list.
    /// </summary>
    private void AddLoadedContact(ContactEntry Entry)
    {
      if (Entry == null)
      {
        Log2.ReportIncorrectParameters(null);
        return;
      }

      string DisplayName = Entry.GetDisplayText(false);

      if (StringExtensions.IsNotNullOrEmpty(DisplayName)
          && StringExtensions.IsNotNullOrEmpty(Entry.Email)
          && (Contacts.Where(Item => StringExtensions.EqualsCultureIgnoreCase(Item.Email, Entry.Email)).FirstOrDefault() == null))
      {
        Contacts.Add(Entry);
      }
    }

    public bool SaveContacts()
    {
      // An empty list deletes the file instead of writing one and counts as success. The saved
      // object refers to the live list, not a copy.
      string Path = GetContactsPath(true);

      if (Contacts.Count == 0)
      {
        if (DataFile.FileExists(Path, false))
        {
          DataFile.DeleteFile(Path, true);
        }

        return true;
      }

      ContactFile File = new ContactFile()
      {
        Contacts                = Contacts,
        SystemContactsRetreived = SystemContactsRetreived
      };

      if (FileStorage == null)
      {
        return DataFile.WriteJson<ContactFile>(Path, File);
      }

      return FileStorage.SaveEncryptedObject<ContactFile>(Path, File);
    }

    private string GetContactsPath(bool Create = false)
    {
      string Folder;

      // Prefers the shared folder and falls back to the app data folder when the shared folder is
      // null or missing; Create is passed only to the shared-folder lookup.
      if (App.AlwaysTrue())
      {
        Folder = App.GetSharedFolder(Create);
        if ((Folder == null) || !DataFile.DirectoryExists(Folder, false))
        {
          Log2.Warn("Using program data folder instead of common one.");
          Folder = App.GetAppDataFolder(false);
        }
      }
      else
      {
        Log2.Warn("No private shared folder available. Using the app data folder.");
        Folder = App.GetAppDataFolder(false);
      }

      return Folder + "/Contacts.dat";
    }

    public void Clear()
    {
      // Clears memory only; the file keeps its contents until the next save.
      Contacts.Clear();
    }

    /// <summary>
    /// Represents a single contact item.
    /// </summary>
    public class ContactEntry
    {
      /// <summary>
      /// These fields are written to and read from the contacts file. DisplayName, when set, takes
      /// priority over the name parts for display.
      /// </summary>
      [Obfuscation]
      public string Email;
      [Obfuscation]
      public string FirstName;
      [Obfuscation]
      public string LastName;
      [Obfuscation]
      public string DisplayName;
      [Obfuscation]
      public bool   SystemEntry;
      [Obfuscation]
      public bool   Verified;

      public ContactEntry()
      {
      }

      /// <summary>
      /// Copies every field into a separate entry.
      /// </summary>
      public ContactEntry(ContactEntry Source)
      {
        Email       = Source.Email;
        FirstName   = Source.FirstName;
        LastName    = Source.LastName;
        DisplayName = Source.DisplayName;
        SystemEntry = Source.SystemEntry;
        Verified    = Source.Verified;
      }

      public string GetDisplayText(bool IncludeEmail)
      {
        // Picks DisplayName, then "First Last", then the first name alone, then the last name, and
        // appends " (email)" when asked. With only FirstName "Ann" and no suffix the result is
        // "Ann"; with no names at all it is just the suffix or an empty string.
        string Suffix = "";

        if (IncludeEmail)
        {
          Suffix = " (" + Email + ")";
        }

        if (StringExtensions.IsNotNullOrEmpty(DisplayName))
        {
          return DisplayName + Suffix;
        }

        if (StringExtensions.IsNotNullOrEmpty(FirstName) && StringExtensions.IsNotNullOrEmpty(LastName))
        {
          return FirstName + " " + LastName + Suffix;
        }

        if (StringExtensions.IsNotNullOrEmpty(FirstName))
        {
          return FirstName + Suffix;
        }

        return LastName + Suffix;
      }

      public string GetInitialsCode()
      {
        // Builds a four-digit code. Each position takes the character at that index from Email,
        // else FirstName, else LastName, else 1. Letters map to 1 to 9 by (letter - 'a') / 3 + 1,
        // ignoring case, and other printable characters become '1'. An email starting "dave" gives
        // d 2, a 1, v 8, e 2, so "2182".
        int[] Values = new int[] { 1, 1, 1, 1 };
        char[] Code;

        for (int Index = 0; Index < 4; Index++)
        {
          if (StringExtensions.IsNotNullOrEmpty(Email) && (Email.Length > Index))
          {
            Values[Index] = Email[Index];
          }
          else if (StringExtensions.IsNotNullOrEmpty(FirstName) && (FirstName.Length > Index))
          {
            Values[Index] = FirstName[Index];
          }
          else if (StringExtensions.IsNotNullOrEmpty(LastName) && (LastName.Length > Index))
          {
            Values[Index] = LastName[Index];
          }
        }

        for (int Index = 0; Index < 4; Index++)
        {
          if ((Values[Index] >= 'a') && (Values[Index] <= 'z'))
          {
            Values[Index] = (Values[Index] - 'a') / 3 + 1;
          }
          else if ((Values[Index] >= 'A') && (Values[Index] <= 'Z'))
          {
            Values[Index] = (Values[Index] - 'A') / 3 + 1;
          }
        }

        Code = new char[] { '1', '1', '1', '1' };

        for (int Index = 0; Index < 4; Index++)
        {
          if ((Values[Index] >= 0) && (Values[Index] <= 9))
          {
            Code[Index] = (char) ('0' + Values[Index]);
          }
        }

        return new string(Code);
      }

      public override string ToString()
      {
        return GetDisplayText(true);
      }
    }

    /// <summary>
    /// The shape of the saved file: the contact list plus the retrieved flag.
    /// </summary>
    [Obfuscation]
    private class ContactFile
    {
      public List<ContactEntry> Contacts;
      public bool               SystemContactsRetreived;
    }
  }
}
