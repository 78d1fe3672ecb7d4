#region Using Directives


using Core;
using Screens;

#endregion // Using Directives


namespace App.Friends
{
/// <summary>
/// Registers the contacts screens and shows them on request
/// </summary>
public class ContactsNavigator
{
	#region Fields

	/// <summary>
	/// Both ids must stay unique in the controller, since TryEnter registers the screens under
	/// them.
	/// </summary>
	public static readonly ScreenId ContactsListRequest = new ScreenId("CONL");
	public static readonly ScreenId ContactsEditRequest = new ScreenId("CONN");

	private ScreenHost m_host;
	private ContactsListScreen m_listScreen;
	private ContactEditScreen m_editScreen;

	#endregion // Fields



	#region Constructors

	/// <summary>
	/// Base initializer
	/// </summary>
	/// <param name="host">The controller</param>
	/// <param name="contacts">The contact store</param>
	/// <param name="encryptor">The encryptor for a store created by the list screen</param>
	public ContactsNavigator(ScreenHost host, ContactManager contacts, Encryptor encryptor)
	{
		m_host = host;
		// Both screens are built at once; the edit screen gets its store later through ApplyData.
		m_listScreen = new ContactsListScreen(host, contacts, encryptor);
		m_editScreen = new ContactEditScreen(host);
	}

	#endregion // Constructors



	#region Methods

	/// <summary>
	/// Register both contacts screens with the controller.
	/// </summary>
	/// <returns>True on success, false otherwise.</returns>
	public bool Show()
	{
		if (m_host == null || m_listScreen == null)
		{
			Log2.ReportNotSetup(null);
			return false;
		}
		// On failure the screen reference is dropped, so later Show calls report it as not set up.
		if (!m_host.TryEnter(ContactsListRequest, m_listScreen))
		{
			m_listScreen = null;
			return false;
		}
		// If this fails the list screen is already registered and stays registered.
		if (!m_host.TryEnter(ContactsEditRequest, m_editScreen))
		{
			m_editScreen = null;
			return false;
		}
		return true;
	} // Show

	/// <summary>
	/// Show the contacts list.
	/// </summary>
	/// <param name="payload">The data for the list screen.</param>
	/// <param name="handler">Called with the chosen contacts.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool ShowContacts(ContactsListScreen.ContactsPayload payload, ContactsListScreen.SelectionChangedHandler handler = null)
	{
		if (m_listScreen == null || m_host == null)
		{
			Log2.ReportNotSetup(null);
			return false;
		}
		// Showing needs the screens to be visible.
		if (!m_host.IsVisible())
		{
			Log2.Error("Screens are not on.");
			return false;
		}
		// Replaces any earlier handler; passing null means no callback at all.
		m_listScreen.SetSelectionHandler(handler);
		m_host.Show(ContactsListRequest, payload);
		return true;
	} // ShowContacts

	/// <summary>
	/// Show the contacts list and go straight on to the new contact screen.
	/// </summary>
	/// <param name="payload">The data for the list screen.</param>
	/// <param name="handler">Called with the chosen contacts.</param>
	/// <returns>True on success, false otherwise.</returns>
	public bool ShowContactsAndRefresh(ContactsListScreen.ContactsPayload payload, ContactsListScreen.SelectionChangedHandler handler = null)
	{
		if (m_editScreen == null)
		{
			Log2.ReportNotSetup(null);
			return false;
		}
		// The list screen is shown first, then RequestRefresh opens the edit screen on top of it
		// and marks the list to reset the flow on its next message.
		if (!ShowContacts(payload, handler))
		{
			return false;
		}
		m_listScreen.RequestRefresh();
		return true;
	} // ShowContactsAndRefresh

	#endregion // Methods
} // ContactsNavigator

} // App.Friends
