/*
 * Lets the user recommend the game to contacts by email and optionally verify each contact with a
 * numeric code of up to four digits. ApplyData reads a RecommendArgs payload, settles which
 * ContactManager to use, starts an import of system contacts and draws the table. RefreshList
 * builds one row per contact with delete, recommend and optional verify buttons, each bound to its
 * row index. Sending goes through the static RecommendMailer, with a send cap and a ten-second gap
 * between sends. Verification and removal store the row index in a field, ask through a popup, and
 * on success save the contacts and call ApplyData(null) to rebuild the table. Close releases a
 * ContactManager this screen created and reports to the close callback whether the mailer sent
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Engine;
using DeckGenerator;
using Core;
using Screens;
using App;
using App.Friends;
using Hud;

namespace Screens
{
    public class RecommendScreen : DeckGenerator.RecommendScreen
    {
        /// <summary>
        /// Called on each send to get the referrer name passed to the mailer; it may be absent, in
        /// which case the name is null.
        /// </summary>
        public delegate string CodeProvider();
        
        /// <summary>
        /// Receives RecommendMailer.WasSent() when the screen closes.
        /// </summary>
        public delegate void CloseHandler(bool p0);

        public class RecommendArgs
        {
            /// <summary>
            /// Passed to RecommendMailer.SetTextId when the payload is applied.
            /// </summary>
            public string ReferrerName;
            
            public string ReferrerEmail;
            
            public bool SendNow;
            
            /// <summary>
            /// Adopted only when the screen has no ContactManager yet; a different one is logged as
            /// an error and ignored.
            /// </summary>
            public ContactManager Contacts;
            
            public bool VerifyEnabled;
            
            /// <summary>
            /// Stored as the number of verified contacts shown in the help text.
            /// </summary>
            public int? VerifiedCount;
            
            /// <summary>
            /// Stored as verifyGoal. It enables the help button and completes the help sentence "to
            /// ...".
            /// </summary>
            public string ContactEmail;
        }
        
        /// <summary>
        /// Used to open the contacts list. When it is null, ApplyData leaves the screen
        /// immediately.
        /// </summary>
        private ContactsNavigator contactsNavigator;

        private RecommendScreen.CodeProvider nameProvider;

        /// <summary>
        /// Called at most once per registration, because Close clears it after the call.
        /// </summary>
        private RecommendScreen.CloseHandler closeCallback;

        /// <summary>
        /// Only used when this screen has to create its own ContactManager.
        /// </summary>
        private Encryptor encryptor = null;

        private ContactManager contacts = null;

        /// <summary>
        /// True only for a ContactManager created in ApplyData; Close drops the reference to such a
        /// manager.
        /// </summary>
        private bool ownsContacts = false;

        private bool verifyEnabled = false;

        private int? requiredVerified = null;

        /// <summary>
        /// A null or empty value disables the verify help button.
        /// </summary>
        private string verifyGoal = null;

        /// <summary>
        /// Per-row controls, indexed by contact row and rebuilt on each RefreshList; verifyButtons
        /// is null when verification is off.
        /// </summary>
        private Control[] recommendButtons;

        private Control[] verifyButtons;

        private Control[] deleteButtons;

        /// <summary>
        /// Time of the last successful send; used to enforce the ten-second gap.
        /// </summary>
        private DateTime? lastSendTime;

        /// <summary>
        /// Counts successful sends. Only this class increments it and nothing here resets it, so
        /// the cap lasts for the life of this screen object.
        /// </summary>
        private int sendCount = 0;

        /// <summary>
        /// Filled in by the code popup; StartVerify creates a new holder for each attempt.
        /// </summary>
        private StringHolder codeInput;

        /// <summary>
        /// Row being verified, kept for OnCodeEntered because the popup callback does not receive
        /// the row.
        /// </summary>
        private int verifyIndex;

        /// <summary>
        /// Row chosen for removal, kept until the confirmation popup answers.
        /// </summary>
        private int removeIndex;

        public RecommendScreen(ScreenHost host, ContactsNavigator navigator, RecommendScreen.CodeProvider provider, GameAdCarousel.Game2 game, float priority, Encryptor crypto, ContactManager contactManager)
            : base(host)
        {
            contactsNavigator = navigator;
            nameProvider = provider;
            contacts = contactManager;
            encryptor = crypto;
            // Configures the static mailer each time a screen is constructed; all later sends use
            // that setting.
            RecommendMailer.SetRecommendation(game, priority);
        }

        public override void ApplyData(object data)
        {
            if (contactsNavigator == null)
            {
                Log2.ReportNotSetup(null);
                this.Screen.GoBack();
                return;
            }
            if (data != null)
            {
                try
                {
                    RecommendArgs args = data as RecommendArgs;
                    // ReferrerName is set as the mail text id with a null second argument; SendNow
                    // is passed straight through.
                    RecommendMailer.SetTextId(args.ReferrerName, null, args.SendNow);
                    if (contacts == null && args.Contacts != null)
                    {
                        contacts = args.Contacts;
                    }
                    else if (contacts != null && args.Contacts != null && args.Contacts != contacts)
                    {
                        Log2.Error("Different contacts!");
                    }
                    verifyEnabled = args.VerifyEnabled;
                    requiredVerified = args.VerifiedCount;
                    verifyGoal = args.ContactEmail;
                }
                catch (Exception ex)
                {
                    // Any exception while reading the payload is logged, and the contact setup
                    // below still runs.
                    Log2.LogException(ex, null);
                }
            }
            // If neither the constructor nor the payload supplied contacts, the screen creates its
            // own manager and marks it as owned.
            if (contacts == null)
            {
                contacts = new ContactManager(Screen5, encryptor);
                ownsContacts = true;
            }
            // The table is drawn now from the current contacts and drawn again by
            // OnContactsImported once the import reports success.
            contacts.ImportSystemContacts(true, true, true, new ContactManager.ContactResultCallback(this.OnContactsImported));
            this.RefreshList();
            this.RefreshVerifyInfo();
        }

        private void OnContactsImported(bool success)
        {
            // A failed import leaves the table as already drawn; a missing table is skipped.
            if (!success)
            {
                return;
            }
            if (this.ContactsList == null)
            {
                return;
            }
            this.RefreshList();
            this.RefreshVerifyInfo();
        }

        private void RefreshList()
        {
            if (this.ContactsList == null)
            {
                return;
            }
            this.ContactsList.SetStyleFlags(new bool?(true), new bool?(false), new bool?(true), new bool?(true), new sbyte?(2), new bool?(false), new float?(0f));
            // With at least one contact the table gets a row per contact; otherwise it shows a
            // single "(no contacts)" row.
            if (contacts != null && contacts.Count() > 0)
            {
                this.ContactsList.SetHeadingVisible(false);
                if (verifyEnabled)
                {
                    // The four columns hold delete, name, recommend and verify. Each set of
                    // percentages adds up to 100, for example 10 + 50 + 24 + 16 for phone
                    // portrait.
                    this.ContactsList.SetColumnCount(4);
                    if (PlatformDetector.IsPhoneActive() && this.Screen5.IsPortraitNow())
                    {
                        this.ContactsList.SetColumnPercentages(new int[]
						{
							10,
							50,
							24,
							16
						});
                    }
                    else
                    {
                        if (PlatformDetector.IsPhoneActive() && this.Screen5.IsLandscapeNow())
                        {
                            this.ContactsList.SetColumnPercentages(new int[]
							{
								12,
								55,
								18,
								15
							});
                        }
                        else
                        {
                            this.ContactsList.SetColumnPercentages(new int[]
							{
								5,
								68,
								15,
								12
							});
                        }
                    }
                    this.ContactsList.SetColumnAlignments(new TextRenderer.HorizontalAlignment[]
					{
						TextRenderer.HorizontalAlignment.Center,
						TextRenderer.HorizontalAlignment.Left,
						TextRenderer.HorizontalAlignment.Center,
						TextRenderer.HorizontalAlignment.Center
					});
                }
                else
                {
                    // Without verification there are three columns, 8 + 70 + 22 = 100: delete,
                    // name and recommend.
                    this.ContactsList.SetColumnCount(3);
                    this.ContactsList.SetColumnPercentages(new int[]
					{
						8,
						70,
						22
					});
                    this.ContactsList.SetColumnAlignments(new TextRenderer.HorizontalAlignment[]
					{
						TextRenderer.HorizontalAlignment.Center,
						TextRenderer.HorizontalAlignment.Left,
						TextRenderer.HorizontalAlignment.Center
					});
                }
                this.ContactsList.SetSizeMode(TableView.SizeMode.Roomy, null);
                int count = contacts.Count();
                recommendButtons = new Control[count];
                deleteButtons = new Control[count];
                if (verifyEnabled)
                {
                    verifyButtons = new Control[count];
                }
                else
                {
                    verifyButtons = null;
                }
                for (int row = 0; row < count; row++)
                {
                    // Names are shortened only on phones: to 20 characters in portrait and 28 in
                    // landscape; on other devices they are kept whole.
                    string displayText = contacts.GetContact(row).GetDisplayText(true);
                    if (StringExtensions.IsNotNullOrEmpty(displayText))
                    {
                        if (PlatformDetector.IsPhoneActive() && this.Screen5.IsPortraitNow())
                        {
                            TextTools.Truncate(ref displayText, 20, true);
                        }
                        else
                        {
                            if (PlatformDetector.IsPhoneActive() && this.Screen5.IsLandscapeNow())
                            {
                                TextTools.Truncate(ref displayText, 28, true);
                            }
                        }
                    }
                    // Only column 1 gets text; the other cells are filled with button controls
                    // below.
                    this.ContactsList.AddRowWithTexts(new string[]
					{
						"",
						displayText,
						"",
						""
					});
                    string recommendText = LanguageManager.FetchTextOrDefault("Recommend_Recommend", "Recommend", false)?.GetKey();
                    if (recommendText != null)
                    {
                        recommendText = recommendText.CapitalizeFirst();
                    }
                    // Control names include the row, for example "Rec_3"; the row is also passed
                    // as the click handler's index.
                    recommendButtons[row] = new Control(this.Screen, "Rec_" + row.ToString(), null, Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", recommendText, 0f, 0f, 1f, 1f);
                    recommendButtons[row].SetClickHandler(new Control.ControlHandler(this.SendRecommendation), row, -1, false);
                    deleteButtons[row] = new Control(this.Screen, "Del_" + row.ToString(), null, Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", "-", 0f, 0f, 1f, 1f);
                    deleteButtons[row].SetClickHandler(new Control.ControlHandler(this.ConfirmRemove), row, -1, false);
                    if (verifyEnabled)
                    {
                        string verifyText = LanguageManager.FetchTextOrDefault("Recommend_Verify", "Verify", false)?.GetKey();
                        if (verifyText != null)
                        {
                            verifyText = verifyText.CapitalizeFirst();
                        }
                        verifyButtons[row] = new Control(this.Screen, "Ver_" + row.ToString(), null, Control.ControlKind.Button, "MWIN_TEXBUT_DEFAULT", verifyText, 0f, 0f, 1f, 1f);
                        verifyButtons[row].SetClickHandler(new Control.ControlHandler(this.StartVerify), row, -1, false);
                    }
                    // The slot loop puts buttons into columns. Slot 0 puts recommend in column 2,
                    // slot 1 puts delete in column 0, and slot 2 puts verify in column 3. With
                    // verification off only slots 0 and 1 run.
                    int columns = 3;
                    if (!verifyEnabled)
                    {
                        columns = 2;
                    }
                    int deleteSlot = 1;
                    int verifySlot = 2;
                    int deleteColumn = 0;
                    int recommendColumn = 2;
                    int verifyColumn = 3;
                    for (int slot = 0; slot < columns; slot++)
                    {
                        Control button = recommendButtons[row];
                        int column = recommendColumn;
                        if (slot == verifySlot)
                        {
                            button = verifyButtons[row];
                            column = verifyColumn;
                        }
                        if (slot == deleteSlot)
                        {
                            button = deleteButtons[row];
                            column = deleteColumn;
                        }
                        button.SetScale(0.5f, 0.7f);
                        button.SetTextScale(0.7f);
                        Vector2 padding = new Vector2(5f, 2f);
                        this.ContactsList.SetCellControl(row, column, button, new Vector2?(padding));
                        // Only the verify slot checks the flag. A verified contact's verify button
                        // shows "Verified!", is disabled and gets a green tint.
                        if (slot == verifySlot && contacts.GetContact(row).Verified)
                        {
                            string verifiedText = LanguageManager.FetchTextOrDefault("Recommend_Verified", "Verified!", false)?.GetKey();
                            button.SetTextNoLookup(verifiedText);
                            button.Disable();
                            System.Nullable<Engine.ColourRGBA> tint = new System.Nullable<Engine.ColourRGBA>(ColourPresets.GreenTranslucent);
                            button.SetBackground(in tint);
                            button.MarkDirty();
                        }
                    }
                }
            }
            else
            {
                this.ContactsList.SetColumnCount(1);
                this.ContactsList.SetHeadingVisible(false);
                this.ContactsList.SetSizeMode(TableView.SizeMode.Fit, null);
                string noContactsText = LanguageManager.FetchTextOrDefault("Recommend_NoContacts", "(no contacts)", false)?.GetKey();
                if (noContactsText != null)
                {
                    noContactsText = noContactsText.CapitalizeFirst();
                }
                this.ContactsList.AddRowWithTexts(new string[]
				{
					noContactsText
				});
                // In the empty case there are no recommend or verify buttons.
                recommendButtons = null;
                verifyButtons = null;
            }
            ((Control)this.ContactsList).SetMultiSelect(contacts != null && contacts.Count() > 0);
            // Rows cannot be selected; actions happen only through the cell buttons.
            this.ContactsList.SetSelectionEnabled(false);
        }

        private void RefreshVerifyInfo()
        {
            // Relies on contacts being set whenever verifyEnabled is true; ApplyData ensures that
            // before it calls this method.
            if (verifyEnabled && contacts.Count() > 0)
            {
                var helpButton = this.VerifyInfoButton;
                if (helpButton != null)
                {
                    helpButton.SetEnabled(StringExtensions.IsNotNullOrEmpty(verifyGoal));
                }
                var label = this.VerifiedNumberLabel;
                if (label != null)
                {
                    label.Show();
                }
                // A formatted token is used when available; otherwise an English fallback built
                // from the same verified count is used.
                string verifiedInfo = LanguageManager.FormatToken("Recommend_NumVerified", contacts.CountVerified().ToString());
                if (StringExtensions.IsNullOrEmpty(verifiedInfo))
                {
                    verifiedInfo = string.Format("Verfied contacts: {0}", contacts.CountVerified().ToString());
                }
                if (label != null)
                {
                    label.SetText(verifiedInfo);
                    return;
                }
            }
            else
            {
                var helpButton = this.VerifyInfoButton;
                if (helpButton != null)
                {
                    helpButton.Hide();
                }
                var label = this.VerifiedNumberLabel;
                if (label != null)
                {
                    label.Hide();
                }
            }
        }

        public override void Update()
        {
        }

        public override bool Dispatch(Control control, Control.ControlEvent evt)
        {
            // The back button closes the screen, the add button opens contacts, and the info
            // button shows help. Any other control returns false as unhandled.
            if (control.IsBackButton())
            {
                this.Close();
            }
            else
            {
                if (control == this.AddContactButton)
                {
                    this.ShowContacts();
                }
                else
                {
                    if (control == this.VerifyInfoButton)
                    {
                        this.ShowVerifyHelp();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces any earlier callback; a null handler clears it.
        /// </summary>
        public void SetCloseCallback(CloseHandler handler)
        {
            closeCallback = handler;
        }

        private void ShowContacts()
        {
            ContactsListScreen.ContactsPayload payload = new ContactsListScreen.ContactsPayload();
            // The same ContactManager instance is passed on, so the contacts screen works on this
            // screen's list.
            payload.Store = contacts;
            contactsNavigator.ShowContactsAndRefresh(payload, null);
        }

        /// <summary>
        /// The index is the contact row bound to the clicked recommend button.
        /// </summary>
        public void SendRecommendation(MessageWindowManager manager, Control.ControlEvent evt, int index, int extra)
        {
            if (contacts == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            // sendCount rises only after a successful send. Sends 1 to 6 pass this check, and the
            // seventh is refused.
            if (sendCount > 5)
            {
                this.Screen.ShowMessage("You have sent the maximum number of recommendations.");
                return;
            }
            if (lastSendTime.HasValue)
            {
                // A click 7 seconds after the last send is refused. One exactly 10 seconds later
                // passes, because the comparison is strict.
                if (DateTime.Now < lastSendTime.Value.AddSeconds(10.0))
                {
                    this.Screen.ShowMessage("Please wait a bit before sending again.");
                    return;
                }
            }
            string waitText = LanguageManager.FetchTextOrDefault("Common_PleaseWait", "Please wait...", false)?.GetKey();
            if (waitText != null)
            {
                waitText = waitText.CapitalizeFirst();
            }
            this.Screen.ShowBusy(null, waitText);
            string referrerName = nameProvider != null ? nameProvider() : null;
            ContactManager.ContactEntry contact = contacts.GetContact(index);
            if (contact == null)
            {
                return;
            }
            string cc = null;
            // A contact without an email address cannot receive a recommendation, and nothing is
            // counted.
            if (!StringExtensions.IsNotNullOrEmpty(contact.Email))
            {
                this.Screen.ShowMessage("This contact has no email address.");
                return;
            }
            string extraCode = null;
            // The code is attached only for unverified contacts when verification is on;
            // OnCodeEntered later checks the user's entry against the same GetInitialsCode value.
            if (verifyEnabled && !contact.Verified)
            {
                extraCode = contact.GetInitialsCode();
            }
            // The mailer is reset after both failure and success; the counters below are only
            // updated after a success.
            if (!RecommendMailer.SendRecommendation(referrerName, cc, contact.Email, contact.FirstName, contact.DisplayName, extraCode))
            {
                RecommendMailer.Reset();
                this.Screen.ShowMessage("A problem occurred during sending.");
                return;
            }
            RecommendMailer.Reset();
            string sentText = LanguageManager.FetchTextOrDefault("Recommend_SentOk", "Your recommendation was sent successfully.", false)?.GetKey();
            if (sentText != null)
            {
                sentText = sentText.CapitalizeFirst();
            }
            // When a code was sent, a second paragraph is added after a blank line.
            if (StringExtensions.IsNotNullOrEmpty(extraCode))
            {
                string codeText = LanguageManager.FetchTextOrDefault("Recommend_SentCode", "A code to verify this contact was send with the recommendation email.", false)?.GetKey();
                if (codeText != null)
                {
                    codeText = codeText.CapitalizeFirst();
                }
                sentText = sentText + "\n\n" + codeText;
            }
            string thanksText = LanguageManager.FetchTextOrDefault("Upgrades_Thanks", "Thanks!", false)?.GetKey();
            if (thanksText != null)
            {
                thanksText = thanksText.CapitalizeFirst();
            }
            this.Screen.ShowMessage(thanksText, sentText);
            lastSendTime = new DateTime?(DateTime.Now);
            sendCount++;
        }

        private void StartVerify(MessageWindowManager manager, Control.ControlEvent evt, int index, int extra)
        {
            if (contacts == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            // A new holder each time ensures the popup starts empty, with no code from an earlier
            // attempt.
            codeInput = new StringHolder(null);
            verifyIndex = index;
            // Sets the integer input mode before the popup is opened.
            this.Screen.SetInputMode(Control.ControlKind2.Integer, false, false);
            string prompt = LanguageManager.FetchTextOrDefault("Recommend_EnterCode", "Enter the code in the email your friend received from your recommendation", false)?.GetKey();
            if (prompt != null)
            {
                prompt = prompt.CapitalizeFirst();
            }
            // The entry is limited to 4 characters and checked by IsValidCode; OnCodeEntered
            // handles the result.
            this.Screen.AskText(null, prompt + ":", codeInput, new MessageWindowManager.PopupCallback(this.OnCodeEntered), new int?(4), new MessageWindowManager.TextValidator(this.IsValidCode), null, null);
        }

        private void OnCodeEntered(MessageWindowManager.PopupResult result)
        {
            // The popup result is not read; an empty entry ends here and nothing changes.
            if (StringExtensions.IsNullOrEmpty(codeInput.GetValue()))
            {
                return;
            }
            ContactManager.ContactEntry contact = contacts.GetContact(verifyIndex);
            if (contact == null)
            {
                return;
            }
            // The entry must equal the contact's initials code exactly; on a mismatch the contact
            // stays unverified.
            if (!StringExtensions.EqualsNullSafe(codeInput.GetValue(), contact.GetInitialsCode()))
            {
                string sorryText = LanguageManager.FetchTextOrDefault("Common_Sorry", "Sorry", false)?.GetKey();
                string badCodeText = LanguageManager.FetchTextOrDefault("Recommend_BadCode", "The verification code is not correct.", false)?.GetKey();
                this.Screen.ShowMessage(sorryText, badCodeText);
                return;
            }
            contact.Verified = true;
            contacts.SaveContacts();
            // Rebuilds the table with the stored settings, so this row's verify button now shows
            // as verified.
            this.ApplyData(null);
            string verifiedText = LanguageManager.FetchTextOrDefault("Recommend_VerifiedOk", "Verification successful!", false)?.GetKey();
            this.Screen.ShowMessage(verifiedText);
        }

        /// <summary>
        /// Accepts only the ASCII digits '0' to '9', up to 4 of them. For example "0427" passes,
        /// while "12a" and "12345" fail; an empty string passes here.
        /// </summary>
        private bool IsValidCode(string text)
        {
            if (text.Length > 4)
            {
                return false;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] < 48 || text[i] > 57)
                {
                    return false;
                }
            }
            return true;
        }

        private void ShowVerifyHelp()
        {
            int? required = requiredVerified;
            // The plural "s" is dropped only when exactly 1 is required. For example, 3 gives "You
            // need to have 3 verified contacts to ...". A null count prints as empty text followed
            // by "contacts".
            string plural = (required.GetValueOrDefault() == 1 & required.HasValue) ? "" : "s";
            this.Screen.ShowMessage(string.Concat(new string[]
			{
				"You need to have ",
				required.ToString(),
				" verified contact",
				plural,
				" to ",
				verifyGoal,
				".\n\nTo verify a contact, first recommend the game to them by clicking \"Reccommend\".\n\nThen click \"Verify\" and enter the verification code that appears in the email your friend receives from the recommendation."
			}));
        }

        private void ConfirmRemove(MessageWindowManager manager, Control.ControlEvent evt, int index, int extra)
        {
            // Stored because the confirmation callback receives only the popup result.
            removeIndex = index;
            this.Screen.ShowQuestion(null, "Do you want to remove this contact?", new MessageWindowManager.PopupCallback(this.OnRemoveConfirmed));
        }

        private void OnRemoveConfirmed(MessageWindowManager.PopupResult result)
        {
            // Any answer other than Confirmed leaves the contact list unchanged.
            if (result != MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }
            if (contacts == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            if (contacts.GetContact(removeIndex) == null)
            {
                return;
            }
            contacts.RemoveContact(removeIndex);
            contacts.SaveContacts();
            // The table and its buttons are rebuilt from the current list, so row indices bound to
            // buttons match the contacts after the removal.
            this.ApplyData(null);
        }

        public void Close()
        {
            // Only a ContactManager created by this screen is dropped; one supplied from outside
            // is kept.
            if (ownsContacts)
            {
                contacts = null;
                ownsContacts = false;
            }
            this.Screen.GoBack();
            if (closeCallback != null)
            {
                // Reports whether the mailer recorded a send, then clears the callback so it
                // cannot fire again.
                closeCallback(RecommendMailer.WasSent());
                closeCallback = null;
            }
        }
    }
}
