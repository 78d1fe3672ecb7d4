/*
 * Runs the desktop player selection screen; on phones and tablets ApplyData opens the
 * UserSelectKey screen instead. It offers continuing with the last player, creating, loading or
 * importing a player, choosing a language, and quitting. It also owns the backdrop textures, title
 * layout, language flag and language selector that the other user screens call into. Loading uses
 * a frame countdown: SelectUser hides the buttons and sets m_LoadCountdown to 4, HandleEvent
 * counts it down once per foreground draw, and Update calls LoadSelectedUser at zero, so the
 * loading label is drawn before the load runs. Import lists .usr files in a shared group container
 * folder, may show a notice, then copies or converts the chosen file into the local player path.
 */
using System;
using System.Collections.Generic;
using App;
using App.Friends;
using Core;
using Engine;
using Foundation;
using Hud;

namespace Screens
{
// -------------------------------------------------------------------------------------------------

/// <summary>
/// User selection screen on Mac, for builds of this game which use our proprietary
/// multiple user system.
/// </summary>
public class UserSelectionScreen : DeckGenerator.MainMenuScreen2
{
// -------------------------------------------------------------------------------------------------

private const string SharedGroupId = "YOUR_TEAM_ID.CommonFiles";

private SplashScreen2 m_Modules;
private UserManager m_UserManager;
private UserMenu m_UserScreens;
/// <summary>
/// Country code from TryGetLastUser; DrawContinueFlag draws its flag on the continue button.
/// </summary>
private string m_LastUserCountryCode;
/// <summary>
/// Foreground frames left before LoadSelectedUser runs; null when no load is pending.
/// </summary>
private int? m_LoadCountdown;
/// <summary>
/// When true, Update opens the language selector once no popup is showing.
/// </summary>
private bool? m_LanguagePending;
/// <summary>
/// Update does nothing until this time passes; it is set one second ahead after a language change.
/// </summary>
private DateTime? m_ResumeTime;
private PictureManager m_MainBackdropSet;
private ManagedTexture m_MainBackdrop;
private ManagedTexture m_TextBackdrop;
private PictureManager m_TextBackdropSet;
/// <summary>
/// Player name chosen by SelectUser and read by LoadSelectedUser.
/// </summary>
private string m_SelectUser;
/// <summary>
/// Shared folder found by BeginImport; CompleteImport builds the source file path from it.
/// </summary>
private string m_PlayerRoot;
/// <summary>
/// File names offered in the import list; cleared once an import attempt reads them.
/// </summary>
private List<string> m_ImportUsers;
/// <summary>
/// Row chosen in the import list popup.
/// </summary>
private IntHolder m_ImportUsersResponse;
private ImportCallback m_ImportUserFilesCallback;
/// <summary>
/// Language row chosen in the language popup, applied in OnLanguageConfirmed.
/// </summary>
private IntHolder m_LanguageChoice;
/// <summary>
/// Invoked once after a confirmed language change, then cleared.
/// </summary>
private VoidCallback m_LanguageDoneCallback;

public UserSelectionScreen(MessageWindowManager windows, ScreenHost host, UserMenu userScreens) :
    base(windows, host)
{
    Log2.Assert(userScreens != null, "No user screens");

    m_UserScreens = userScreens;
    m_Modules = userScreens.GetModules();
    m_UserManager = m_Modules.GameModule;

    // Backdrops start empty; RefreshBackdrops fills them on demand, and ResetBackdrops releases
    // them.
    m_MainBackdropSet = new PictureManager(ScreenLayouts);
    m_MainBackdrop = new ManagedTexture(ScreenLayouts, null, false);
    m_TextBackdrop = new ManagedTexture(ScreenLayouts, null, false);
    m_TextBackdropSet = new PictureManager(ScreenLayouts);
}

/// <summary>
/// Returns whether the specified window manager currently shows one of the user screens.
/// </summary>
public bool IsAcceptedState( MessageWindowManager windows )
{
    // A null manager is reported and counts as not accepted.
    if (windows == null)
    {
        Log2.ReportIncorrectParameters(null);
        return false;
    }

    // Accepted screens are the five user-related keys checked below.
    if (windows.GetScreen() == UserMenu.UserSelectKey) { return true; }
    if (windows.GetScreen() == UserMenu.UserKey) { return true; }
    if (windows.GetScreen() == UserMenu.LoadKey) { return true; }
    if (windows.GetScreen() == UserMenu.NewKey) { return true; }
    if (windows.GetScreen() == CountryFlagMap.CountryTag) { return true; }

    return false;
}

/// <summary>Function overridden from the base screen.</summary>
public override void ApplyData( object data )
{
    // Phones and tablets use the other selection screen, so nothing below runs there.
    if (PlatformDetector.IsPhoneOrTablet())
    {
        Screen.OpenScreen(UserMenu.UserSelectKey, null);
        return;
    }

    // Cancels any countdown left from an earlier selection.
    m_LoadCountdown = null;
    AlwaysLoadLabel?.SetChecked2(false, false);

    // The load progress label surrounds the continue button.
    if (ContinueButton != null)
    {
        ContinueButton.SetDrawCallback(new Control.DrawHandler(DrawContinueFlag), 0);
        Dimension buttonArea = ContinueButton.GetBounds();
        if (LoadProgressLabel != null)
        {
            // Grows the label by m on each side around the button; a button at (100, 200, 200, 40)
            // gives a label at (99, 199, 202, 42).
            float m = 1f;
            LoadProgressLabel.SetBounds(buttonArea.X - m, buttonArea.Y - m,
                    buttonArea.W + m + m, buttonArea.H + m + m);
        }
        else
        {
            Log2.Error("No load progress button.");
        }
    }
    else
    {
        Log2.Error("No continue button.");
    }

    // Get button label stuff.
    string lastUser = null;
    bool alwaysLoad = false;
    UserSelectScreen users = m_UserScreens.GetLoadPanel();
    if (users != null)
    {
        users.RefreshUsers();
    }
    else
    {
        Log2.Error("No ulCC.");
    }
    if (LoadButton != null)
    {
        LoadButton.SetVisible(!PlatformDetector.IsWebHosted());
        // Loading is possible only when at least one player exists.
        LoadButton.SetEnabled(users != null && users.GetUserCount() > 0);
    }
    else
    {
        Log2.Error("No manage button");
    }
    if (users != null)
    {
        // With a last user, the continue button reads "Continue Player: " followed by the stored
        // name, and the always-load box appears beside it.
        if (users.TryGetLastUser(out alwaysLoad, out m_LastUserCountryCode))
        {
            lastUser = m_Modules.Settings.Resolution.LastUserLoaded;

            if (ContinueButton != null)
            {
                ContinueButton.SetTextNoLookup(LanguageManager.FetchTextOrDefault("Users_ContinuePlayer", "Continue Player", false)?.ToString() + ": " + lastUser);
                ContinueButton.Show();
            }
            // Always load button - shown together with the continue button if there is a last user.
            if (AlwaysLoadLabel != null)
            {
                AlwaysLoadLabel.Show();
            }
            else
            {
                Log2.Error("No always load button");
            }
        }
        else
        {
            if (ContinueButton != null)
            {
                ContinueButton.SetTextObject(LanguageManager.FetchTextOrDefault("Users_ContinuePlayer", "Continue User", false));
                ContinueButton.Hide();
                // When the hidden continue button would be first in its parent, the default focus
                // moves to the new player button.
                if (ContinueButton.IsParentsFirstChild())
                {
                    // Focus on the "new user" button.
                    NewButton?.SetDefault();
                }
            }
            if (AlwaysLoadLabel != null)
            {
                AlwaysLoadLabel.Hide();
            }
            else
            {
                Log2.Error("No always load button");
            }
        }
        if (PlatformDetector.IsPhoneOrTablet() && users.GetUserCount() == 0)
        {
            // Push the button down a bit if it is the only one, for easier tapping with the thumb.
            NewButton.SetBounds(120f, 400f, 400f, 40f);
        }
    }
    // New user label.
    if (NewButton != null)
    {
        NewButton.SetTextObject(LanguageManager.FetchTextOrDefault("Users_New", "New Player", false));
    }

    // Starts the splash animation, if enabled, before the backdrops are laid out.
    StartSplash();

    // The secondary image is allowed when configured to show, or when it is centred and more than
    // one language exists.
    if (m_Modules.ModuleConfig.ShowSecondary || m_Modules.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1)
    {
        m_Modules.LoadingScreen?.CanShow();
    }
    RefreshBackdrops();

    ApplyScreenLayout(TitlePicture, false);
    PlaceLanguageFlag(Screen, LanguageFlagButton);

    if (LoadProgressLabel != null)
    {
        LoadProgressLabel.Hide();
    }
    if (DeviceButton != null)
    {
        DeviceButton.Hide();
    }

    // Import player button.
    if (ImportButton != null)
    {
        // Import is offered only when a user root path is set. It takes the device button's bounds
        // when that button is not shown, as it was just hidden above.
        if (StringExtensions.IsNotNullOrEmpty(m_UserManager.rootPath))
        {
            if (DeviceButton != null && !DeviceButton.IsShown())
            {
                Dimension deviceArea = DeviceButton.GetBounds();
                ImportButton.SetBounds(in deviceArea);
            }
        }
        else
        {
            ImportButton.Hide();
        }
    }
    else
    {
        Log2.Error("No import button");
    }

    // A required licence blocks auto-load; its dialog is shown at the end of this method.
    if (m_Modules.Settings.NeedsLicense())
    {
        alwaysLoad = false;
    }
    // When languages are centred and none is saved yet, auto-load is cancelled and Update shows
    // the language selector first.
    if (m_Modules.ModuleConfig.SecondaryCentered && StringExtensions.IsNullOrEmpty(m_Modules.Settings.Resolution.LanguageName))
    {
        alwaysLoad = false;
        m_LanguagePending = true;
    }

    // Load the last user straight away if requested.
    if (StringExtensions.IsNotNullOrEmpty(lastUser) & alwaysLoad)
    {
        // Starts loading straight away; otherwise the always-load box is cleared.
        SelectUser(lastUser);
    }
    else
    {
        AlwaysLoadLabel?.SetChecked2(false, false);
    }

    if (m_Modules.Settings.NeedsLicense())
    {
        m_Modules.Settings.ShowLicenseDialog(Screen);
    }
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Show the splash animation in the middle of the free screen area.
/// </summary>
private void StartSplash()
{
    // Runs only when the splash is not already running and animation is configured.
    if (m_UserScreens.userManager.IsRunning() || !m_Modules.ModuleConfig.SecondaryAnimated)
    {
        return;
    }

    m_UserScreens.userManager.ShowTransition(null, SplashScreen2.SplashPaths.SplashTtxPath, null, null,
        0f, 0f, null, null, null, this);

    // The splash is centred on x = 320 and vertically between the title's bottom and the
    // always-load box. With fitX 1, a title ending at 80 and the box at 400, avg is 240 and the
    // area is (200, 120, 240, 240).
    float w = 240f * ScreenLayouts.ViewportManager.fitX;
    float h = 240f;
    float y1 = 0f;
    float y2 = 480f;
    if (TitlePicture != null)
    {
        y1 = TitlePicture.Bounds.Y + TitlePicture.Bounds.H;
    }
    if (AlwaysLoadLabel != null)
    {
        y2 = AlwaysLoadLabel.Bounds.Y;
    }
    float avg = ((y2 - y1) / 2f) + y1;

    m_UserScreens.userManager.SetLayout(320f - (w / 2f), avg - (h / 2f), w, h, true);
    m_UserScreens.userManager.Start();
    m_UserScreens.userManager.Finish();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Select a user. Show progress to the user until the user is loaded.
/// </summary>
private void SelectUser(string userName)
{
    // An empty name is reported and nothing changes.
    if (StringExtensions.IsNullOrEmpty(userName))
    {
        Log2.ReportIncorrectParameters(null);
        return;
    }

    // Stored for LoadSelectedUser, which runs after the countdown.
    m_SelectUser = userName;

    // Hides every control so nothing can be clicked while loading; the always-load box is checked
    // before it is hidden.
    LoadButton?.Hide();
    ExitButton?.Hide();
    DeviceButton?.Hide();
    NewButton?.Hide();
    ContinueButton?.Hide();
    AlwaysLoadLabel?.SetChecked2(true, false);
    AlwaysLoadLabel?.Hide();
    LanguageFlagButton?.Hide();
    ImportButton?.Hide();

    if (!PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.Finish();
    }

    // Frames to wait before loading.
    m_LoadCountdown = 4;

    if (LoadProgressLabel != null)
    {
        LoadProgressLabel.Show();
        // Shows the progress label with the player's name while the countdown runs.
        SetLoadingLabel(LoadProgressLabel, m_SelectUser);
    }
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Now load the selected user.
/// </summary>
private void LoadSelectedUser()
{
    // Reached only through the countdown; an empty name is an internal error.
    if (StringExtensions.IsNullOrEmpty(m_SelectUser))
    {
        Log2.ReportInternalError(null);
        return;
    }

    string userFile;
    bool loadUser, newUser;
    User resultUser;
    // On failure the stored last user is cleared and the buttons are restored; the continue button
    // stays hidden.
    if (!m_UserManager.LoadUser(m_SelectUser, null, false, out userFile,
            out loadUser, out newUser, out resultUser))
    {
        // Couldn't load the user, restore the screen.
        m_Modules.Settings.SetLastUser(null, false, false);
        LoadProgressLabel?.Hide();
        ExitButton?.Show();
        NewButton?.Show();
        ContinueButton?.Hide();
        LoadButton?.SetVisible(!PlatformDetector.IsWebHosted());
        LoadButton?.SetEnabled((m_UserScreens.GetLoadPanel()?.GetUserCount() > 0));
        LanguageFlagButton?.SetVisible(m_Modules.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1);
        return;
    }

    // Else, all is well.
    m_UserScreens.InvokeCallback(resultUser, newUser, false);
    m_UserScreens.userManager.Stop();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Show the loading text for the specified user on a control,
/// using the text system for translation.
/// </summary>
public static void SetLoadingLabel(Control label, string userName)
{
    // Static, so other screens can show the same loading text; a null label is reported and
    // ignored.
    if (label == null)
    {
        Log2.ReportIncorrectParameters(null);
        return;
    }

    // Uses the translated token when it exists, otherwise an English fallback that includes the
    // name.
    if (StringExtensions.IsNotNullOrEmpty(userName))
    {
        string s;
        if (LanguageManager.HasToken("Users_LoadingPlayer"))
        {
            s = LanguageManager.FormatToken("Users_LoadingPlayer", userName);
        }
        else
        {
            s = "Loading player " + userName + "...";
        }
        label.SetTextNoLookup(s);
        return;
    }

    // Without a name, a generic loading text is shown.
    Log2.Warn("No user name.");
    label.SetTextNoLookup("Loading...");
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Import a player file from the shared group folder.
/// </summary>
public void BeginImport(ImportCallback callback)
{
    // Without a shared folder the import ends with a message.
    m_PlayerRoot = GetSharedFolder();
    if (StringExtensions.IsNullOrEmpty(m_PlayerRoot))
    {
        Screen.ShowMessage("Cannot find any player to import.");
        return;
    }

    m_ImportUserFilesCallback = callback;
    string outError;
    // Lists entries with the "usr" extension; a null result means the listing failed, and its
    // error text is shown.
    m_ImportUsers = DirectoryLister.ListEntries(m_PlayerRoot, new string[] { "usr" }, out outError);
    if (m_ImportUsers == null)
    {
        Screen.ShowError("Could not import player (" + outError + ")");
        return;
    }
    // An empty list is cleared so no stale names are kept.
    if (m_ImportUsers.Count == 0)
    {
        Screen.ShowMessage("No players found to import.");
        m_ImportUsers = null;
        return;
    }

    // The list popup writes the chosen row here and calls OnImportSelected when it closes.
    m_ImportUsersResponse = new IntHolder(0);
    Screen.ShowList("Select a Player to Import", null, m_ImportUsers.Count, -1, 300f, 300f,
        new MessageWindowManager.AutoplayCallback(GetImportName), true, true, m_ImportUsersResponse,
        null, null, new MessageWindowManager.PopupCallback(OnImportSelected));
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// A player to import was chosen. Show the notice first, if there is one.
/// </summary>
private void OnImportSelected( MessageWindowManager.PopupResult result )
{
    // The default result value ends the import without doing anything.
    if (result == default(MessageWindowManager.PopupResult))
    {
        return;
    }

    // When a backup path is set, its text is shown as a question first; OnImportNoticeClosed
    // continues only on confirmation.
    if (StringExtensions.IsNotNullOrEmpty(m_UserManager.backupPath))
    {
        Screen.ShowQuestion(null, m_UserManager.backupPath, new MessageWindowManager.PopupCallback(OnImportNoticeClosed));
        return;
    }

    CompleteImport();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Copy (or convert) the chosen player file into the local players.
/// </summary>
private void CompleteImport()
{
    // Checks the chosen row against the list, and clears the list on error.
    if (m_ImportUsersResponse.GetValue() < 0 || m_ImportUsers == null || m_ImportUsersResponse.GetValue() >= m_ImportUsers.Count)
    {
        Log2.ReportInternalError(null);
        m_ImportUsers = null;
        return;
    }
    string name = m_ImportUsers[m_ImportUsersResponse.GetValue()];
    // The list is cleared before copying, so each list serves one import attempt.
    m_ImportUsers = null;

    // Only ".usr" files are accepted; the next lines strip those four characters, so "Ann.usr"
    // becomes player "Ann".
    if (!name.EndsWith(".usr"))
    {
        Log2.Error("Bad user file name: " + name);
        return;
    }

    string fileFrom = m_PlayerRoot + "/" + name;
    string playerName = name.Substring(0, name.Length - 4);
    // Local path for that player name, where the import is written.
    string localFile = m_UserManager.GetUserFilePath(playerName, null, false, false);

    // An existing local player is never overwritten; the message asks the user to delete it first.
    if (DataFile.FileExists(localFile, false))
    {
        Screen.ShowMessage("A player of that name already exists.\n\nTo import the player, you need to delete the local player first.\nYou can do this in the \"Load Player\" screen.");
        return;
    }
    // Else, the player does not exist locally, we can import it.

    // Optionally we can convert it.
    if (m_UserManager.userCreate != null)
    {
        if (!m_UserManager.userCreate.Invoke(ScreenLayouts, m_Modules, m_UserManager, m_UserManager.encryptor, fileFrom, localFile))
        {
            Screen.ShowError("The conversion of the player file failed.");
            return;
        }
    }
    else if (!DataFile.CopyFile( fileFrom, localFile, true ))
    {
        Screen.ShowError( "The player file could not be copied." );
        return;
    }

    // Notifies the caller, which is ApplyData on both screens, so the lists refresh.
    m_ImportUserFilesCallback?.Invoke(null);
    Screen.ShowMessage( "The player '" + playerName + "' was imported sucessfully." );
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Gets the shared players folder inside the group container on Mac.
/// </summary>
private string GetSharedFolder()
{
    // The shared folder name comes from the user root path; without it there is no folder.
    if (StringExtensions.IsNullOrEmpty(m_UserManager.rootPath))
    {
        Log2.ReportInternalError(null);
        return null;
    }

    try
    {
        NSFileManager fm = NSFileManager.DefaultManager;
        // Looks up the group container for the shared group id; a null URL means it is
        // unavailable.
        NSUrl src = fm.GetContainerUrl(SharedGroupId);
        if (src == null)
        {
            Log2.Error("Could not get group url.");
            return null;
        }

        string dir = src.Path + "/" + m_UserManager.rootPath;

        // Check it is a folder.
        bool destinationIsFolder = false;
        // FileExists also reports whether the path is a directory through destinationIsFolder.
        if (!fm.FileExists(dir, ref destinationIsFolder))
        {
            Log2.DebugMessage("Shared folder does not exist.");
            return null;
        }
        // A plain file in place of the folder is removed, errors from the removal are ignored, and
        // null is returned.
        if (!destinationIsFolder)
        {
            Log2.Error("Shared folder is not a folder.");
            try
            {
                NSError error;
                fm.Remove(dir, out error);
            }
            catch (Exception)
            {
            }
            return null;
        }

        // A second check through the game's own file layer; the path is returned only if that also
        // sees a directory.
        if (!DataFile.DirectoryExists(dir, false))
        {
            Log2.Error("Shared folder directory does not appear to exist.");
            return null;
        }
        return dir;
    }
    catch (Exception ex)
    {
        Log2.LogException(ex, null);
        return null;
    }
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Show the flag of the current language on the language button, or hide the button.
/// </summary>
public void PlaceLanguageFlag( MessageWindowManager windows, Control button )
{
    if (windows == null || button == null)
    {
        return;
    }

    // The flag button shows only when languages are centred and more than one exists; otherwise it
    // is hidden.
    if (m_Modules.ModuleConfig.SecondaryCentered && LanguageManager.GetLanguageCount() > 1)
    {
        button.Show();
        // When the current flag is known, the button gets the flag texture and region, padded so
        // the flag is centred. A 64×40 button with a 48×32 flag gets margins of 8 and 4.
        int index = m_Modules.LoadingScreen.GetIndexByCode(LanguageManager.GetCurrentFlagCode(), false);
        if (index >= 0)
        {
            TexCoords coords;
            m_Modules.LoadingScreen.GetFlagTexCoords(index, out coords);
            Size flagSize;
            float scale;
            m_Modules.LoadingScreen.ComputeFlagSize(button.GetBounds().Extent, true, out flagSize, out scale);
            button.SetImage(m_Modules.LoadingScreen.GetFlagTexture(), (sbyte)0);
            button.SetTexCoords(in coords);
            float marginX = (button.GetBounds().W - flagSize.W) / 2f;
            float marginY = (button.GetBounds().H - flagSize.H) / 2f;
            button.SetPadding(marginX, marginY, marginX, marginY);
            return;
        }
        // An unknown flag code leaves the button visible but without an image.
        button.ClearImage();
        return;
    }

    button.Hide();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Draws the flag of the last user on the continue button.
/// </summary>
private void DrawContinueFlag( Control control, in Dimension area, TextureButtonManager.ButtonState2 state, int index )
{
    // Without a last user country code, no flag is drawn.
    if (StringExtensions.IsNullOrEmpty(m_LastUserCountryCode))
    {
        return;
    }

    if (PlatformDetector.IsPhoneOrTablet())
    {
        if (control != null)
        {
            control.EndClip();
        }
        m_Modules.LoadingScreen.DrawFlagAfterLabel(m_Modules.LoadingScreen.GetIndexByCode(m_LastUserCountryCode, true), in area, false);
        return;
    }

    // Clipping is ended so the flag can draw after the label outside the button's clip, then the
    // scissor is restored.
    control.EndClip();
    m_Modules.LoadingScreen.DrawFlagAfterLabel(m_Modules.LoadingScreen.GetIndexByCode(m_LastUserCountryCode, true), in area, false);
    control.ApplyScissor();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Load the backdrop images, if not loaded yet.
/// </summary>
public bool RefreshBackdrops()
{
    m_Modules.RegisterPathResolver(null);

    // Each backdrop loads only once: images while they have no texture, sprite sets while they
    // have no sets. The anchor setting chooses between centred images and end-anchored sprite
    // sets.
    if (m_Modules.ModuleConfig.PrimaryAnchor == SplashScreen2.SplashAnchor.Center
        && m_Modules.ResolveItemPath(SplashScreen2.SplashItem.None) != null
        && !m_MainBackdrop.HasTexture())
    {
        if (m_Modules.ModuleConfig.ShowPrimary)
        {
            string path = m_Modules.ResolveItemPath(SplashScreen2.SplashItem.None);
            if (path != null)
            {
                ManagedTexture.TextureAlphaMode alphaMode;
                if (m_Modules.ModuleConfig.SecondaryCentered)
                {
                    // Use a language specific image if there is one.
                    string flag = LanguageManager.GetCurrentFlagCode();
                    if (StringExtensions.IsNotNullOrEmpty(flag))
                    {
                        string extension = PathUtil.GetExtension(path, true);
                        string stem = PathUtil.GetPathWithoutExtension(path, false);
                        string localised = stem + "_" + flag + "." + extension;
                        if (DataFile.FileExists(localised, false))
                        {
                            path = localised;
                        }
                    }
                }
                // JPEG and BMP images have no alpha channel, so they use MaxChannel; other formats
                // require alpha.
                alphaMode = ManagedTexture.TextureAlphaMode.RequireAlpha;
                if (ManagedTexture.GetImageFormat(path, ManagedTexture.ImageFormat.Unknown) == ManagedTexture.ImageFormat.Jpg
                    || ManagedTexture.GetImageFormat(path, ManagedTexture.ImageFormat.Unknown) == ManagedTexture.ImageFormat.Bmp)
                {
                    alphaMode = ManagedTexture.TextureAlphaMode.MaxChannel;
                }
                m_MainBackdrop.LoadImage(path, true, alphaMode);
            }
        }
        else
        {
            // With the primary image hidden, the path is still loaded, with no alpha handling.
            m_MainBackdrop.LoadImage(m_Modules.ResolveItemPath(SplashScreen2.SplashItem.None), false, ManagedTexture.TextureAlphaMode.None);
        }
    }
    // The sprite set is built only if loading the file succeeded.
    if (m_Modules.ModuleConfig.PrimaryAnchor == SplashScreen2.SplashAnchor.End
        && m_Modules.ResolveItemPath(SplashScreen2.SplashItem.Background) != null
        && m_MainBackdropSet.GetSetCount() <= 0
        && m_MainBackdropSet.LoadFromFile(null, m_Modules.ResolveItemPath(SplashScreen2.SplashItem.Background), false))
    {
        m_MainBackdropSet.CreateGraphics();
    }
    if (m_Modules.ModuleConfig.SecondaryAnchor == SplashScreen2.SplashAnchor.Center
        && m_Modules.ResolveItemPath(SplashScreen2.SplashItem.GgTextPng) != null
        && !m_TextBackdrop.HasTexture())
    {
        m_TextBackdrop.LoadImage(m_Modules.ResolveItemPath(SplashScreen2.SplashItem.GgTextPng), false, ManagedTexture.TextureAlphaMode.None);
    }
    if (m_Modules.ModuleConfig.SecondaryAnchor == SplashScreen2.SplashAnchor.End
        && m_Modules.ResolveItemPath(SplashScreen2.SplashItem.GgTextTtx) != null
        && m_TextBackdropSet.GetSetCount() <= 0
        && m_TextBackdropSet.LoadFromFile(null, m_Modules.ResolveItemPath(SplashScreen2.SplashItem.GgTextTtx), false))
    {
        m_TextBackdropSet.CreateGraphics();
    }
    // Animated splash textures are loaded only off phones and tablets.
    if (m_Modules.ModuleConfig.SecondaryAnimated && !PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.LoadTextures();
    }
    return true;
}

/// <summary>
/// Accessor function.
/// </summary>
public ManagedTexture GetMainBackdrop()
{
    return m_MainBackdrop;
}

/// <summary>
/// Accessor function.
/// </summary>
public PictureManager GetSecondaryBackdrop()
{
    return m_TextBackdropSet;
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Set the backdrop and the title area of a screen.
/// </summary>
public void ApplyScreenLayout( Control control, bool keepArea )
{
    if (control == null)
    {
        return;
    }

    // A single image is preferred over the sprite set; with neither, the control stays without an
    // image.
    control.ClearImage();
    if (m_MainBackdrop.HasTexture())
    {
        control.SetImage(m_MainBackdrop, (sbyte)0);
    }
    else if (m_MainBackdropSet.GetSetCount() > 0)
    {
        control.SetSprite(m_MainBackdropSet, true, 1f);
    }

    // An explicit primary size wins; otherwise the default title size is used for the current
    // layout.
    if (m_Modules.ModuleConfig.PrimarySize.W > 0f && m_Modules.ModuleConfig.PrimarySize.H > 0f)
    {
        control.SetBounds(in m_Modules.ModuleConfig.PrimarySize);
    }
    else
    {
        if (!keepArea)
        {
            Dimension area = new Dimension(110f, 0f, 420f, 80f);
            control.SetBounds(in area);
        }
        // Both arrays are indexed by the layout value, 0 to 4; layout 1, for example, gives a
        // 620×65 title.
        float[] widths = new float[] { 400f, 620f, 400f, 460f, 360f };
        float[] heights = new float[] { 90f, 65f, 90f, 60f, 75f };
        Dimension title = control.GetBounds();
        title.W = widths[(int)ScreenLayouts.GetLayout(AppGame.Layout.Unset)];
        title.H = heights[(int)ScreenLayouts.GetLayout(AppGame.Layout.Unset)];
        if (m_Modules.ModuleConfig.TitleWidthScale > 0d)
        {
            title.W *= (float)m_Modules.ModuleConfig.TitleWidthScale;
        }
        // Height scaling keeps the vertical centre: Y 0, H 90 and scale 2 give centre 45, H 180
        // and Y −45.
        if (m_Modules.ModuleConfig.TitleHeightScale > 0d)
        {
            float centreY = title.Y + title.H / 2f;
            title.H *= (float)m_Modules.ModuleConfig.TitleHeightScale;
            title.Y = centreY - title.H / 2f;
        }
        // Centred on x = 320; a width of 400 gives X 120.
        title.X = 320f - title.W / 2f;
        control.SetBounds(in title);
    }

    if (m_Modules.ModuleConfig.TextureFiltered)
    {
        if (StringExtensions.IsNotNullOrEmpty(m_Modules.ModuleConfig.PrimaryText))
        {
            control.SetPrimaryTexture(m_Modules.ModuleConfig.PrimaryText);
        }
        if (m_Modules.ResolveItemPath(SplashScreen2.SplashItem.Logo) != null)
        {
            control.SetTextNoLookup(m_Modules.ResolveItemPath(SplashScreen2.SplashItem.Logo));
        }
        // The scale is applied only when the X offset is non-zero, and it uses both offset values.
        if (m_Modules.ModuleConfig.PrimaryOffset.X != 0f)
        {
            control.SetScale(m_Modules.ModuleConfig.PrimaryOffset.X, m_Modules.ModuleConfig.PrimaryOffset.Y);
        }
        if (m_Modules.ModuleConfig.PrimaryColour.A > 0f)
        {
            ColourRGBA? tint = m_Modules.ModuleConfig.PrimaryColour;
            control.SetBackground(in tint);
        }
    }
}

/// <summary>
/// Release the backdrop images.
/// </summary>
public void ResetBackdrops()
{
    // Releases all backdrops, and off phones and tablets also unloads the splash textures;
    // RefreshBackdrops loads them again.
    m_MainBackdrop.ReleaseTexture();
    m_MainBackdropSet.DisposeGraphics();
    m_MainBackdropSet.Release();
    m_TextBackdrop.ReleaseTexture();
    m_TextBackdropSet.Release();
    if (!PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.Unload();
    }
}

// -------------------------------------------------------------------------------------------------

/// <summary>Function overridden from the base screen.</summary>
public override void Update()
{
    // Advances the splash animation each frame while this screen is current on desktop.
    if (PlatformDetector.IsDesktopOrUnset() && Screen.GetScreen() == UserMenu.UserKey)
    {
        m_UserScreens.userManager.Update();
    }

    if (m_LanguagePending.HasValue && m_LanguagePending.Value)
    {
        if (!Screen.IsPopupOn())
        {
            ShowLanguageSelector(false, true, null);
            m_LanguagePending = false;
        }
        return;
    }

    // An open popup pauses the resume delay and the load countdown.
    if (Screen.IsPopupOn())
    {
        return;
    }

    // While the resume time lies ahead, no load can start; it is cleared once passed.
    if (m_ResumeTime.HasValue)
    {
        if (DateTime.Now < m_ResumeTime.Value)
        {
            return;
        }
        m_ResumeTime = null;
    }

    // When the countdown reaches zero, it is cleared so the load runs exactly once.
    if (PlatformDetector.IsDesktopOrUnset() && Screen.GetScreen() == UserMenu.UserKey
        && m_LoadCountdown.HasValue && m_LoadCountdown.Value == 0)
    {
        m_LoadCountdown = null;
        LoadSelectedUser();
    }
}

/// <summary>Function overridden from the base screen.</summary>
public override bool Dispatch( Control control, Control.ControlEvent controlEvent )
{
    // Returns true for this screen's controls, and false for any other control.
    if (control == ContinueButton)
    {
        OnContinueClicked();
    }
    else if (control == NewButton)
    {
        OpenManageScreen();
    }
    else if (control == LoadButton)
    {
        OpenLoadScreen();
    }
    else if (control == ImportButton)
    {
        BeginImport(new ImportCallback(ApplyData));
    }
    else if (control == LanguageFlagButton)
    {
        ShowLanguageSelector(true, false, null);
    }
    else if (control == ExitButton)
    {
        OpenOptions();
    }
    else
    {
        return false;
    }

    return true;
}

/// <summary>Function overridden from the base screen.</summary>
public override void HandleEvent( ScreenView view )
{
    // On phones and tablets the default view only clears the colour buffer.
    if (view == default(ScreenView))
    {
        if (PlatformDetector.IsPhoneOrTablet())
        {
            ScreenLayouts.SceneRenderer.ClearColourBuffer();
            return;
        }
    }
    else if (view == ScreenView.Foreground)
    {
        // Each foreground draw paints the splash and lowers the load countdown by one, down to
        // zero.
        if (!PlatformDetector.IsPhoneOrTablet() && Screen.GetScreen() == UserMenu.UserKey)
        {
            m_UserScreens.userManager.Draw(0);
        }
        if (m_LoadCountdown.HasValue && m_LoadCountdown.Value > 0)
        {
            m_LoadCountdown = m_LoadCountdown.Value - 1;
        }
    }
}

/// <summary>
/// Show the new user screen.
/// </summary>
public void OpenManageScreen()
{
    // Off phones and tablets the splash is stopped before leaving the screen.
    if (!PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.Stop();
    }
    Screen.OpenScreen(UserMenu.NewKey, null);
}

/// <summary>
/// Continue with the last user.
/// </summary>
public void OnContinueClicked()
{
    string name = m_Modules.Settings.Resolution.LastUserLoaded;
    // A checked always-load box saves the name with auto-load on before loading.
    if (AlwaysLoadLabel != null && AlwaysLoadLabel.IsChecked())
    {
        m_Modules.Settings.SetLastUser(name, true, false);
    }
    SelectUser(name);
}

/// <summary>
/// Show the load user screen.
/// </summary>
public void OpenLoadScreen()
{
    // Opens the load screen only off phones and tablets, stopping the splash first.
    if (!PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.Stop();
        Screen.OpenScreen(UserMenu.LoadKey, null);
    }
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Show the language selection popup.
/// </summary>
public void ShowLanguageSelector(bool canCancel = true, bool useLocalCountry = false, VoidCallback onDone = null)
{
    // The popup starts on the validated current language.
    m_LanguageDoneCallback = onDone;
    m_LanguageChoice = new IntHolder(LanguageManager.ValidateCurrentLanguage());

    if (useLocalCountry)
    {
        // When requested, the row matching the local country's language is preselected; the loop
        // keeps the last match.
        if (m_Modules?.LoadingScreen != null
            && StringExtensions.IsNotNullOrEmpty(m_Modules.LoadingScreen.GetLocalCountryCode()))
        {
            // Preselect the language of the local country.
            string language = LanguageManager.GetLanguageForCountryCode(m_Modules?.LoadingScreen?.GetLocalCountryCode());
            if (StringExtensions.IsNotNullOrEmpty(language))
            {
                for (int i = 0; i < LanguageManager.GetLanguageCount(); i++)
                {
                    if (StringExtensions.EqualsNullSafe(LanguageManager.GetLanguageId(i), language))
                    {
                        m_LanguageChoice.SetValue(i);
                    }
                }
            }
        }
    }

    // The height fits one button per language plus 10, with 100 as the fallback; a button height
    // of 30 and 5 languages give 160.
    float height = 100f;
    MessageWindowManager.WindowLayout slot = Screen.GetSlot();
    if (slot != null)
    {
        height = slot.ButtonHeight * LanguageManager.GetLanguageCount() + 10f;
    }
    // The popup width is indexed by the layout value.
    int[] widths = new int[] { 200, 350, 250, 250, 200 };
    Screen.ShowList(LanguageManager.FetchTextOrDefault("Users_SelectALanguage", "Select a language", false)?.GetKey(), null,
        LanguageManager.GetLanguageCount(), -1, widths[(int)ScreenLayouts.GetLayout(AppGame.Layout.Unset)], height,
        new MessageWindowManager.AutoplayCallback(GetLanguageName), true, canCancel, m_LanguageChoice,
        new MessageWindowManager.ChoiceCallback(OnLanguageChosen), null,
        new MessageWindowManager.PopupCallback(OnLanguageConfirmed));

    // The list is adjusted after it opens: left-aligned text with a flag drawn on each row.
    Control list = Screen.GetPopupList();
    if (list == null)
    {
        return;
    }
    list.SetAlignment(TextRenderer.HorizontalAlignment.Left);
    list.SetRenderer(new Control.DrawCallback(DrawLanguageFlag));
    if (PlatformDetector.IsDesktopOrUnset())
    {
        // On the desktop user screen the popup is translucent, aligned to the bottom, and focused.
        if (Screen.GetScreens()?.CurrentState() == UserMenu.UserKey)
        {
            list.GetWindow()?.SetOverrideAlpha(0.7f);
            list.GetWindow()?.AlignToBottom(0f);
            Screen.AutoFocus();
        }
    }
    // On legacy devices or while dragging, the list flags are set and a button is focused.
    if (PlatformDetector.IsLegacyDevice() || Screen.IsDragging2())
    {
        list.SetFlags(true, true);
        list.Controller.FocusButton(list, default(int?));
    }
}

/// <summary>
/// Returns the name to show for a language in the list.
/// </summary>
private string GetLanguageName( int index, Control list )
{
    // Languages that do not use the Latin alphabet show their id instead of a display name.
    if (!LanguageManager.UsesLatinAlphabet(index))
    {
        return LanguageManager.GetLanguageId(index);
    }
    return LanguageManager.GetLanguageDisplayName(index);
}

/// <summary>
/// A language was chosen in the list.
/// </summary>
private void OnLanguageChosen( int index )
{
    // On legacy devices, while dragging, or on phones and tablets, a tap confirms the popup at
    // once.
    m_LanguageChoice.SetValue(index);
    if (PlatformDetector.IsLegacyDevice() || Screen.IsDragging2() || PlatformDetector.IsPhoneOrTablet())
    {
        Screen.ConfirmPopup();
    }
}

/// <summary>
/// Draws the flag of a language in the list.
/// </summary>
private void DrawLanguageFlag( Control control, in Dimension area, TextureButtonManager.ButtonState2 state, int index )
{
    if (control == null)
    {
        return;
    }
    if (m_Modules == null || m_Modules.LoadingScreen == null)
    {
        return;
    }

    // Draws the language's flag at the right side of its row, when that row has bounds.
    if (index >= 0)
    {
        Dimension? rowArea = control.GetItemBounds(index);
        if (rowArea.HasValue)
        {
            CountryFlagMap flags = m_Modules.LoadingScreen;
            int flagIndex = m_Modules.LoadingScreen.GetIndexByCode(LanguageManager.GetLanguageFlagCode(index), false);
            Dimension rect = rowArea.Value;
            flags.DrawFlagInsideRight(flagIndex, in rect, false);
        }
    }
}

/// <summary>
/// The language popup was closed, apply the chosen language.
/// </summary>
private void OnLanguageConfirmed( MessageWindowManager.PopupResult result )
{
    // Only a confirmed choice changes anything.
    if (result != MessageWindowManager.PopupResult.Confirmed)
    {
        return;
    }
    if (Screen == null || !Screen.IsOpen())
    {
        Log2.ReportInternalError(null);
        return;
    }

    Screen.EndPopup();
    // Switching between Latin and non-Latin alphabets reloads the font, through stateChanged when
    // set, otherwise by loading the font and reloading the canvas.
    bool wasLatin = LanguageManager.CurrentUsesLatinAlphabet();
    LanguageManager.SelectLanguageByIndex(m_LanguageChoice.GetValue());
    // Backdrops are released and reloaded so a language-specific title image is picked up.
    ResetBackdrops();
    RefreshBackdrops();
    if (LanguageManager.CurrentUsesLatinAlphabet() != wasLatin)
    {
        if (m_UserManager?.stateChanged != null)
        {
            m_UserManager.stateChanged.Invoke();
        }
        else
        {
            ScreenLayouts.LoadFontFromPath(LanguageManager.GetCurrentFlagCode());
            ScreenLayouts?.ReloadCanvas();
        }
    }
    Screen.Draw();

    // Saving the language id makes LanguageName non-empty, so ApplyData no longer asks for a
    // language.
    if (m_Modules?.Settings != null)
    {
        m_Modules.Settings.Resolution.LanguageName = LanguageManager.GetCurrentLanguageId();
        m_Modules.Settings.Resolution.LanguageWasSet = true;
        m_Modules.Settings.SaveSettings(false);
    }

    // On the visible desktop user screen, Update is paused for one second and the screen is
    // rebuilt; otherwise the screens are flushed.
    if (PlatformDetector.IsDesktopOrUnset()
        && (Screen.GetScreens()?.IsVisible() ?? false)
        && Screen.GetScreens()?.CurrentState() == UserMenu.UserKey)
    {
        m_ResumeTime = DateTime.Now.AddSeconds(1d);
        ApplyData(null);
    }
    else
    {
        Screen.GetScreens().Flush();
    }

    // The callback is cleared before it is invoked, so it runs at most once per selection.
    VoidCallback callback = m_LanguageDoneCallback;
    m_LanguageDoneCallback = null;
    if (callback == null)
    {
        return;
    }
    callback.Invoke();
}

// -------------------------------------------------------------------------------------------------

/// <summary>
/// Leave the game.
/// </summary>
public void OpenOptions()
{
    // Quits only off phones and tablets, after stopping the splash.
    if (!PlatformDetector.IsPhoneOrTablet())
    {
        m_UserScreens.userManager.Stop();
        DesktopHelper.QuitGame(ScreenLayouts, 0, null);
    }
}

/// <summary>
/// Returns the name to display for a player in the import list.
/// </summary>
private string GetImportName( int index, Control list )
{
    // Drops the four-character ".usr" suffix for display.
    return m_ImportUsers[ index ].Substring( 0, m_ImportUsers[ index ].Length - 4 );
}

/// <summary>
/// Continue the import once the notice was confirmed.
/// </summary>
private void OnImportNoticeClosed( MessageWindowManager.PopupResult result )
{
    if (result == MessageWindowManager.PopupResult.Confirmed)
    {
        CompleteImport();
    }
}

/// <summary>
/// Completion callback for imports; ApplyData matches it, so a screen can rebuild itself
/// afterwards.
/// </summary>
public delegate void ImportCallback(object state);

public delegate void VoidCallback();
}
}
