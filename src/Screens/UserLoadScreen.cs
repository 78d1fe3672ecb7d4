/*
 * Lists the saved players and lets the user load, create, import or delete one, and can also load
 * the last player automatically. ApplyData rebuilds the list and buttons from the UserMenu's load
 * panel and preselects the last loaded player. When auto-load is wanted, it sets ReloadAt a
 * quarter second ahead and calls SetBusy(true). Update moves LoadState from 1 to 2 once that time
 * passes, copies the last user into UserToLoad, and loads it on the next frame through LoadUser. A
 * failed automatic load leaves LoadState at 3, which stops ApplyData from scheduling it again.
 * Deletion runs through two popups that share m_DeleteUsers.
 */
using System;
using App;
using App.Friends;
using Core;
using Engine;

namespace Screens
{
// ----------------------------------------------------------------------------------------------

/// <summary>
/// The user load and management screen.
/// </summary>
public class UserLoadScreen : DeckGenerator.UserSelectScreen
{
// ----------------------------------------------------------------------------------------------

private SplashScreen2 m_Modules;
/// <summary>
/// Game module user manager used to load and delete players; its userCreate hook decides whether
/// the import button is visible.
/// </summary>
private UserManager m_ResList;
private UserMenu m_UserScreens;
/// <summary>
/// Holds the row chosen in the delete list popup; the popup writes it, and OnDeleteSelected and
/// OnDeleteConfirmed read it.
/// </summary>
private IntHolder m_DeleteUsers;
/// <summary>
/// 0 after SetBusy(false), OnNewUser, OnExit or OnUserSelected; 1 after SetBusy(true); 2 while
/// Update runs the delayed automatic load; 3 once that load failed. SetBusy never overwrites 3, and
/// ApplyData skips auto-load at 3.
/// </summary>
public sbyte LoadState;
/// <summary>
/// Time at which the delayed automatic load becomes due; Update only acts on it while LoadState is
/// 1.
/// </summary>
public DateTime? ReloadAt;
/// <summary>
/// Name that Update consumes and clears on its next call; set by OnUserSelected or by the delayed
/// automatic load.
/// </summary>
public string UserToLoad;
/// <summary>
/// Receives the second output of TryGetLastUser each time ApplyData runs.
/// </summary>
public string FirstUserName;
/// <summary>
/// When true, Update opens the language selector as soon as no popup is showing, and does nothing
/// else that frame.
/// </summary>
private bool? m_ResetLanguage;

public UserLoadScreen(MessageWindowManager windows, ScreenHost host, UserMenu userScreens) :
    base(windows, host)
{
    Log2.Assert(userScreens != null, "No user screens");
    m_UserScreens = userScreens;
    m_Modules = userScreens.GetModules();
    m_ResList = m_Modules.GameModule;
    LoadState = 0;
    ReloadAt = null;
    FirstUserName = null;
}

/// <summary>
/// Accessor function.
/// </summary>
public UserMenu GetScreens()
{
    return m_UserScreens;
}

/// <summary>
/// Accessor function.
/// </summary>
public AppGame GetLayout()
{
    return CurrentDisplay;
}

/// <summary>Function overridden from the base screen.</summary>
public override void ApplyData( object data )
{
    // The load panel owns the player list; it is refreshed first so every count and name read
    // below matches it.
    UserSelectScreen rList = m_UserScreens.GetLoadPanel();
    // Re-enables the controls and resets LoadState to 0, unless an automatic load already failed
    // (3).
    SetBusy( false );

    // Set up the list.
    rList.RefreshUsers();
    PlayerPanel.SetItems(rList.GetUserCount(), -1, new MessageWindowManager.AutoplayCallback(GetUserItemName));
    PlayerPanel.SetRenderer(new Control.DrawCallback(DrawUserItem));
    // With zero players the list and delete button are disabled, and the always-load box is
    // hidden.
    PlayerPanel.SetEnabled(rList.GetUserCount() >= 1);
    NewButton.Enable();
    DeleteButton.SetEnabled(rList.GetUserCount() >= 1);
    if (AlwaysLoadButton != null)
    {
        AlwaysLoadButton.SetVisible(rList.GetUserCount() >= 1);
    }

    // Set the backdrop.
    m_UserScreens.GetUserPanel().RefreshBackdrops();
    m_UserScreens.GetUserPanel().ApplyScreenLayout(TitlePicture, false );
    m_UserScreens.GetUserPanel().PlaceLanguageFlag(Screen, LangFlagButton);

    string userTable = null;
    SplashScreen2 modules = m_UserScreens.GetModules();
    if (modules != null)
    {
        if (modules.ModuleConfig != null)
        {
            // The secondary image is allowed when configured to show, or when it is centred and
            // more than one language exists.
            if (modules.ModuleConfig.ShowSecondary || (m_Modules.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1))
            {
                // Show background image.
                modules.LoadingScreen?.CanShow();
            }
        }
        if (modules.Settings != null)
        {
            // Name of the last loaded player, used only to preselect its row below.
            userTable = modules.Settings.Resolution.LastUserLoaded;
        }
    }

    bool newUser = false;
    bool loadUser = false;
    // Succeeds when a last user exists; loadUser reports whether it should load automatically, and
    // newUser here only records that success.
    if (rList.TryGetLastUser(out loadUser, out FirstUserName))
    {
        newUser = true;
        if (StringExtensions.IsNotNullOrEmpty(userTable))
        {
            int toTable = -1;
            // The loop keeps the last matching index; with players "Ann" and "Bob" and a stored
            // name of "Bob", toTable ends at 1.
            for (int i = 0; i < rList.GetUserCount(); i++)
            {
                if (StringExtensions.EqualsNullSafe(rList.GetUserName(i), userTable))
                {
                    toTable = i;
                }
            }

            if (toTable >= 0)
            {
                // Selects and scrolls to the last loaded player so it is visible.
                PlayerPanel.Select(toTable, (sbyte)0, (sbyte)0);
                PlayerPanel.CenterOnSelection();
            }
        }
    }
    // When languages are centred and none has been chosen yet, auto-load is cancelled and Update
    // shows the language selector first.
    if (m_Modules.ModuleConfig.SecondaryCentered && StringExtensions.IsNullOrEmpty(m_Modules.Settings.Resolution.LanguageName))
    {
        loadUser = false;
        m_ResetLanguage = true;
    }

    if (DeviceButton != null)
    {
        DeviceButton.Hide();
    }

    ImportButton.SetVisible(m_ResList.userCreate != null);

    // Load the last user automatically if requested.
    if (newUser & loadUser && LoadState != 3)
    {
        // Auto-load requires a last user, the auto-load flag, and no earlier failure (LoadState
        // 3).
        m_UserScreens.userManager?.Finish();

        // Schedules the load a quarter second ahead; SetBusy(true) then sets LoadState to 1, which
        // Update waits for.
        m_DelayedSwitchPlayerTime();
        SetBusy(true);
    }

    if ( NewButton != null )
    {
        NewButton.SetTextObject( LanguageManager.FetchTextOrDefault("Users_New", "New Player", false) );
    }
}

private void m_DelayedSwitchPlayerTime()
{
    // Local clock time; for example, a call at 10.00 s on the clock yields a due time of 10.25 s.
    ReloadAt = DateTime.Now.AddSeconds(0.25);
}

/// <summary>Function overridden from the base screen.</summary>
public override void Update()
{
    // A pending language choice takes priority over any load, so the language is set before a
    // player loads.
    if (m_ResetLanguage.HasValue && m_ResetLanguage.Value)
    {
        if (!Screen.IsPopupOn())
        {
            m_UserScreens.GetUserPanel().ShowLanguageSelector(false, true, null);
            m_ResetLanguage = false;
        }
        return;
    }

    // The delayed load fires only in state 1, after the due time, and with a stored last user
    // name. It returns here so the actual load happens on the next call.
    if (LoadState == 1 && ReloadAt.HasValue && DateTime.Now >= ReloadAt.Value
        && m_Modules != null && m_Modules.Settings != null
        && StringExtensions.IsNotNullOrEmpty(m_Modules.Settings.Resolution.LastUserLoaded))
    {
        LoadState = 2;
        UserToLoad = m_Modules.Settings.Resolution.LastUserLoaded;
        return;
    }
    if (UserToLoad != null)
    {
        string name = UserToLoad;
        UserToLoad = null;
        // The name is cleared before loading, so a failure is not retried on the next frame.
        if (!LoadUser(name))
        {
            Log2.Error("Could not load user.");
            // Only the automatic load is marked as failed; a manual selection stays at 0, so it
            // can be chosen again.
            if (LoadState == 2)
            {
                LoadState = 3;
            }
            // Rebuilds the screen; SetBusy(false) inside it now keeps LoadState at 3.
            ApplyData(null);
            if (!Screen.IsPopupOn())
            {
                Screen.ShowError("Could not load user.");
            }
        }
    }
}

/// <summary>
/// Load a player.
/// </summary>
private bool LoadUser(string name)
{
    bool isLoaded = false;
    // The always-load checkbox state is passed on as the auto-load flag when the last user is
    // saved.
    if (AlwaysLoadButton != null && AlwaysLoadButton.IsChecked())
    {
        isLoaded = true;
    }

    Screen.ShowBusy(null, LanguageManager.FetchText("Common_Loading")?.GetKey());
    string userTable;
    bool loadUser, newUser;
    User resultUser;
    // On failure the message is shown here and false is returned, so Update also logs the error.
    if (!m_ResList.LoadUser(name, null, false, out userTable, out loadUser, out newUser,
            out resultUser))
    {
        Screen.ShowMessage("Error", "Unable to load user.");
        return false;
    }

    // Hands the loaded user and its new-user flag to the menu's callback.
    m_UserScreens.InvokeCallback(resultUser, newUser, false);
    if (m_Modules != null && m_Modules.Settings != null)
    {
        // Settings are written only when the player changed or the always-load box is checked.
        if (m_Modules.Settings.Resolution.LastUserLoaded != name || isLoaded)
        {
            m_Modules.Settings.SetLastUser(resultUser.GetName(), isLoaded, false);
        }
    }

    m_UserScreens.userManager?.Stop();
    return true;
}

// ----------------------------------------------------------------------------------------------

/// <summary>Function overridden from the base screen.</summary>
public override void HandleEvent( ScreenView view )
{
}

/// <summary>
/// Enable or disable the controls while a player is being loaded.
/// </summary>
private void SetBusy( bool busy )
{
    NewButton?.SetEnabled(!busy);
    DeleteButton?.SetEnabled(!busy);
    PlayerPanel?.SetEnabled(!busy);
    AlwaysLoadButton?.SetVisible(!busy);
    // The language flag is shown only when not busy, languages are centred, and there is more than
    // one language.
    LangFlagButton?.SetVisible(!busy && m_Modules.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1);
    SelectText?.SetTextObject(LanguageManager.FetchTextOrDefault("Users_SelectPlayer", "Select Player", false));

    // While busy, the title text becomes a loading message that uses the stored last user name,
    // falling back to a plain English string when the token is missing.
    if (busy)
    {
        SplashScreen2 modules = m_UserScreens.GetModules();
        string lastUser = null;
        if (modules != null && modules.Settings != null)
        {
            lastUser = modules.Settings.Resolution.LastUserLoaded;
        }
        if (StringExtensions.IsNotNullOrEmpty(lastUser))
        {
            string s;
            if (LanguageManager.HasToken("Users_LoadingPlayer"))
            {
                s = LanguageManager.FormatToken("Users_LoadingPlayer", lastUser);
            }
            else
            {
                s = "Loading player " + lastUser + "...";
            }
            SelectText?.SetTextNoLookup(s);
        }
        else
        {
            SelectText?.SetTextNoLookup("Loading...");
        }
    }

    // State 3 is sticky here; otherwise busy maps to 1 and idle maps to 0.
    if (LoadState != 3)
    {
        if (busy)
        {
            LoadState = 1;
        }
        else
        {
            LoadState = 0;
        }
    }

    if (AlwaysLoadButton != null)
    {
        // The always-load box mirrors the busy flag.
        AlwaysLoadButton.SetChecked2(busy, false);
    }
}

/// <summary>
/// Draws a player entry of the list.
/// </summary>
private void DrawUserItem( Control control, in Dimension area, TextureButtonManager.ButtonState2 state, int index )
{
    m_UserScreens.GetLoadPanel().DrawUserItem(control, in area, state, index);
}

/// <summary>Function overridden from the base screen.</summary>
public override bool Dispatch( Control control, Control.ControlEvent controlEvent )
{
    // Returns true when the control belongs to this screen, and false so other handlers can take
    // any other control.
    if (control == PlayerPanel)
    {
        OnUserSelected();
    }
    else if (control == DeleteButton)
    {
        OnDeleteUser();
    }
    else if (control == NewButton)
    {
        OnNewUser();
    }
    else if (control == ImportButton)
    {
        OnImport();
    }
    else if (control == ExitButton)
    {
        OnExit();
    }
    else if (control == LangFlagButton)
    {
        m_UserScreens.GetUserPanel().ShowLanguageSelector(true, false, null);
    }
    else
    {
        return false;
    }

    return true;
}

/// <summary>
/// Create a new player.
/// </summary>
private void OnNewUser()
{
    LoadState = 0;
    Screen.OpenScreen(UserMenu.NewKey, null);
}

/// <summary>
/// Import a player from the shared folder.
/// </summary>
private void OnImport()
{
    // ApplyData is passed as the completion callback, so the list rebuilds after a successful
    // import.
    m_UserScreens.GetUserPanel().BeginImport(new UserSelectionScreen.ImportCallback(ApplyData));
}

/// <summary>
/// Leave the game.
/// </summary>
private void OnExit()
{
    LoadState = 0;
    m_UserScreens.userManager?.Stop();
    DesktopHelper.QuitGame(CurrentDisplay, 0, null);
}

/// <summary>
/// Returns the name to display for a player in the list.
/// </summary>
private string GetUserItemName( int index, Control list )
{
    return m_UserScreens.GetLoadPanel().GetUserDisplayName(index);
}

/// <summary>
/// Load the player selected in the list.
/// </summary>
private void OnUserSelected()
{
    if (PlayerPanel == null)
    {
        return;
    }

    UserSelectScreen rList = GetScreens().GetLoadPanel();
    LoadState = 0;
    int index = PlayerPanel.GetSelectedIndex();
    // Ignores an empty selection (-1) or an index beyond the current player count.
    if (index < 0 || index >= rList.GetUserCount())
    {
        return;
    }
    // The load itself runs in the next Update call.
    UserToLoad = rList.GetUserName(index);
}

/// <summary>
/// Delete selected player.
/// </summary>
private void OnDeleteUser()
{
    SetBusy( false );

    // A fresh holder starting at 0 receives the row chosen in the list popup.
    m_DeleteUsers = new IntHolder(0);

    float sizeWidth, sizeHeight;
    // The portrait layout uses a wider dialog: 560×300 instead of 400×300.
    if (CurrentDisplay.IsPortraitNow())
    {
        sizeWidth = 560f;
        sizeHeight = 300f;
    }
    else
    {
        sizeWidth = 400f;
        sizeHeight = 300f;
    }

    UserSelectScreen rList = GetScreens().GetLoadPanel();
    // Choosing a row calls OnDeleteSelected; closing the popup calls OnDeleteClosed, which
    // rebuilds the screen.
    Screen.ShowList(LanguageManager.FetchTextOrDefault("Users_DeleteSelect", "Select User to Delete", false)?.GetKey(),
        null, rList.GetUserCount(), -1, sizeWidth, sizeHeight,
        new MessageWindowManager.AutoplayCallback(GetUserItemName), false, true, m_DeleteUsers,
        new MessageWindowManager.ChoiceCallback(OnDeleteSelected), null,
        new MessageWindowManager.PopupCallback(OnDeleteClosed));
}

// ----------------------------------------------------------------------------------------------

/// <summary>
/// A player to delete was chosen, ask if you are sure.
/// </summary>
private void OnDeleteSelected( int index )
{
    // Popup callbacks can arrive after the screen has closed; in that case nothing is done.
    if (Screen == null || !Screen.IsOpen())
    {
        Log2.ReportInternalError(null);
        return;
    }

    SetBusy( false );
    Screen.EndPopup();

    UserSelectScreen rList = GetScreens().GetLoadPanel();
    // The index is checked again against the current count, because the list could have changed
    // while the popup was open.
    if (m_DeleteUsers == null || m_DeleteUsers.GetValue() < 0 || m_DeleteUsers.GetValue() >= rList.GetUserCount())
    {
        return;
    }

    Screen.ShowQuestion(LanguageManager.FetchTextOrDefault("UserLoad_Delete", "Delete User", false)?.GetKey(),
        LanguageManager.FetchTextOrDefault("UserLoad_Confirm", "Are you sure you want to delete this user?", false)?.GetKey(),
        new MessageWindowManager.PopupCallback(OnDeleteConfirmed));
}

/// <summary>
/// Delete the player once confirmed.
/// </summary>
private void OnDeleteConfirmed( MessageWindowManager.PopupResult result )
{
    if (Screen == null || !Screen.IsOpen())
    {
        Log2.ReportInternalError(null);
        return;
    }

    SetBusy( false );

    // Only an explicit confirmation deletes; any other result just leaves the controls re-enabled.
    if (result != MessageWindowManager.PopupResult.Confirmed)
    {
        return;
    }

    UserSelectScreen rList = GetScreens().GetLoadPanel();
    if (m_DeleteUsers == null || m_DeleteUsers.GetValue() < 0 || m_DeleteUsers.GetValue() >= rList.GetUserCount())
    {
        return;
    }

    string name = rList.GetUserName(m_DeleteUsers.GetValue());
    // Deletes by name, then ApplyData rebuilds the list and button states.
    m_ResList.DeleteUser(name, false);

    ApplyData(null);
}

/// <summary>
/// The delete popup was closed, refresh the screen.
/// </summary>
private void OnDeleteClosed( MessageWindowManager.PopupResult result )
{
    ApplyData(null);
}
}
}
