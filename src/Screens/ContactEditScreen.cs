#region Using Directives

using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using Core;
using DeckGenerator;
using App;
using App.Friends;

#endregion // Using Directives


namespace Screens
{
/// <summary>
/// Manage the surface for adding a single contact
/// </summary>
public class ContactEditScreen : NewContactPage
{
	#region Fields

	private ContactManager m_contacts;

	#endregion // Fields



	#region Constructors

	/// <summary>
	/// Base initializer
	/// </summary>
	/// <param name="stat">The controller</param>
	public ContactEditScreen(ScreenHost stat) : base(stat)
	{
	}

	#endregion // Constructors


	#region Virtual

	/// <summary>
	/// For "callback" style messages from the ScreenElement object.
	/// </summary>
	public override void ApplyData(Object obj)
	{
		if (obj != null)
		{
			try {
				// A payload of another type gives null here, and the method stops below after
				// setting the labels.
				m_contacts = obj as ContactManager;
			} catch (Exception e) { Log2.LogException(e, null); }
		}
		// The prefix checks let repeated ApplyData calls leave the labels unchanged instead of
		// adding "* " again.
		if (!FirstNameLabel.GetText().StartsWith("*"))
		{
			FirstNameLabel.SetText("* " + LanguageManager.FetchTextOrDefault("ContactsNew_FirstName", "First Name", false) + ":");
		}
		if (!LastNameLabel.GetText().EndsWith(":"))
		{
			LastNameLabel.SetText(LanguageManager.FetchTextOrDefault("ContactsNew_LastName", "Last Name", false) + ":");
		}
		if (!EmailLabel.GetText().StartsWith("*"))
		{
			EmailLabel.SetText("* " + LanguageManager.FetchTextOrDefault("ContactsNew_EMail", "E-Mail", false) + ":");
		}
		if (!RequiredLabel.GetText().StartsWith("*"))
		{
			RequiredLabel.SetText("* " + LanguageManager.FetchTextOrDefault("ContactsNew_Required", "Required", false));
		}
		// The labels are set before this check, so they are correct even when no store was passed.
		if (m_contacts == null)
		{
			Log2.ReportNotSetup(null);
			return;
		}
		EmailField.SetTextMode(Control.ControlKind2.None);
		// 254 is also the limit passed to the clipboard read in PastePressed.
		EmailField.SetMaxLength(254);
		FirstNameField.SetTextMode(Control.ControlKind2.None);
		FirstNameField.SetFlagZ();
		FirstNameField.SetMaxLength(40);
		LastNameField.SetTextMode(Control.ControlKind2.None);
		LastNameField.SetFlagZ();
		LastNameField.SetMaxLength(50);
	} // ApplyData

	/// <summary>
	/// Per frame update; nothing to do here.
	/// </summary>
	public override void Update()
	{
	} // Update

	#endregion // Virtual



	#region Event Handlers

	/// <summary>
	/// For handling button events of the framework can parse.  Not all button
	/// events will have other routines to handle them.
	/// </summary>
	/// <param name="wint">The object.</param>
	/// <param name="tptp">The button event type.</param>
	/// <returns>True on "handled", false otherwise.</returns>
	override public bool Dispatch(Control wint, Control.ControlEvent tptp)
	{
		if (wint == PasteEmailButton)
		{
			PastePressed();
		} 
		else if (wint == OkButton)
		{
			SaveContact();
		} 
		else if (wint.IsBackButton()) // back or escape
		{
			Cancel();
		} 
		else
		{
			return false;
		}
		return true;
	} // Dispatch

	#endregion // Event Handlers



	#region Methods

	/// <summary>
	/// Called whenever paste is pressed
	/// </summary>
	void PastePressed()
	{
		// Reads at most 254 characters, the same limit as the e-mail field.
		String email = Clipboard.PasteText(254);
		if (!DesktopHelper.IsValidEmail(email, -1))
		{
			// Invalid clipboard text leaves the field as it is.
			Screen.ShowMessage("The clipboard does not contain a valid email address.", 2, false);
		}
		else
		{
			EmailField?.SetText(email, false);
		}
	} // PastePressed

	/// <summary>
	/// Called whenever ok is pressed
	/// </summary>
	public void SaveContact()
	{
		if (m_contacts == null)
		{
			Log2.ReportInternalError(null);
			return;
		}
		String retmsg;
		int ovr = m_contacts.AddContact(FirstNameField.GetText(), LastNameField.GetText()
			, EmailField.GetText(), false, true, out retmsg);
		// A negative result means the add was refused; the screen stays open with the returned
		// message.
		if (ovr < 0)
		{
			Screen.ShowError(retmsg);
		}
		else
		{
			Screen.GoBack();
		}
	} // SaveContact

	/// <summary>
	/// Called whenever back is pressed
	/// </summary>
	public void Cancel()
	{
		Screen.GoBack();
	} // Cancel

	#endregion // Methods
} // ContactEditScreen

} // Screens
