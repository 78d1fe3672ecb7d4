#region Using Directives

using System;
using System.Collections.Generic;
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
/// Manage the surface for choosing contacts
/// </summary>
public class ContactsListScreen : ContactsScreenBase
{
	/// <summary>
	/// Receives copies of the chosen entries, not the stored ones.
	/// </summary>
	public delegate void SelectionChangedHandler(List<ContactManager.ContactEntry> s);

	/// <summary>
	/// The data handed to the screen when it is shown
	/// </summary>
	public class ContactsPayload
	{
		public ContactManager Store;

		public ContactsPayload()
		{
		}

		/// <summary>
		/// Copy constructor; a null source leaves Store null.
		/// </summary>
		public ContactsPayload(ContactsPayload other)
		{
			if (other != null)
			{
				Store = other.Store;
			}
		}
	}

	/// <summary>
	/// Removes the selected contacts once the deletion has been confirmed
	/// </summary>
	private sealed class DeleteConfirmation
	{
		public List<int> SelectedIndices;
		public ContactsListScreen Owner;

		/// <summary>
		/// Indices arrive highest first (reversed in DeletePressed), so removing one entry does not
		/// shift any index still waiting to be removed.
		/// </summary>
		internal void OnConfirmed(MessageWindowManager.PopupResult result)
		{
			if (result == MessageWindowManager.PopupResult.Confirmed)
			{
				bool removed = false;
				foreach (int idx in SelectedIndices)
				{
					if (Owner.m_contacts.RemoveContact(idx))
					{
						removed = true;
					}
				}
				if (removed)
				{
					// ApplyData(null) keeps the current store and rebuilds the list and the button
					// states.
					Owner.ApplyData(null);
				}
			}
		}
	}



	#region Fields

	private Encryptor m_encryptor;
	private ContactManager m_contacts;
	/// <summary>
	/// True only when this screen created the store itself; only then is the store cleared and
	/// dropped on close.
	/// </summary>
	private bool m_ownsContacts;
	private SelectionChangedHandler m_callback;
	private List<ContactManager.ContactEntry> m_selected;
	/// <summary>
	/// Set by RequestRefresh so that the next ApplyData resets the flow instead of refreshing.
	/// </summary>
	private bool m_closePending;

	#endregion // Fields



	#region Constructors

	/// <summary>
	/// Base initializer
	/// </summary>
	/// <param name="stat">The controller</param>
	/// <param name="tcol">The contact store</param>
	/// <param name="strn">The encryptor for a store created here</param>
	public ContactsListScreen(ScreenHost stat, ContactManager tcol, Encryptor strn) : base(stat)
	{
		m_encryptor = strn;
		m_contacts = tcol;
		m_selected = new List<ContactManager.ContactEntry>();
	}

	#endregion // Constructors



	#region Virtual

	/// <summary>
	/// Open the new contact screen and reset the flow when this screen
	/// gets its next message.
	/// </summary>
	public void RequestRefresh()
	{
		// The flag is set before the edit screen opens, so the following ApplyData call ends in
		// ResetFlow.
		m_closePending = true;
		CreatePressed();
	}

	#endregion // Virtual



	#region Event Handlers

	/// <summary>
	/// For "callback" style messages from the ScreenElement object.
	/// </summary>
	public override void ApplyData(Object obj)
	{
		// Consumes the one-shot flag set by RequestRefresh and skips loading entirely.
		if (m_closePending)
		{
			m_closePending = false;
			Controller.ResetFlow();
			return;
		}
		if (obj != null)
		{
			try {
				ContactsPayload damsg = obj as ContactsPayload;
				// A payload of another type makes damsg null; the exception is logged and the old
				// store is kept.
				m_contacts = damsg.Store;
				m_ownsContacts = false;
			} catch (Exception e) { Log2.LogException(e, null); }
		}
		if (m_contacts == null)
		{
			// With no store given, one is created with the encryptor and marked as owned.
			m_contacts = new ContactManager(Display, m_encryptor);
			m_ownsContacts = true;
		}
		// The list is drawn now from what is stored; OnRefresh redraws it once the import
		// completes.
		m_contacts.ImportSystemContacts(true, true, true, OnRefresh);
		ResetDisplay();
		ResetButtons();
	} // ApplyData

	/// <summary>
	/// Refresh everything (allow this to be callable).
	/// </summary>
	/// <param name="ok">True on success, false otherwise.</param>
	void OnRefresh(bool ok)
	{
		// A failed import leaves the current display as it is.
		if (!ok)
		{
			return;
		}
		// The import can finish after the controls were cleared, so this guard avoids touching a
		// missing list.
		if (ContactsList == null)
		{
			return;
		}
		ResetDisplay();
		ResetButtons();
	} // OnRefresh

	/// <summary>
	/// Reset the display
	/// </summary>
	void ResetDisplay()
	{
		if (ContactsList == null)
		{
			return;
		}
		ContactsList.SetStyleFlags(true
			, false
			, true
			, true
			, 2
			, false
			, 0f);
		// Two columns: 85% for the name and 15% for the verified flag.
		if (m_contacts.Count() > 0)
		{
			ContactsList.SetColumnCount(2);
			ContactsList.SetColumnPercentages(new int[] { 85, 15 });
			ContactsList.SetColumnAlignments(new TextRenderer.HorizontalAlignment[]{ TextRenderer.HorizontalAlignment.Left, TextRenderer.HorizontalAlignment.Center });
			ContactsList.SetHeadingTexts(new String[]{ "Contact", "Verified" });
			ContactsList.SetSizeMode(TableView.SizeMode.Fit, null);
			for (int i = 0; i < m_contacts.Count(); i++)
			{
				string name = m_contacts.GetContactName(i, true);
				ContactManager.ContactEntry entry = m_contacts.GetContact(i);
				ContactsList.AddRowWithTexts(new String[]
					{ name
					, entry == null ? null : BoolExtensions.ToYesNo(entry.Verified)
					});
			}
		}
		else
		{
			ContactsList.SetColumnCount(1);
			ContactsList.SetHeadingVisible(false);
			ContactsList.SetSizeMode(TableView.SizeMode.Fit, null);
			// An empty store shows a single placeholder row, and the list is disabled below so it
			// cannot be selected.
			ContactsList.AddRowWithTexts(new String[]{ "(no contacts found)" });
		}
		ContactsList.SetEnabled((m_contacts.Count() > 0));
	} // ResetDisplay

	/// <summary>
	/// Set up the buttons based on the collection state.
	/// </summary>
	void ResetButtons()
	{
		if (ContactsList == null)
		{
			return;
		}
		List<int> col = ContactsList.GetSelectedRows();
		int ncol = 0;
		if (col != null)
		{
			ncol = col.Count;
		}
		// Done and Delete both need at least one selected row.
		DeleteButton?.SetEnabled((ncol > 0));
		DoneButton?.SetEnabled((ncol > 0));
	} // ResetButtons

	/// <summary>
	/// Per frame update; nothing to do here.
	/// </summary>
	public override void Update()
	{
	} // Update

	/// <summary>
	/// For handling button events of the framework can parse.  Not all button
	/// events will have other routines to handle them.
	/// </summary>
	/// <param name="wint">The object.</param>
	/// <param name="tptp">The button event type.</param>
	/// <returns>True on "handled", false otherwise.</returns>
	override public bool Dispatch(Control wint, Control.ControlEvent tptp)
	{
		// The event type is not checked; any event from a control runs its action.
		if (wint == DoneButton)
		{
			FinishSelection();
		} 
		else if (wint.IsBackButton()) // back or escape
		{
			CancelSelection();
		} 
		else if (wint == AddButton)
		{
			CreatePressed();
		} 
		else if (wint == DeleteButton)
		{
			DeletePressed();
		} 
		else if (wint == ContactsList)
		{
			// A change of selection in the list only updates which buttons are enabled.
			ResetButtons();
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
	/// Default set call back
	/// </summary>
	public void SetSelectionHandler(SelectionChangedHandler cback)
	{
		m_callback = cback;
	} // SetSelectionHandler

	/// <summary>
	/// Show the new contact screen
	/// </summary>
	void CreatePressed()
	{
		Controller.Show(ContactsNavigator.ContactsEditRequest, m_contacts);
	} // CreatePressed

	/// <summary>
	/// Delete a bunch of contacts
	/// </summary>
	void DeletePressed()
	{
		DeleteConfirmation mstate = new DeleteConfirmation();
		mstate.Owner = this;
		// The returned list is kept and reversed below, so the indices removed are exactly the
		// selected rows, highest first.
		mstate.SelectedIndices = ContactsList.GetSelectedRows();
		if (mstate.SelectedIndices.Count <= 0)
		{
			return;
		}
		// Reversing puts the highest index first, in the order OnConfirmed needs.
		mstate.SelectedIndices.Reverse();
		Screen.ShowQuestion(null
			, "Delete contact"
				+ (mstate.SelectedIndices.Count > 1 ? "s" : " \"" + m_contacts.GetContact(mstate.SelectedIndices[0]).GetDisplayText(false) + "\"")
				+ "?"
			, mstate.OnConfirmed);
	} // DeletePressed

	/// <summary>
	/// Called whenever ok is pressed
	/// </summary>
	public void FinishSelection()
	{
		m_selected.Clear();
		if (m_contacts != null)
		{
			foreach (var elem in ContactsList.GetSelectedRows())
			{
				ContactManager.ContactEntry rtue = m_contacts.GetContact(elem);
				if (rtue != null)
				{
					// Copies are handed out so that clearing an owned store below does not empty
					// the selection.
					m_selected.Add(new ContactManager.ContactEntry(rtue));
				}
			}
		}
		// An owned store is cleared and dropped; a store passed in by the caller is left
		// untouched.
		if (m_ownsContacts)
		{
			m_contacts?.Clear();
			m_contacts = null;
			m_ownsContacts = false;
		}
		// The screen is left before the callback runs, so the handler sees the screen already
		// closed.
		Screen.GoBack();
		if (m_callback != null)
		{
			// The handler is cleared before it is called, so it runs at most once per
			// SetSelectionHandler.
			SelectionChangedHandler cback = m_callback;
			m_callback = null;
			cback?.Invoke(m_selected);
		}
	} // FinishSelection

	/// <summary>
	/// Called whenever back is pressed
	/// </summary>
	public void CancelSelection()
	{
		// Cancelling never calls the handler; it stays set for the next time OK is pressed.
		m_selected.Clear();
		if (m_ownsContacts)
		{
			m_contacts?.Clear();
			m_contacts = null;
			m_ownsContacts = false;
		}
		Screen.GoBack();
	} // CancelSelection

	#endregion // Methods
} // ContactsListScreen

} // Screens
