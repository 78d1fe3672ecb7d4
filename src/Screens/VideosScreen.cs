/*
 * Lists recorded videos of the selected type in a one-column table and plays the chosen one
 * through the tutorial player. The selected type and whether an upgrade video was viewed are
 * stored in the game options; selectedRows remembers the chosen row for each type, so that
 * ApplyData can restore it. Selecting a row updates the info and upgrade buttons, and the records
 * loaded for the list are cleared again when a video finishes or the screen closes.
 */
using App;
using Hud;
using Core;
using DeckGenerator;
using Solitaire;
using Engine;

namespace Screens
{
public class VideosScreen : DeckGenerator.VideosScreen
{
    private readonly GameSession2 game;
    /// <summary>
    /// Remembered selected row for each video type index, with -1 meaning none. Four slots cover
    /// the two types, or three on phones and tablets.
    /// </summary>
    private readonly int[] selectedRows;
    private readonly StringHolder textHolder;

    public VideosScreen(GameSession2 game, ScreenHost host) : base(host)
    {
        this.game = game;

        selectedRows = new int[4];

        for (int index = 0; index < 4; index++) {
            selectedRows[index] = -1;
        }

        textHolder = new StringHolder(null);
    }

    public override void HandleEvent(ScreenView view)
    {
    }

    /// <summary>
    /// Resets the clicked-video flag, hides the editing and test buttons, clamps the stored type
    /// and rebuilds the list. It then reselects and scrolls to the row last chosen for that type.
    /// </summary>
    public override void ApplyData(object data)
    {
        game.GetOptions(false).ClickedVideoButton = 0;

        if (RenameButton != null) {
            RenameButton.Hide();
        }

        if (DeleteButton != null) {
            DeleteButton.Hide();
        }

        if (TestButton != null) {
            TestButton.Hide();
        }

        if (TestAllButton != null) {
            TestAllButton.Hide();
        }

        if (MakeTutButton != null) {
            MakeTutButton.Hide();
        }

        if (MakeSampleButton != null) {
            MakeSampleButton.Hide();
        }

        TypeButton.SetLocalizedItems(2, "Videos_TypeList");

        int typeCount = 2;

        if (PlatformDetector.IsPhoneOrTablet()) {
            ++typeCount;
        }

        // Phones and tablets allow three types and other platforms two, so any out-of-range stored
        // type becomes 0. For example, type 2 is kept on a tablet but reset on desktop.
        if (game.GetOptions(false).VideosType < 0 || game.GetOptions(false).VideosType >= typeCount) {
            game.GetOptions(false).VideosType = 0;
        }

        TypeButton.SetValueWithCallback<sbyte>(game.GetOptions(false).VideosType, new Control.IndexChangedCallback(OnVideoTypeChanged), false);

        RefreshVideoPanel();

        if (VideosButton != null) {
            if (selectedRows[game.GetOptions(false).VideosType] >= 0) {
                VideosButton.SelectRow(selectedRows[game.GetOptions(false).VideosType], 1, true, 0);
                VideosButton.ScrollToSelected();
            }
        }
    }

    public void UpdateVideoList()
    {
        // The stored type is cast to the SaveLocation whose records are loaded. The records load
        // even when there is no table.
        game.GetScreenMode().LoadRecords((RecordingPlayer.SaveLocation) (int) game.GetOptions(false).VideosType, false);

        if (VideosButton == null) {
            return;
        }
        VideosButton.SetStyleFlags(false,
            true,
            false,
            true,
            (sbyte) 0,
            false,
            0.0F);

        VideosButton.SetMetrics(false,
            0.0F,
            0.0F,
            0.0F,
            true,
            -1,
            -1,
            true,
            1.0F,
            true,
            -1);

        VideosButton.SetColumnCount(1);
        VideosButton.SetHeadingVisible(true);
        VideosButton.SetSizeMode(TableView.SizeMode.Roomy, null);

        // One row is added per loaded record. A null record still gets a row, but with no text.
        for (int row = 0; row < game.GetScreenMode().RecordCount(); row++) {
            VideosButton.AddRow();

            RecordingPlayer.SetupOptions option = game.GetScreenMode().GetRecord(row);

            if (option != null) {
                VideosButton.SetCellText(row, 0, option.Description);
            }
        }

        VideosButton.SetColumnAlignment(0, TextRenderer.HorizontalAlignment.Left);

        if (InfoButton != null) {
            InfoButton.Hide();
        }
        if (UpgradeButton != null) {
            UpgradeButton.Hide();
        }
    }

    /// <summary>
    /// Returns true when the control was handled. The hide button closes the screen, ViewButton
    /// plays the selection, table events update the buttons, and the type selector reloads the
    /// list.
    /// </summary>
    public override bool Dispatch(Control control, Control.ControlEvent controlEvent)
    {
        if (MainWindow != null && MainWindow.IsHideButton(control)) {
            CloseVideos();
        } else if (control == ViewButton) {
            PlaySelectedVideo();
        } else if (control == VideosButton) {
            UpdateVideoButtons(controlEvent, 0, 0);
        } else if (control == TypeButton) {
            RefreshVideoPanel();
        } else if (control == UpgradeButton) {
            OpenTutorials();
        } else {
            return false;
        }

        return true;
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Returns the selected record and its index, or null with index -1. When exactly one record
    /// exists it counts as selected even if no row is highlighted.
    /// </summary>
    private RecordingPlayer.SetupOptions GetSelectedVideo(out int index)
    {
        index = -1;

        if (VideosButton == null) {
            return null;
        }

        int row = VideosButton.GetFirstSelectedRow();

        if (game.GetScreenMode().RecordCount() == 1) {
            row = 0;
        }

        if (row < 0 || row >= game.GetScreenMode().RecordCount()) {
            return null;
        }

        index = row;
        return game.GetScreenMode().GetRecord(row);
    }

    private RecordingPlayer.SetupOptions GetSelectedVideo()
    {
        return GetSelectedVideo(out int index);
    }

    /// <summary>
    /// For type 0, after reloading the list, shows the info text about more tutorials and keeps the
    /// upgrade button hidden.
    /// </summary>
    public void RefreshVideoPanel()
    {
        UpdateVideoList();

        if (game.GetOptions(false).VideosType == 0) {
            if (InfoButton != null) {
                InfoButton.SetTextObject(LanguageManager.FetchText("Videos_MoreTutorialsAvailable"));
                InfoButton.Show();
            }

            if (UpgradeButton != null) {
                UpgradeButton.Hide();
            }
        }
    }

    /// <summary>
    /// Called for table events. It hides both buttons, then shows info text for the selected video,
    /// and then records the selected row for the current type.
    /// </summary>
    public void UpdateVideoButtons(Control.ControlEvent controlEvent, int x, int y)
    {
        if (InfoButton == null || UpgradeButton == null) {
            return;
        }

        InfoButton.Hide();
        UpgradeButton.Hide();

        RecordingPlayer.SetupOptions option = GetSelectedVideo();

        if (option == null) {
            return;
        }

        // A video with this fixed game code shows share text instead of upgrade text.
        if (StringExtensions.EqualsNullSafe(option.GameCode, "ALGP")) {
            InfoButton.SetTextObject(LanguageManager.FetchText("Tutorials_Share"));
            InfoButton.Show();
        }
        else if (!game.GetGameRules().HasGameCodeName(option.GameCode) && game.GetOptions(false).VideosViewedUpgradeVideo) {
            // Upgrade text and the upgrade button appear only for a game code the rules don't
            // have, and only after an upgrade video has been viewed. The wording differs on phones
            // and tablets.
            if (PlatformDetector.IsPhoneOrTablet()) {
                InfoButton.SetTextObject(LanguageManager.FetchText("Videos_NeedToUpgradeGame_Mobile"));
                InfoButton.Show();
                UpgradeButton.SetTextObject(LanguageManager.FetchText("Videos_UpgradeButton_Mobile"));
            } else {
                InfoButton.SetTextObject(LanguageManager.FetchText("Videos_NeedToUpgradeGame_Normal"));
                InfoButton.Show();
                UpgradeButton.SetTextObject(LanguageManager.FetchText("Videos_UpgradeButton_Normal"));
            }

            UpgradeButton.Show();
        }

        int typeCount = 2;

        if (PlatformDetector.IsPhoneOrTablet()) {
            ++typeCount;
        }

        // The row is remembered only for a valid type index, so the array is never indexed out of
        // range.
        if (VideosButton != null && game.GetOptions(false).VideosType >= 0 &&
                game.GetOptions(false).VideosType < typeCount) {
            selectedRows[(int) game.GetOptions(false).VideosType] = VideosButton.GetFirstSelectedRow();
        }
    }

    /// <summary>
    /// With no selection, shows a toast for 1.5 seconds. Otherwise it exits any running player and
    /// sets up playback from the menu, showing a message if setup fails.
    /// </summary>
    public void PlaySelectedVideo()
    {
        RecordingPlayer.SetupOptions option = GetSelectedVideo();

        if (option == null) {
            Screen.ShowToast((string)null,
                LanguageManager.FetchText("Videos_SelectAVideoFirst")?.GetKey(), 1.5, false);

            return;
        }

        // Playing a video for a game the rules don't have sets the flag that later enables the
        // upgrade prompts.
        if (!game.GetGameRules().HasGameCodeName(option.GameCode)) {
            game.GetOptions(false).VideosViewedUpgradeVideo = true;
        }

        game.GetTutorial().ExitPlayer(false);

        if (!game.GetTutorial().Setup(option, RecordingPlayer.StartFrom.Menu, new RecordingPlayer.SetupCompleted(OnVideoFinished))) {
            Screen.ShowMessage("Could not load video");
            return;
        }
    }

    /// <summary>
    /// When playback completes, the loaded records are cleared and the player screen opens.
    /// </summary>
    public void OnVideoFinished()
    {
        game.GetScreenMode().ClearRecords();
        Screen.OpenScreen(App.Friends.MainMenuScreen2.PlayerScreen, null);
    }

    public void OpenTutorials()
    {
        game.GetScreens(false).GetFinishPanel().Open();
    }

    /// <summary>
    /// Opens the default screen, then clears the loaded records.
    /// </summary>
    public void CloseVideos()
    {
        Screen.OpenScreen(game.GetDefaultScreen(), null);
        game.GetScreenMode().ClearRecords();
    }

    /// <summary>
    /// Stores the type selector's choice, which the list reads on its next refresh.
    /// </summary>
    private void OnVideoTypeChanged(Control control)
    {
        game.GetOptions(false).VideosType = control.GetChoiceSByte();
    }
}

}
