/*
 * Presents a file or folder picker on top of controls created elsewhere: a title, a path label, a
 * column of shortcuts (standard folders, "/" and volumes), a scrolling entry list, OK and Cancel,
 * an image preview and an optional edit button. Callers bind the controls with SetupButtons2, set
 * options, then call Show, which builds the shortcut list and runs ListDirectory to fill entries
 * from currentDir. List clicks go through OnEntryClicked, OnEntryActivated and ActivateSelection,
 * which either navigate (changing currentDir, pushing a history index and relisting) or choose a
 * file and report it through the handlers with userData. GoUp pops that history to reselect the
 * folder just left, and rootDir limits how far up navigation can go. Edit mode adds six action
 * buttons; a move or copy is staged in transferList and carried out by Paste from another folder.
 * UpdatePreview must be called repeatedly to advance the preview load, and Close drops every
 * control reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Engine;
using Hud;
using Microsoft.Xna.Framework;

namespace App.Friends
{
    //
    // Window that asks user to select a file or directory
    //
    public class FileDialog
    {
        /// <summary>
        /// Source of the scaler and of the portrait check used for row heights and the edit-mode
        /// button layout.
        /// </summary>
        private AppGame game;
        /// <summary>
        /// Scale helper taken from the game; its inverseScale converts design sizes when
        /// scaleToScreen is on, and its CheckDevice result gates double clicks.
        /// </summary>
        private ScreenScaler scaler;
        /// <summary>
        /// Upper bound for paths accepted by SetStartDir and SetRootDir, and for file names tested
        /// against the extension filter in ListDirectory.
        /// </summary>
        public const int MaxPathLength = 1024;
        /// <summary>
        /// Capacity of rootLabels; Show stops adding volume shortcuts once rootCount reaches it.
        /// </summary>
        public const int MaxButtons = 30;
        /// <summary>
        /// Capacity of history; deeper navigation is still counted in historyDepth but records no
        /// index.
        /// </summary>
        public const int MaxHistory = 20;
        public const int ActionIndex0 = 0;
        public const int ActionIndex1 = 1;
        public const int ActionIndex2 = 2;
        public const int ActionIndex3 = 3;
        public const int ActionIndex4 = 4;
        public const int ActionIndex5 = 5;
        public const int ActionIndex6 = 6;
        /// <summary>
        /// Set true at the end of a successful Show and false by Close; IsShowing and UpdatePreview
        /// read it.
        /// </summary>
        private bool isOn;
        /// <summary>
        /// Host of the files control, taken in SetupButtons2; used for questions, prompts, toasts,
        /// progress and the desktop size. Show fails while it is null.
        /// </summary>
        private MessageWindowManager messageManager;
        private string title;
        /// <summary>
        /// Directory being listed, kept without a trailing separator so that appending "/" and a
        /// name gives a single separator in every built path.
        /// </summary>
        private string currentDir;
        /// <summary>
        /// Upper limit for navigation; an empty string means no limit. GoUp never climbs above it,
        /// and the parent link is hidden when currentDir equals it.
        /// </summary>
        private string rootDir;
        private bool editEnabled;
        private DialogActionHandler dialogActionHandler;
        private NavigationHandler navigationHandler;
        private FileSelectedHandler fileSelectedHandler;
        private EditModeHandler editModeHandler;
        private FileOperationHandler fileOperationHandler;
        /// <summary>
        /// True while the edit button shows Done; clicks then only update the action buttons and
        /// rows use the edit palette.
        /// </summary>
        private bool inEditMode;
        /// <summary>
        /// 0 when nothing is staged, 1 for a staged copy, 2 for a staged move; Paste and the paste
        /// button's enabled state read it.
        /// </summary>
        private sbyte transferMode;
        /// <summary>
        /// Set after the first paste, so later move or copy staging shows a short toast instead of
        /// the full instructions.
        /// </summary>
        private bool transferHintShown;
        /// <summary>
        /// Index into entries of the chosen file, or -1 for none; ListDirectory also uses it as a
        /// running counter while building the list.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Number of valid entries, kept in step with entries by ListDirectory and ClearEntries;
        /// every index check in this class uses it as the bound.
        /// </summary>
        private int entryCount;
        /// <summary>
        /// List geometry from Show: listTop and listBottom are the list control's vertical edges
        /// and listRowHeight their distance divided by visibleRows, at least 1.
        /// </summary>
        private float listTop;
        private float listBottom;
        private float listRowHeight;
        /// <summary>
        /// Same geometry for the roots column, set in Show only when a roots control exists.
        /// </summary>
        private float rootsTop;
        private float rootsBottom;
        private float rootsRowHeight;
        /// <summary>
        /// Number of filled rootLabels slots; "/" and volumes follow the standard folders.
        /// </summary>
        private int rootCount;
        /// <summary>
        /// Index of each standard-folder shortcut in rootLabels, or -1 when its platform check left
        /// it out; Show rebuilds all four each time.
        /// </summary>
        private int desktopRoot;
        private int documentsRoot;
        private int downloadsRoot;
        private int photosRoot;
        /// <summary>
        /// Index of the "/" shortcut, which follows the standard folders and precedes any volumes.
        /// </summary>
        private int slashRoot;
        /// <summary>
        /// When false, every directory entry including ".." is left out of the list and the roots
        /// column is hidden.
        /// </summary>
        private bool showDirectories;
        /// <summary>
        /// Picks a folder instead of a file: files are left out of the list, OK stays enabled, and
        /// the result is the highlighted or current directory.
        /// </summary>
        private bool folderMode;
        private WindowGroup windowGroup;
        private Window window;
        private Control titleButton;
        private Control pathButton;
        private Control rootsButton;
        private Control filesButton;
        private Control okButton;
        private Control cancelButton;
        private Control previewButton;
        private Control editButton;
        /// <summary>
        /// Edit button bounds saved on entering edit mode, used as the base for placing the action
        /// buttons and restored on leaving; zero width means nothing saved.
        /// </summary>
        private Dimension editButtonBounds;
        /// <summary>
        /// Extensions without the leading dot, or null for no filter; only files are filtered by
        /// them.
        /// </summary>
        private string[] extensions;
        /// <summary>
        /// When true, OnEntryActivated splits activations into the full select path and the lighter
        /// open-or-report path.
        /// </summary>
        private bool doubleClick;
        /// <summary>
        /// Passed to the list control's one-argument multi-select call in Show.
        /// </summary>
        private bool allowSelect;
        private bool showHiddenFiles;
        /// <summary>
        /// Preferred control scale; a positive X makes ApplyScaling apply this scale to every
        /// dialog control.
        /// </summary>
        private float preferredScaleX;
        private float preferredScaleY;
        /// <summary>
        /// Row height used to work out how many rows fit in the list and roots controls; set by
        /// SetRowHeight and clamped to at least 1 in Show.
        /// </summary>
        private float rowHeight;
        /// <summary>
        /// Rows that fit the roots column and the file list, each at least 1 after Show.
        /// </summary>
        private int rootVisibleRows;
        private int visibleRows;
        /// <summary>
        /// Scroll offset applied to the list on each Show; never negative.
        /// </summary>
        private int initialScroll;
        /// <summary>
        /// Number of directories entered since the last shortcut or root jump; may exceed
        /// MaxHistory, and GoUp decrements it.
        /// </summary>
        private int historyDepth;
        /// <summary>
        /// When true, row height, column widths and the preferred scale are multiplied by the
        /// scaler's inverse scale, and controls without a preferred scale are set to auto-fit.
        /// </summary>
        private bool scaleToScreen;
        private bool multiSelect;
        private float rootsWidth;
        private float columnGap;
        /// <summary>
        /// When true rows are tinted by kind and directories show their bare names; when false
        /// directories are wrapped in parentheses.
        /// </summary>
        private bool useColours;
        /// <summary>
        /// Step of the preview loader driven by UpdatePreview: 0 idle, 1 requested, 2 loading, 3
        /// loaded and waiting to be shown.
        /// </summary>
        private sbyte previewState;
        private ManagedTexture previewTexture;
        /// <summary>
        /// Set by SetShowPreview; when true Show installs OnWindowKey as the window's key handler.
        /// </summary>
        private bool keyHandlerEnabled;
        /// <summary>
        /// Opaque object handed back unchanged to the navigation, action, selection and edit-mode
        /// handlers.
        /// </summary>
        private object userData;

        public void SetUserData(object data)
        {
            this.userData = data;
        }

        public object GetUserData()
        {
            return this.userData;
        }

        /// <summary>
        /// Re-reads currentDir and rebuilds the list, which also clears the chosen file.
        /// </summary>
        public void Reload()
        {
            this.ListDirectory();
        }

        /// <summary>
        /// Staged copy or move: element 0 is a marker entry with Kind -1 whose Name holds the
        /// source directory, the rest are the chosen entries. Fewer than two elements means nothing
        /// is staged.
        /// </summary>
        private List<FileEntry> transferList = new List<FileEntry>();
        /// <summary>
        /// Listed entries of currentDir after filtering and sorting; only the first entryCount are
        /// valid.
        /// </summary>
        private List<FileEntry> entries = new List<FileEntry>();
        /// <summary>
        /// Shortcut labels; for standard folders GetRootLabel returns fixed captions instead, while
        /// the "/" and volume labels are also read back as path parts.
        /// </summary>
        private LocalizedText[] rootLabels = new LocalizedText[30];
        /// <summary>
        /// Edit-mode action buttons created by ToggleEdit and removed when it switches edit mode
        /// off; slot i matches case i of RunAction.
        /// </summary>
        private Control[] actionButtons = new Control[6];
        /// <summary>
        /// history[d] holds the list index of the directory entered at depth d, so GoUp can
        /// reselect it after climbing back.
        /// </summary>
        private int[] history = new int[20];
        /// <summary>
        /// Shared text holder for the rename and create-folder prompts; a fresh holder is made
        /// before each prompt and read by the answer callback.
        /// </summary>
        private StringHolder newName = new StringHolder(null);
        /// <summary>
        /// Control ids and captions of the six action buttons, in RunAction order: move, copy,
        /// paste, delete, rename, create folder.
        /// </summary>
        private string[] actionButtonIds = new string[] { "EbCut", "EbCopy", "EbPaste", "EbDelete", "EbRename", "EbNewDir" };
        private string[] actionButtonLabels = new string[] { "Move", "Copy", "Paste", "Delete", "Rename", "Create Dir." };

        /// <summary>
        /// Sets defaults only; no controls are bound until SetupButtons2. Negative standard-root
        /// indices mark them absent, and the column layout call with -1 picks a roots width of 90
        /// and a gap of 5.
        /// </summary>
        public FileDialog(AppGame game)
        {
            this.game = game;
            this.scaler = game.GetGameData();
            this.isOn = false;
            this.messageManager = null;
            this.title = "Select A File";
            this.currentDir = "/";
            this.rootDir = "";
            this.selectedIndex = -1;
            this.entryCount = 0;
            this.listTop = 1f;
            this.listBottom = 1f;
            this.listRowHeight = 1f;
            this.rootsTop = 1f;
            this.rootsBottom = 1f;
            this.rootsRowHeight = 1f;
            this.rootCount = 0;
            this.desktopRoot = -1;
            this.documentsRoot = -1;
            this.downloadsRoot = -1;
            this.photosRoot = -1;
            this.showDirectories = true;
            this.editButtonBounds = new Dimension(0f, 0f, 0f, 0f);
            this.doubleClick = false;
            this.allowSelect = true;
            this.showHiddenFiles = false;
            this.rootVisibleRows = 10;
            this.visibleRows = 10;
            this.initialScroll = 0;
            this.historyDepth = 0;
            this.scaleToScreen = false;
            this.multiSelect = false;
            this.SetColumnLayout(-1f, -1f);
            this.useColours = true;
            this.previewState = 0;
        }

        /// <summary>
        /// Runs Close when the object is collected, resetting settings and dropping control
        /// references.
        /// </summary>
        ~FileDialog()
        {
            this.Close();
        }

        /// <summary>
        /// Binds the dialog to existing controls and must succeed before Show. Only the files
        /// control is required; every other one may be null and each use checks for that.
        /// </summary>
        public bool SetupButtons2(Control titleButton, Control pathButton, Control rootsButton, Control filesButton, Control okButton, Control cancelButton, Control previewButton, Control editButton)
        {
            if (filesButton == null)
            {
                Log2.Error("Must at least have a files button");
                return false;
            }
            Window filesWindow = filesButton.GetWindow();
            // The files control must sit in a window whose group's desktop is owned by the
            // control's own host, because that host becomes messageManager for all later popups.
            if (filesWindow == null || filesWindow.Container == null || filesWindow.Container.desktop == null || filesWindow.Container.desktop.Owner == null || filesWindow.Container.desktop.Owner != filesButton.Host)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            this.messageManager = filesButton.Host;
            this.windowGroup = filesWindow.Container;
            this.window = filesWindow;
            this.titleButton = titleButton;
            this.pathButton = pathButton;
            this.rootsButton = rootsButton;
            this.filesButton = filesButton;
            this.okButton = okButton;
            this.cancelButton = cancelButton;
            this.previewButton = previewButton;
            this.editButton = editButton;
            this.inEditMode = false;
            // Clears any old action buttons; ToggleEdit creates new ones when edit mode is
            // entered.
            for (int i = 0; i < 6; i++)
            {
                this.actionButtons[i] = null;
            }
            // Edit mode becomes available only when an edit button is supplied; this call never
            // sets editEnabled back to false.
            if (this.editButton != null)
            {
                this.editEnabled = true;
            }
            return true;
        }

        public void SetDoubleClick(bool enabled)
        {
            // When a scaler exists and its device check fails, the request is logged and
            // doubleClick keeps its old value.
            if (this.scaler != null && !this.scaler.CheckDevice())
            {
                Log2.Error("Double clicks are not enabled");
                return;
            }
            this.doubleClick = enabled;
        }

        public void SetAllowSelect(bool enabled)
        {
            this.allowSelect = enabled;
        }

        public void SetShowPreview(bool enabled)
        {
            // Sets keyHandlerEnabled, which Show reads to decide whether to install OnWindowKey on
            // the window.
            this.keyHandlerEnabled = enabled;
        }

        //
        // Height of a row in the file list
        // < 0 for auto
        //
        public void SetRowHeight(float height)
        {
            // A positive height is used as given. Show calls this with 0, so the automatic rules
            // below decide the height used there.
            if (height > 0f)
            {
                this.rowHeight = height;
                return;
            }
            // Tablets and phones get fixed heights, smaller in portrait: 30 or 40 on tablets, 50
            // or 60 on phones.
            if (PlatformDetector.IsTabletActive())
            {
                if (this.game.IsPortraitNow())
                {
                    this.rowHeight = 30f;
                    return;
                }
                this.rowHeight = 40f;
                return;
            }
            if (PlatformDetector.IsPhoneActive())
            {
                if (this.game.IsPortraitNow())
                {
                    this.rowHeight = 50f;
                    return;
                }
                this.rowHeight = 60f;
                return;
            }
            // With screen scaling and a positive base height, 30 is converted by the inverse scale
            // and held at least 1; e.g. an inverse scale of 0.5 gives 15. Otherwise 20 is used.
            if (this.scaleToScreen && this.scaler.BaseSize().H > 0)
            {
                this.rowHeight = 30f * this.scaler.inverseScale.Y;
                if (this.rowHeight < 1f)
                {
                    this.rowHeight = 1f;
                    return;
                }
            }
            else
            {
                this.rowHeight = 20f;
            }
        }

        /// <summary>
        /// A negative width or a gap of zero or less picks the defaults 90 and 5; a width of
        /// exactly 0 is kept.
        /// </summary>
        public void SetColumnLayout(float width, float gap)
        {
            if (width >= 0f)
            {
                this.rootsWidth = width;
            }
            else
            {
                this.rootsWidth = 90f;
            }
            if (gap > 0f)
            {
                this.columnGap = gap;
                return;
            }
            this.columnGap = 5f;
        }

        public void SetInitialScroll(int scroll)
        {
            // Negative values become 0.
            if (scroll > 0)
            {
                this.initialScroll = scroll;
                return;
            }
            this.initialScroll = 0;
        }

        public void SetExtensions(string[] newExtensions)
        {
            // Builds a new array, so later changes to the caller's array do not affect filtering;
            // null or empty removes the filter.
            if (newExtensions == null || newExtensions.Length == 0)
            {
                this.extensions = null;
                return;
            }
            this.extensions = new string[newExtensions.Length];
            for (int i = 0; i < newExtensions.Length; i++)
            {
                // Extensions are compared without their dot, so a leading dot is stripped with an
                // error logged, e.g. ".png" becomes "png".
                if (newExtensions[i] != null && newExtensions[i].StartsWith("."))
                {
                    Log2.Error("Not expecting extensions to start with a dot.");
                    this.extensions[i] = newExtensions[i].Substring(1);
                }
                else
                {
                    this.extensions[i] = newExtensions[i];
                }
            }
        }

        public void SetTitle(string newTitle)
        {
            // Empty or null restores the default title; Show pushes the title to the title
            // control.
            if (StringExtensions.IsNotNullOrEmpty(newTitle))
            {
                this.title = newTitle;
                return;
            }
            this.title = "Select A File";
        }

        //
        // Starting dir.
        // If empty/null a standard folder is used (the root dir when none lies under it)
        //
        public void SetStartDir(string dir)
        {
            // A given dir must be at most MaxPathLength long and must exist; otherwise the method
            // calls itself with null and falls back to the standard folders.
            if (StringExtensions.IsNotNullOrEmpty(dir))
            {
                if (dir.Length > MaxPathLength)
                {
                    Log2.Error("dir too long");
                    this.SetStartDir(null);
                    return;
                }
                if (!DataFile.DirectoryExists(dir, false))
                {
                    Log2.Error("directory does not exist: " + dir);
                    this.SetStartDir(null);
                    return;
                }
                this.currentDir = PathUtil.NormalizeTrailingSlash(dir);
            }
            else
            {
                // Standard-folder fallback: desktop, then documents, downloads and photos, each
                // tried only while the previous result is empty or missing and only if its
                // platform check passes.
                this.currentDir = null;
                if (PlatformDetector.HasLocalStorage())
                {
                    this.currentDir = FolderPaths.GetDesktopFolder(true);
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.SupportsAudio())
                    {
                        this.currentDir = FolderPaths.GetDocumentsFolder(true);
                    }
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.SupportsPrinting())
                    {
                        this.currentDir = FolderPaths.GetDownloadsFolder(true);
                    }
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.SupportsClipboard())
                    {
                        this.currentDir = FolderPaths.GetPhotosFolder(true);
                    }
                }
                // A last candidate that does not exist is dropped, leaving currentDir empty.
                if (StringExtensions.IsNotNullOrEmpty(this.currentDir) && !DataFile.DirectoryExists(this.currentDir, false))
                {
                    this.currentDir = null;
                }
                if (StringExtensions.IsNotNullOrEmpty(this.currentDir))
                {
                    this.currentDir = PathUtil.NormalizeTrailingSlash(this.currentDir);
                }
            }
            // With nothing usable, "." is used so the length checks below always see a non-empty
            // string.
            if (StringExtensions.IsNullOrEmpty(this.currentDir))
            {
                Log2.Error("Could not set a start dir.");
                this.currentDir = ".";
            }
            // Strips one trailing separator, e.g. "/data/docs/" becomes "/data/docs".
            int length = this.currentDir.Length;
            if (length > 0 && CharExtensions.IsPathSeparator(this.currentDir[length - 1]))
            {
                this.currentDir = this.currentDir.Substring(0, length - 1);
            }
            // Containment check against rootDir, skipped when it is "/". With the default empty
            // rootDir the length-0 prefix always matches, so nothing is rejected.
            if (!StringExtensions.EqualsNullSafe(this.rootDir, "/"))
            {
                int rootLength = this.rootDir.Length;
                int dirLength = this.currentDir.Length;
                // Fails when currentDir is shorter than rootDir or does not start with it, e.g.
                // rootDir "/data" and currentDir "/docs".
                if (dirLength < rootLength || !StringExtensions.EqualsNullSafe(this.rootDir.Substring(0, rootLength), this.currentDir.Substring(0, rootLength)))
                {
                    bool found = false;
                    string combined = this.rootDir;
                    // Before rejecting, the start dir is tried as a path below the root; a "/" is
                    // inserted only when neither side supplies one, so "/data" with "/docs" and
                    // "/data" with "docs" both give "/data/docs".
                    if (rootLength <= 0 || !CharExtensions.IsPathSeparator(this.rootDir[rootLength - 1]))
                    {
                        if (dirLength <= 0 || !CharExtensions.IsPathSeparator(this.currentDir[0]))
                        {
                            combined += "/";
                        }
                    }
                    combined += this.currentDir;
                    Log2.Info("tmp: [ [" + combined + " ]]");
                    // If the joined path exists, currentDir is accepted as it stands.
                    if (DataFile.DirectoryExists(combined, false))
                    {
                        found = true;
                    }
                    if (!found)
                    {
                        Log2.Error("Start dir < [" + this.currentDir + "] > not under root dir < [" + this.rootDir + "] >");
                        // A given dir falls back to the standard folders; when those are not under
                        // the root either, the root itself is the start.
                        if (StringExtensions.IsNotNullOrEmpty(dir))
                        {
                            this.SetStartDir(null);
                        }
                        else
                        {
                            // A null dir already came from the fallback, so instead of recursing
                            // again the start becomes the root itself, which ends the recursion.
                            this.currentDir = this.rootDir;
                        }
                        return;
                    }
                }
            }
        }

        public bool StartAtDesktop()
        {
            // Returns false without changes when local storage is unavailable. Otherwise the
            // desktop path is run through SetStartDir, which may still replace it with a fallback,
            // and true is returned.
            if (!PlatformDetector.HasLocalStorage())
            {
                Log2.ReportNoAccess(null);
                return false;
            }
            this.currentDir = FolderPaths.GetDesktopFolder(true);
            if (StringExtensions.IsNullOrEmpty(this.currentDir))
            {
                return false;
            }
            this.SetStartDir(this.currentDir);
            return true;
        }

        public bool StartAtDocuments()
        {
            // Same as StartAtDesktop for the documents folder, gated by the SupportsAudio check.
            if (!PlatformDetector.SupportsAudio())
            {
                Log2.ReportNoAccess(null);
                return false;
            }
            this.currentDir = FolderPaths.GetDocumentsFolder(true);
            if (StringExtensions.IsNullOrEmpty(this.currentDir))
            {
                return false;
            }
            this.SetStartDir(this.currentDir);
            return true;
        }

        public void SetShowDirectories(bool show)
        {
            this.showDirectories = show;
        }

        public void SetFolderMode(bool enabled)
        {
            // Also turns double clicks on when the scaler is absent or its device check passes, so
            // activations go through the split in OnEntryActivated.
            this.folderMode = enabled;
            if (this.scaler == null || this.scaler.CheckDevice())
            {
                this.SetDoubleClick(true);
            }
        }

        //
        // Root dir.
        // Cannot go beyond this dir
        //
        public bool SetRootDir(string dir)
        {
            // Null clears the limit, leaving an empty rootDir, and succeeds. A path over
            // MaxPathLength sets the root to "/" and returns false.
            if (dir != null)
            {
                if (dir.Length > MaxPathLength)
                {
                    Log2.Error("dir too long");
                    this.rootDir = "/";
                    return false;
                }
                this.rootDir = dir;
            }
            else
            {
                this.rootDir = "";
                return true;
            }
            // One trailing separator is stripped, e.g. "/data/" becomes "/data", so the prefix
            // tests against currentDir line up.
            int length = this.rootDir.Length;
            if (length > 0 && CharExtensions.IsPathSeparator(this.rootDir[length - 1]))
            {
                this.rootDir = this.rootDir.Substring(0, length - 1);
            }
            // A missing directory also sets the root to "/" and returns false.
            if (!DataFile.DirectoryExists(this.rootDir, false))
            {
                Log2.Error("Directory does not exist < [" + dir + " ]>");
                this.rootDir = "/";
                return false;
            }
            return true;
        }

        public void SetNavigationHandler(NavigationHandler handler)
        {
            this.navigationHandler = handler;
        }

        public void SetFileSelectedHandler(FileSelectedHandler handler)
        {
            // Requires the OK button from SetupButtons2; without it nothing is stored, and a file
            // click reports Accept through the action handler instead.
            if (this.okButton == null)
            {
                Log2.Error("Ok button not in use - Call GetFile::SetupButtons() first.");
                return;
            }
            this.fileSelectedHandler = handler;
        }

        public void SetDialogActionHandler(DialogActionHandler handler)
        {
            this.dialogActionHandler = handler;
        }

        public void SetEditModeHandler(EditModeHandler handler)
        {
            this.editModeHandler = handler;
        }

        public void SetFileOperationHandler(FileOperationHandler handler)
        {
            this.fileOperationHandler = handler;
        }

        public void SetPreferredSize(float scaleX, float scaleY)
        {
            // A positive X makes ApplyScaling give every dialog control this scale; zero or less
            // leaves scaling to the auto-fit branch.
            this.preferredScaleX = scaleX;
            this.preferredScaleY = scaleY;
        }

        public void SetMultiSelect(bool enabled = true)
        {
            // Show applies this to the list control after the one-argument call that uses
            // allowSelect.
            this.multiSelect = enabled;
        }

        //
        // Button callbacks
        //
        public void OnRootClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            // Events without data are ignored. NavigateToRoot reads the index from the roots
            // control's selection, not from its argument.
            if (controlEvent == null)
            {
                return;
            }
            this.OnRootSelected(-1, controlEvent.Owner);
        }

        public void OnEntryClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            if (controlEvent == null)
            {
                return;
            }
            // CaretIndex is passed as the entry number and EndIndex as the click type;
            // OnEntryActivated and ActivateSelection interpret both.
            this.OnEntrySelected(controlEvent.CaretIndex, (sbyte)controlEvent.EndIndex, controlEvent.Owner);
        }

        public void OnCancelClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            this.CancelClicked(originator, controlEvent);
        }

        public void OnOkClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            this.OkClicked(originator, controlEvent);
        }

        //
        // Setup all the external values
        // and display the window
        //
        public bool Show()
        {
            // A dialog already showing is closed first, which resets its settings and control
            // references.
            if (this.IsShowing())
            {
                Log2.Error("Already On. Restarting...");
                this.Close();
            }
            // SetupButtons2 must have bound the host, window and files control; otherwise Show
            // logs and returns false.
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return false;
            }
            if (this.windowGroup == null || this.window == null || this.filesButton == null)
            {
                Log2.Error("MWin elements not setup");
                return false;
            }
            // Each session starts with empty navigation history and any popup menu on the window
            // closed.
            this.historyDepth = 0;
            this.filesButton.GetWindow().ClosePopupMenu();
            if (this.keyHandlerEnabled)
            {
                this.window.SetKeyHandler(new Window.KeyPressHandler(this.OnWindowKey));
            }
            // Backspace handling is hooked to key release on the list; clicks on the roots, list,
            // OK, Cancel and edit controls are routed to this instance.
            this.filesButton.SetOnRelease(new Control.ControlSelectHandler(this.OnListKey));
            if (this.rootsButton != null)
            {
                this.rootsButton.SetClickHandler(new Control.ControlHandler(this.OnRootClicked), 0, 0, false);
            }
            this.filesButton.SetClickHandler(new Control.ControlHandler(this.OnEntryClicked), 0, 0, false);
            this.filesButton.SetScroll(this.initialScroll);
            this.filesButton.SetMultiSelect(this.allowSelect);
            this.filesButton.ClearChecks();
            if (this.okButton != null)
            {
                this.okButton.SetClickHandler(new Control.ControlHandler(this.OnOkClicked), 0, 0, false);
            }
            if (this.cancelButton != null)
            {
                this.cancelButton.SetClickHandler(new Control.ControlHandler(this.OnCancelClicked), 0, 0, false);
            }
            if (this.editEnabled && this.editButton != null)
            {
                this.editButton.SetClickHandler(new Control.ControlHandler(this.OnEditClicked), 0, 0, false);
            }
            // Row height is recomputed automatically on each Show, then clamped to at least 1 so
            // the division below cannot divide by zero.
            this.SetRowHeight(0f);
            Dimension listBounds = this.filesButton.GetBounds();
            if (this.rowHeight < 1f)
            {
                this.rowHeight = 1f;
            }
            // Rows that fit the list: e.g. height 300 and row height 20 give 15, and listRowHeight
            // is then 300 / 15 = 20. A list shorter than one row still gets 1.
            this.visibleRows = (int)(listBounds.H / this.rowHeight);
            if (this.visibleRows < 1)
            {
                this.visibleRows = 1;
            }
            this.listTop = this.filesButton.Bounds.Y;
            this.listBottom = this.filesButton.Bounds.Y + this.filesButton.Bounds.H;
            this.listRowHeight = (this.listBottom - this.listTop) / this.visibleRows;
            if (this.listRowHeight < 1f)
            {
                this.listRowHeight = 1f;
            }
            this.filesButton.SetMultiSelect(this.multiSelect, false);
            if (this.rootsButton != null)
            {
                Dimension rootsBounds = this.rootsButton.GetBounds();
                if (this.rowHeight < 1f)
                {
                    this.rowHeight = 1f;
                }
                // The roots column uses the same row height for its own visible count, also at
                // least 1.
                this.rootVisibleRows = (int)(rootsBounds.H / this.rowHeight);
                if (this.rootVisibleRows < 1)
                {
                    this.rootVisibleRows = 1;
                }
                this.rootsTop = this.rootsButton.Bounds.Y;
                this.rootsBottom = this.rootsButton.Bounds.Y + this.rootsButton.Bounds.H;
                this.rootsRowHeight = (this.rootsBottom - this.rootsTop) / this.visibleRows;
                if (this.rootsRowHeight < 1f)
                {
                    this.rootsRowHeight = 1f;
                }
                // Column layout: the roots control gets the configured width, the list starts
                // after it plus the gap and keeps its right edge. E.g. roots at X 10, width 90 and
                // gap 5 put the list at X 105; a right edge of 600 leaves it 495 wide.
                float width = this.rootsWidth;
                float gap = this.columnGap;
                if (this.scaleToScreen)
                {
                    width *= this.scaler.inverseScale.X;
                    gap *= this.scaler.inverseScale.X;
                }
                rootsBounds.W = width;
                float right = listBounds.X + listBounds.W;
                listBounds.X = rootsBounds.X + rootsBounds.W + gap;
                listBounds.W = right - listBounds.X;
                this.rootsButton.SetBounds(rootsBounds);
                this.filesButton.SetBounds(listBounds);
                // With directories hidden the shortcut column is hidden too.
                if (!this.showDirectories)
                {
                    this.rootsButton.Hide();
                }
            }
            this.ApplyScaling();
            if (this.titleButton != null)
            {
                this.titleButton.SetText(this.title);
            }
            // The shortcut list is rebuilt in a fixed order: desktop, documents, downloads,
            // photos, "/", then volumes; each present standard folder records its index, absent
            // ones stay -1.
            this.rootCount = 0;
            this.desktopRoot = -1;
            this.documentsRoot = -1;
            this.downloadsRoot = -1;
            this.photosRoot = -1;
            this.slashRoot = 0;
            if (PlatformDetector.HasLocalStorage())
            {
                this.rootLabels[this.rootCount] = new LocalizedText("DT");
                this.desktopRoot = this.rootCount;
                this.rootCount++;
            }
            if (PlatformDetector.SupportsAudio())
            {
                this.rootLabels[this.rootCount] = new LocalizedText("DO");
                this.documentsRoot = this.rootCount;
                this.rootCount++;
            }
            // A filter of exactly one extension, "exe" or "app", leaves out the downloads and
            // photos shortcuts.
            bool programsOnly = false;
            if (this.extensions != null && this.extensions.Length == 1)
            {
                if (StringExtensions.EqualsNullSafe(this.extensions[0], "exe") || StringExtensions.EqualsNullSafe(this.extensions[0], "app"))
                {
                    programsOnly = true;
                }
            }
            if (PlatformDetector.SupportsPrinting() && !programsOnly && FolderPaths.GetDownloadsFolder(false) != null)
            {
                this.rootLabels[this.rootCount] = new LocalizedText("DW");
                this.downloadsRoot = this.rootCount;
                this.rootCount++;
            }
            if (PlatformDetector.SupportsClipboard() && !programsOnly && StringExtensions.IsNotNullOrEmpty(FolderPaths.GetPhotosFolder(true)))
            {
                this.rootLabels[this.rootCount] = new LocalizedText("PI");
                this.photosRoot = this.rootCount;
                this.rootCount++;
            }
            // The "/" shortcut is added in every case, so rootCount is at least 1 from here on.
            this.slashRoot = this.rootCount;
            this.rootLabels[this.rootCount] = new LocalizedText("/");
            this.rootCount++;
            // Each directory directly under /Volumes becomes a shortcut labelled with its name,
            // skipping ".", ".." and empty names, until MaxButtons labels exist. Errors reading
            // attributes are logged and that name skipped.
            DirectoryLister lister = new DirectoryLister();
            if (lister.OpenDir2("/Volumes", null, true))
            {
                if (lister.PrepareToGetFilenames())
                {
                    string volume = null;
                    while ((volume = lister.GetNextFilename()) != null)
                    {
                        if (!StringExtensions.EqualsNullSafe(volume, ".") && !StringExtensions.EqualsNullSafe(volume, "..") && !StringExtensions.EqualsNullSafe(volume, "") && this.rootCount < MaxButtons)
                        {
                            try
                            {
                                if ((System.IO.File.GetAttributes(lister.GetFullPath(volume)) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
                                {
                                    this.rootLabels[this.rootCount] = new LocalizedText(volume);
                                    this.rootCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                Log2.LogException(ex, null);
                            }
                        }
                    }
                    lister.EndGetFilenames();
                }
                lister.CloseDir();
            }
            // The roots control is sized for the shortcuts shown, between 1 row and
            // rootVisibleRows; its text provider gets the full count and the visible count.
            int shownRoots = this.rootCount;
            if (shownRoots < 1)
            {
                shownRoots = 1;
            }
            if (shownRoots > this.rootVisibleRows)
            {
                shownRoots = this.rootVisibleRows;
            }
            if (this.rootsButton != null)
            {
                this.rootsButton.SetBoundsXY(this.rootsButton.Bounds.X, this.rootsTop, this.rootsButton.Bounds.W, this.rootsRowHeight * shownRoots);
                this.rootsButton.SetTextProvider(this.rootCount, shownRoots, new MessageWindowManager.ButtonFactory(this.GetRootButtonLabel));
            }
            // Marks the dialog showing, resets the preview, then lists currentDir, which also
            // selects the matching shortcut and fills the path label.
            this.isOn = true;
            this.previewState = 0;
            this.previewTexture = null;
            this.ListDirectory();
            return true;
        }

        //
        // Called after numbers have been changed
        //
        private void ApplyScaling()
        {
            // A preferred scale, converted by the inverse screen scale when scaling is on, is
            // applied to every existing control including the action buttons, and the method stops
            // there.
            if (this.preferredScaleX > 0f)
            {
                Vector2 vector = new Vector2(this.preferredScaleX, this.preferredScaleY);
                if (this.scaleToScreen)
                {
                    vector.X *= this.scaler.inverseScale.X;
                    vector.Y *= this.scaler.inverseScale.Y;
                }
                Vector2? scale = vector;
                if (this.titleButton != null)
                {
                    this.titleButton.SetScaleOrDefault(in scale);
                }
                if (this.pathButton != null)
                {
                    this.pathButton.SetScaleOrDefault(in scale);
                }
                if (this.rootsButton != null)
                {
                    this.rootsButton.SetScaleOrDefault(in scale);
                }
                if (this.filesButton != null)
                {
                    this.filesButton.SetScaleOrDefault(in scale);
                }
                if (this.okButton != null)
                {
                    this.okButton.SetScaleOrDefault(in scale);
                }
                if (this.cancelButton != null)
                {
                    this.cancelButton.SetScaleOrDefault(in scale);
                }
                if (this.editButton != null)
                {
                    this.editButton.SetScaleOrDefault(in scale);
                }
                for (int i = 0; i < 6; i++)
                {
                    if (this.actionButtons[i] != null)
                    {
                        this.actionButtons[i].SetScaleOrDefault(in scale);
                    }
                }
                return;
            }
            // Without a preferred scale, auto-fit is turned on for the same controls only when
            // screen scaling is on; otherwise nothing changes.
            if (this.scaleToScreen)
            {
                if (this.titleButton != null)
                {
                    this.titleButton.SetAutoFit(true, false);
                }
                if (this.pathButton != null)
                {
                    this.pathButton.SetAutoFit(true, false);
                }
                if (this.rootsButton != null)
                {
                    this.rootsButton.SetAutoFit(true, false);
                }
                if (this.filesButton != null)
                {
                    this.filesButton.SetAutoFit(true, false);
                }
                if (this.okButton != null)
                {
                    this.okButton.SetAutoFit(true, false);
                }
                if (this.cancelButton != null)
                {
                    this.cancelButton.SetAutoFit(true, false);
                }
                if (this.editButton != null)
                {
                    this.editButton.SetAutoFit(true, false);
                }
                for (int i = 0; i < 6; i++)
                {
                    if (this.actionButtons[i] != null)
                    {
                        this.actionButtons[i].SetAutoFit(true, false);
                    }
                }
            }
        }

        //
        // Show what's in the directory
        //
        private void ListDirectory()
        {
            if (this.filesButton == null)
            {
                return;
            }
            // Starts from an empty entry list; if the directory cannot be opened further down, the
            // method returns with it still empty.
            this.ClearEntries();
            // An empty currentDir resolves to "/" when no root is set, or to the root itself.
            if (StringExtensions.IsNullOrEmpty(this.currentDir) && StringExtensions.IsNullOrEmpty(this.rootDir))
            {
                this.currentDir = "/";
            }
            if (StringExtensions.IsNotNullOrEmpty(this.rootDir) && StringExtensions.IsNullOrEmpty(this.currentDir))
            {
                this.currentDir = this.rootDir;
            }
            // An inaccessible dir falls back to documents, desktop, downloads, then photos, each
            // gated by its platform check; here documents is tried before desktop.
            if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
            {
                if (StringExtensions.IsNotNullOrEmpty(this.currentDir))
                {
                    Log2.Error("Cannot access start dir: " + this.currentDir);
                }
                if (PlatformDetector.SupportsAudio())
                {
                    this.currentDir = FolderPaths.GetDocumentsFolder(true);
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.HasLocalStorage())
                    {
                        this.currentDir = FolderPaths.GetDesktopFolder(true);
                    }
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.SupportsPrinting())
                    {
                        this.currentDir = FolderPaths.GetDownloadsFolder(true);
                    }
                }
                if (StringExtensions.IsNullOrEmpty(this.currentDir) || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    if (PlatformDetector.SupportsClipboard())
                    {
                        this.currentDir = FolderPaths.GetPhotosFolder(true);
                    }
                }
            }
            // Null becomes "" so the StartsWith and Length calls below cannot throw.
            if (this.currentDir == null)
            {
                this.currentDir = "";
            }
            string rootPath = "";
            int matchedRoot = -1;
            if (this.rootsButton != null)
            {
                // Finds the shortcut containing currentDir, testing "/" last because every
                // absolute path starts with it. Indices from slashRoot onward are shifted by one
                // and the final pass uses slashRoot: e.g. desktop 0, documents 1, "/" 2, volumes 3
                // and 4 are tested as 0, 1, 3, 4, 2.
                for (int i = 0; i < this.rootCount; i++)
                {
                    int root = i;
                    if (i == this.rootCount - 1)
                    {
                        root = this.slashRoot;
                    }
                    else if (i >= this.slashRoot)
                    {
                        root = i + 1;
                    }
                    // Standard-folder indices resolve to their folder paths, "/" to its label key,
                    // others to their path under /Volumes.
                    if (root == this.photosRoot)
                    {
                        rootPath = FolderPaths.GetPhotosFolder(true);
                    }
                    else if (root == this.desktopRoot && PlatformDetector.HasLocalStorage())
                    {
                        rootPath = FolderPaths.GetDesktopFolder(true);
                    }
                    else if (root == this.documentsRoot && PlatformDetector.SupportsAudio())
                    {
                        rootPath = FolderPaths.GetDocumentsFolder(true);
                    }
                    else if (root == this.downloadsRoot && PlatformDetector.SupportsPrinting())
                    {
                        rootPath = FolderPaths.GetDownloadsFolder(true);
                    }
                    else if (root == this.slashRoot)
                    {
                        rootPath = LocalizedTextExtensions.GetKeyOrNull(this.rootLabels[root]);
                    }
                    else
                    {
                        rootPath = "/Volumes/" + this.rootLabels[root];
                    }
                    // The first prefix match is selected and remembered, and setting i to
                    // rootCount ends the loop; rootPath keeps the matched path for the label
                    // below.
                    if (StringExtensions.IsNotNullOrEmpty(rootPath) && this.currentDir.StartsWith(rootPath))
                    {
                        this.rootsButton.Select(root, 0, 0);
                        matchedRoot = root;
                        i = this.rootCount;
                    }
                }
                // Without a match the first shortcut is selected.
                if (matchedRoot < 0)
                {
                    this.rootsButton.Select(0, 0, 0);
                }
            }
            // The path label shows currentDir relative to the matched shortcut, skipping the
            // separator after the prefix. E.g. rootPath "/data/Docs" and currentDir
            // "/data/Docs/Work" show "Work"; equal paths show an empty label; the "/" shortcut
            // shows the full path.
            if (this.pathButton != null)
            {
                if (matchedRoot >= 0)
                {
                    int length = rootPath.Length;
                    if (StringExtensions.EqualsNullSafe(rootPath, "/"))
                    {
                        this.pathButton.SetText(this.currentDir);
                    }
                    else if (length < this.currentDir.Length)
                    {
                        this.pathButton.SetText(this.currentDir.Substring(length + 1));
                    }
                    else
                    {
                        this.pathButton.SetText("");
                    }
                }
                else if (StringExtensions.IsNotNullOrEmpty(this.rootDir))
                {
                    // Without a shortcut match, a currentDir under rootDir is shown relative to it
                    // the same way; a mismatch is logged and the full path shown.
                    int rootLength = this.rootDir.Length;
                    if (rootLength <= this.currentDir.Length && StringExtensions.EqualsNullSafe(this.currentDir.Substring(0, rootLength), this.rootDir.Substring(0, rootLength)))
                    {
                        if (rootLength < this.currentDir.Length)
                        {
                            this.pathButton.SetText(this.currentDir.Substring(rootLength + 1));
                        }
                        else
                        {
                            this.pathButton.SetText("");
                        }
                    }
                    else
                    {
                        Log2.Error("Root dir is not in the start dir");
                        Log2.InfoRaw("    Root dir:  < [" + this.rootDir + " ]>");
                        Log2.InfoRaw("    Start dir: < [" + this.currentDir + " ]>");
                        this.pathButton.SetText(this.currentDir);
                    }
                }
                else
                {
                    this.pathButton.SetText(this.currentDir);
                }
            }
            this.entries.Clear();
            this.entryCount = 0;
            DirectoryLister lister = new DirectoryLister();
            // The lister is asked for a ".." entry so the list can offer a way up.
            lister.SetIncludeParentLink(true);
            // Counts included entries during the loop; the count becomes entryCount.
            this.selectedIndex = 0;
            if (!lister.OpenDir2(this.currentDir, null, true))
            {
                Log2.Error("Could not open directory");
                return;
            }
            if (lister.PrepareToGetFilenames())
            {
                string name = lister.GetNextFilename();
                // Listing ends at the first null or empty name.
                while (name != null && StringExtensions.IsNotNullOrEmpty(name))
                {
                    bool include = true;
                    sbyte kind = 0;
                    string fullPath = lister.GetFullPath(name);
                    int length = fullPath.Length;
                    // A directory is kind 1 unless its path ends in ".app" in any case, which is
                    // then treated as a file; ".." becomes kind 2 and is left out when currentDir
                    // equals rootDir, so the list offers no way above the root.
                    if (DataFile.DirectoryExists(fullPath, false) && (length < 4 || !fullPath.Substring(length - 4).Equals(".app", StringComparison.OrdinalIgnoreCase)))
                    {
                        kind = 1;
                        if (StringExtensions.EqualsNullSafe(name, ".."))
                        {
                            kind = 2;
                            if (StringExtensions.EqualsNullSafe(this.currentDir, this.rootDir))
                            {
                                include = false;
                            }
                        }
                    }
                    else
                    {
                        kind = 0;
                    }
                    // At a top such as "/" or "\" with no root set, ".." is dropped as well.
                    if (StringExtensions.EqualsNullSafe(this.currentDir, "\\") || StringExtensions.EqualsNullSafe(this.currentDir, "/"))
                    {
                        if (StringExtensions.IsNullOrEmpty(this.rootDir) && StringExtensions.EqualsNullSafe(name, ".."))
                        {
                            include = false;
                        }
                    }
                    // Dot names are hidden unless showHiddenFiles is set; ".." is exempt.
                    if (!this.showHiddenFiles && !StringExtensions.EqualsNullSafe(name, "..") && StringExtensions.IsNotNullOrEmpty(name) && name[0] == '.')
                    {
                        include = false;
                    }
                    // Files must end in "." plus one of the extensions, ignoring case. E.g. "png"
                    // against "a.PNG": length 5 is at least 4, the char at 5 - 3 - 1 = 1 is '.',
                    // and the last three chars "PNG" match. An empty extension never matches; with
                    // no filter every file passes.
                    if (include && kind == 0)
                    {
                        if (this.extensions != null && this.extensions.Length != 0)
                        {
                            include = false;
                            for (int k = 0; k < this.extensions.Length; k++)
                            {
                                int extensionLength = this.extensions[k].Length;
                                if (extensionLength > 0)
                                {
                                    int nameLength = name.Length;
                                    if (nameLength >= extensionLength + 1 && nameLength <= MaxPathLength && name[nameLength - extensionLength - 1] == '.' && name.Substring(nameLength - extensionLength).Equals(this.extensions[k], StringComparison.OrdinalIgnoreCase))
                                    {
                                        include = true;
                                        k = this.extensions.Length;
                                    }
                                }
                            }
                        }
                        else
                        {
                            include = true;
                        }
                    }
                    // With showDirectories off, every directory kind including ".." is dropped.
                    if (kind != 0 && !this.showDirectories)
                    {
                        include = false;
                    }
                    // Files starting with a dot are dropped here whatever showHiddenFiles says.
                    if (include && kind == 0 && name[0] == '.')
                    {
                        include = false;
                    }
                    // Folder mode lists directories only.
                    if (include && kind == 0 && this.folderMode)
                    {
                        include = false;
                    }
                    if (include)
                    {
                        this.entries.Add(new FileEntry
                        {
                            Kind = kind,
                            Name = new LocalizedText(name)
                        });
                        this.selectedIndex++;
                    }
                    name = lister.GetNextFilename();
                }
                // Set only when names could be read; otherwise it stays 0 from the reset above.
                this.entryCount = this.selectedIndex;
            }
            lister.EndGetFilenames();
            lister.CloseDir();
            lister.SetIncludeParentLink(false);
            // No file is chosen after a relist, so OK follows the next selection.
            this.selectedIndex = -1;
            if (this.entryCount > 0 && this.entries.Count > 0)
            {
                // Sorted with ".." first, then directories, then files, each group ordered by name
                // key with the default string comparer; entryCount is unchanged because filtering
                // already ran.
                this.entries = (from entry in this.entries
                                orderby entry.Kind descending, LocalizedTextExtensions.GetKeyOrNull(entry.Name)
                                select entry).ToList<FileEntry>();
            }
            // The list control pulls labels through GetEntryButtonLabel for entryCount rows, shows
            // visibleRows at once and starts with nothing selected; colours and button states are
            // then refreshed to match.
            this.filesButton.SetTextProvider(this.entryCount, this.visibleRows, new MessageWindowManager.ButtonFactory(this.GetEntryButtonLabel));
            this.filesButton.Select(-1, 0, 0);
            this.RefreshColours();
            this.UpdateButtonStates();
        }

        /// <summary>
        /// Tints each row by kind: files use the first colour of a palette, directories and the
        /// parent link the second; edit mode switches to the edit palette. Nothing changes when
        /// useColours is off.
        /// </summary>
        private void RefreshColours()
        {
            if (this.useColours)
            {
                ColourRGBA[] plainColours = new ColourRGBA[]
                {
                    new ColourRGBA(PlainColour, 1f),
                    new ColourRGBA(HighlightColour, 1f)
                };
                ColourRGBA[] editColours = new ColourRGBA[]
                {
                    new ColourRGBA(EditColour, 1f),
                    new ColourRGBA(EditHighlightColour, 1f)
                };
                for (int i = 0; i < this.entryCount; i++)
                {
                    sbyte colourIndex = 0;
                    if (this.entries[i].Kind != 0)
                    {
                        colourIndex = 1;
                    }
                    if (this.inEditMode)
                    {
                        this.filesButton.SetColour(i, editColours[colourIndex]);
                    }
                    else
                    {
                        this.filesButton.SetColour(i, plainColours[colourIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Enables OK and the action buttons to match the current selection; called after each
        /// relist, selection change and mode switch.
        /// </summary>
        private void UpdateButtonStates()
        {
            // Outside edit mode OK follows whether selectedIndex names a listed file, only when
            // both OK and Cancel exist; folder mode then forces OK on.
            if (!this.inEditMode)
            {
                bool hasSelection = true;
                if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
                {
                    hasSelection = false;
                }
                if (this.okButton != null && this.cancelButton != null)
                {
                    this.okButton.SetEnabled(hasSelection);
                }
                if (this.folderMode && this.okButton != null)
                {
                    this.okButton.Enable();
                }
                return;
            }
            if (!this.editEnabled || this.editButton == null || this.filesButton == null || this.entries == null)
            {
                return;
            }
            // In edit mode the selected rows are tallied by kind; indices outside entryCount are
            // ignored.
            int directories = 0;
            int files = 0;
            bool hasUp = false;
            int selectionCount = this.filesButton.GetSelectionCount();
            for (int i = 0; i < selectionCount; i++)
            {
                int index = this.filesButton.GetSelectedItem(i);
                if (index >= 0 && index < this.entryCount)
                {
                    FileEntry entry = this.entries[index];
                    if (entry.Kind == 2)
                    {
                        hasUp = true;
                    }
                    else if (entry.Kind == 1)
                    {
                        directories++;
                    }
                    else
                    {
                        files++;
                    }
                }
            }
            // The edit button stays usable so edit mode can be left.
            this.editButton.Enable();
            if (this.actionButtons[0] != null)
            {
                // Move and copy need at least one file and no directory or parent link in the
                // selection.
                this.actionButtons[0].SetEnabled(!hasUp && directories == 0 && files >= 1);
            }
            if (this.actionButtons[1] != null)
            {
                this.actionButtons[1].SetEnabled(!hasUp && directories == 0 && files >= 1);
            }
            if (this.actionButtons[2] != null)
            {
                // Paste needs a staged transfer: the source marker plus at least one entry, and a
                // non-zero mode.
                this.actionButtons[2].SetEnabled(this.transferList.Count >= 2 && this.transferMode != 0);
            }
            if (this.actionButtons[3] != null)
            {
                // Delete accepts exactly one directory alone, or one or more files with no
                // directory.
                this.actionButtons[3].SetEnabled(!hasUp && ((directories == 1 && files == 0) || (directories == 0 && files >= 1)));
            }
            if (this.actionButtons[4] != null)
            {
                // Rename accepts exactly one directory or exactly one file.
                this.actionButtons[4].SetEnabled(!hasUp && ((directories == 1 && files == 0) || (files == 1 && directories == 0)));
            }
            if (this.actionButtons[5] != null)
            {
                // Creating a folder needs no selection.
                this.actionButtons[5].SetEnabled(true);
            }
        }

        private LocalizedText GetRootButtonLabel(int num, Control button)
        {
            // Factory for the roots control; a null control gets a marker label instead of a
            // failure.
            if (button == null)
            {
                Log2.Error("No button");
                return new LocalizedText("XX1");
            }
            return this.GetRootLabel(num);
        }

        //
        // Label for one of the top level dirs
        //
        public LocalizedText GetRootLabel(int num)
        {
            // Standard-folder indices get fixed captions, each behind the same platform check that
            // created them; other indices in range return the stored label, out-of-range ones "?".
            if (PlatformDetector.HasLocalStorage() && num == this.desktopRoot)
            {
                return new LocalizedText("Desktop");
            }
            if (PlatformDetector.SupportsAudio() && num == this.documentsRoot)
            {
                return new LocalizedText("Documents");
            }
            if (PlatformDetector.SupportsPrinting() && num == this.downloadsRoot)
            {
                return new LocalizedText("Downloads");
            }
            if (num == this.photosRoot)
            {
                return new LocalizedText("Photos");
            }
            if (num < 0 || num >= MaxButtons)
            {
                return new LocalizedText("?");
            }
            return this.rootLabels[num];
        }

        private LocalizedText GetEntryButtonLabel(int num, Control button)
        {
            // Factory for the list control, with the same null handling as the roots factory.
            if (button == null)
            {
                Log2.Error("No button");
                return new LocalizedText("XX1");
            }
            return this.GetEntryLabel(num);
        }

        public LocalizedText GetEntryLabel(int num)
        {
            // Out-of-range numbers give an empty label.
            if (this.entries == null || num < 0 || num >= this.entryCount)
            {
                return new LocalizedText("");
            }
            // The parent link shows an Up caption, capitalised differently when colours are off.
            if (this.entries[num].Kind == 2)
            {
                if (this.useColours)
                {
                    return new LocalizedText("( Up )");
                }
                return new LocalizedText("( UP )");
            }
            // With colours off, directories are wrapped in parentheses; with colours on, the tint
            // alone marks them.
            if (this.entries[num].Kind != 0)
            {
                if (this.useColours)
                {
                    return this.entries[num].Name;
                }
                return new LocalizedText("( " + this.entries[num].Name + ")");
            }
            return this.entries[num].Name;
        }

        public bool SelectItem(string searchText)
        {
            // Delegates to the list control's text search; false when no list is bound.
            if (this.filesButton == null)
            {
                return false;
            }
            return this.filesButton.SelectByText(searchText);
        }

        private bool OnWindowKey(VirtualKey key, Window keyWindow)
        {
            // Key handler installed by Show; it looks up the dialog through the window's tag, not
            // through this instance.
            if (keyWindow == null)
            {
                Log2.Error("No window");
                return false;
            }
            // The explicit cast throws if the tag holds another type; a null tag is logged and the
            // key left unhandled.
            FileDialog dialog = (FileDialog)keyWindow.GetTag(true);
            if (dialog == null)
            {
                Log2.Error("No window data");
                return false;
            }
            return dialog.HandleKey(key);
        }

        public bool HandleKey(VirtualKey key)
        {
            // Needs a window and a list; otherwise the key is left unhandled.
            if (this.window == null || this.filesButton == null)
            {
                return false;
            }
            // Keys are passed on only while no control is hovered; then the list gets focus and
            // handles the key. Any hovered control leaves the key unhandled.
            Control hovered = this.window.GetHoveredButton(false);
            if (hovered != null)
            {
                return false;
            }
            if (hovered != this.filesButton)
            {
                this.filesButton.Focus();
            }
            return this.filesButton.HandleCommand(key);
        }

        private void OnRootSelected(int num, Control button)
        {
            // A null control is logged and ignored.
            if (button == null)
            {
                Log2.Error("No button");
                return;
            }
            this.NavigateToRoot(num);
        }

        public void NavigateToRoot(int num)
        {
            // Ignores num and uses the roots control's current selection; an out-of-range
            // selection does nothing.
            if (this.rootsButton == null)
            {
                return;
            }
            int root = this.rootsButton.GetSelectedIndex();
            if (root < 0 || root >= this.rootCount)
            {
                return;
            }
            // Standard folders are matched before "/" and volumes, the latter built from the label
            // under /Volumes.
            if (root == this.photosRoot)
            {
                this.currentDir = FolderPaths.GetPhotosFolder(true);
            }
            else if (PlatformDetector.SupportsPrinting() && root == this.downloadsRoot)
            {
                this.currentDir = FolderPaths.GetDownloadsFolder(true);
            }
            else if (PlatformDetector.HasLocalStorage() && root == this.desktopRoot)
            {
                this.currentDir = FolderPaths.GetDesktopFolder(true);
            }
            else if (PlatformDetector.SupportsAudio() && root == this.documentsRoot)
            {
                this.currentDir = FolderPaths.GetDocumentsFolder(true);
            }
            else if (root == this.slashRoot)
            {
                this.currentDir = "/";
            }
            else
            {
                this.currentDir = "/Volumes/" + this.rootLabels[root];
            }
            // After relisting, history restarts at depth 0 from the shortcut's folder and the
            // handler is told a shortcut was chosen.
            this.ListDirectory();
            this.historyDepth = 0;
            this.navigationHandler?.Invoke(NavigationEvent.ShortcutChosen, this.userData);
        }

        private void OnEntrySelected(int num, sbyte clickType, Control button)
        {
            if (button == null)
            {
                Log2.Error("No button");
                return;
            }
            this.OnEntryActivated(num, clickType);
        }

        public void OnEntryActivated(int num, sbyte clickType)
        {
            // Without double clicks every activation takes the full select path. With them, only
            // num equal to 1 does; other values take the lighter path that opens files or reports
            // a directory without entering it.
            if (this.doubleClick)
            {
                if (num == 1)
                {
                    this.ActivateSelection(true, clickType);
                    return;
                }
                this.ActivateSelection(false, clickType);
                return;
            }
            this.ActivateSelection(true, clickType);
        }

        private bool OnListKey(VirtualKey key, Control button)
        {
            // A null control is logged and the key left unhandled.
            if (button == null)
            {
                Log2.Error("No button");
                return false;
            }
            return this.HandleBackKey(key);
        }

        //
        // Backspace goes to the parent dir
        //
        public bool HandleBackKey(VirtualKey key)
        {
            if (this.filesButton == null)
            {
                return false;
            }
            // Backspace is consumed in every case once a list exists; it acts only when the first
            // entry, which sorting puts first, is the ".." link. Other keys return false.
            if (key == VirtualKey.Backspace)
            {
                if (this.entries == null || this.entryCount < 1)
                {
                    return true;
                }
                if (this.entries[0].Kind == 0)
                {
                    return true;
                }
                if (!LocalizedTextExtensions.EqualsText(this.entries[0].Name, ".."))
                {
                    return true;
                }
                // Clears the list selection before running the select path with click type 0.
                this.filesButton.Select(-1, 0, 0);
                this.ActivateSelection(true, 0);
                return true;
            }
            return false;
        }

        private void ActivateSelection(bool select, sbyte clickType)
        {
            if (this.filesButton == null)
            {
                return;
            }
            // In edit mode clicks only update which action buttons are enabled.
            if (this.inEditMode)
            {
                this.UpdateButtonStates();
                return;
            }
            // OK is enabled in folder mode and disabled for file picking until a file is chosen
            // below.
            if (this.folderMode)
            {
                if (this.okButton != null)
                {
                    this.okButton.Enable();
                }
            }
            else if (this.okButton != null)
            {
                this.okButton.Disable();
            }
            // Requests a preview; UpdatePreview checks the selection on its next call.
            this.previewState = 1;
            int index = this.filesButton.GetSelectedIndex();
            if (index < 0)
            {
                return;
            }
            if (this.entries == null || index < 0 || index >= this.entryCount)
            {
                return;
            }
            // Light path: a file becomes the choice and is reported as Open; a directory only
            // raises ItemActivated.
            if (!select)
            {
                if (this.entries[index].Kind == 0)
                {
                    this.selectedIndex = index;
                    this.UpdateButtonStates();
                    this.RaiseResult(DialogAction.Open);
                    return;
                }
                this.navigationHandler?.Invoke(NavigationEvent.ItemActivated, this.userData);
                return;
            }
            // Kept so a failed descent can restore it.
            string previousDir = this.currentDir;
            if (this.entries[index].Kind != 0)
            {
                sbyte upResult = 0;
                // Parent link: GoUp lists the new dir itself, returning true for a normal climb
                // and false after jumping to the root. Other directories are appended to
                // currentDir with one separator.
                if (this.entries[index].Kind == 2)
                {
                    if (this.GoUp())
                    {
                        upResult = 1;
                    }
                    else
                    {
                        upResult = -1;
                    }
                }
                else
                {
                    int length = this.currentDir.Length;
                    if (length > 0 && !CharExtensions.IsPathSeparator(this.currentDir[length - 1]))
                    {
                        this.currentDir += "/";
                    }
                    this.currentDir += this.entries[index].Name;
                }
                // A target that is empty or does not exist restores the previous dir and keeps the
                // old listing.
                if (this.currentDir.Length < 1 || !DataFile.DirectoryExists(this.currentDir, false))
                {
                    this.currentDir = previousDir;
                    return;
                }
                // Only a descent reaches here with upResult 0: the entry's index is pushed at
                // historyDepth so GoUp can reselect it, the depth counts even past MaxHistory, and
                // the new dir is listed.
                if (upResult == 0)
                {
                    if (this.historyDepth < MaxHistory)
                    {
                        this.history[this.historyDepth] = index;
                    }
                    this.historyDepth++;
                    this.ListDirectory();
                    this.navigationHandler?.Invoke(NavigationEvent.DirectoryChanged, this.userData);
                    return;
                }
            }
            else
            {
                // File chosen: selectedIndex and OK follow it. Click type 2 accepts at once;
                // otherwise the file-selected handler, if set, gets the full path.
                this.selectedIndex = index;
                this.UpdateButtonStates();
                if (this.okButton != null)
                {
                    this.okButton.Enable();
                    if (select && clickType == 2)
                    {
                        this.RaiseResult(DialogAction.Accept);
                        return;
                    }
                    if (this.fileSelectedHandler != null)
                    {
                        this.fileSelectedHandler.Invoke(this.GetSelectedPath(), this.userData);
                        return;
                    }
                }
                else
                {
                    // Without an OK button the choice is accepted directly.
                    this.RaiseResult(DialogAction.Accept);
                }
            }
        }

        //
        // Go to the parent directory
        //
        // returns true if we are going from a subdirectory back to the parent directory
        //
        public bool GoUp()
        {
            // Within one character of the root length, e.g. rootDir "" and currentDir "/", the dir
            // resets to the root, history clears and false is returned; ListDirectory then turns
            // an empty currentDir into "/".
            int length = this.currentDir.Length;
            int rootLength = this.rootDir.Length;
            if (length <= rootLength + 1)
            {
                this.currentDir = this.rootDir;
                this.historyDepth = 0;
                this.ListDirectory();
                this.navigationHandler?.Invoke(NavigationEvent.DirectoryChanged, this.userData);
                return false;
            }
            // Finds the last separator; with none the same reset to the root applies.
            int separators = 0;
            int lastSeparator = -1;
            for (int i = 0; i < length; i++)
            {
                if (CharExtensions.IsPathSeparator(this.currentDir[i]))
                {
                    lastSeparator = i;
                    separators++;
                }
            }
            if (separators <= 0)
            {
                this.currentDir = this.rootDir;
                this.historyDepth = 0;
                this.ListDirectory();
                this.navigationHandler?.Invoke(NavigationEvent.DirectoryChanged, this.userData);
                return false;
            }
            // Cuts at the last separator, so "/data/docs" becomes "/data".
            this.currentDir = this.currentDir.Substring(0, lastSeparator);
            // A bare drive such as "C:" gets a backslash back so it names the drive root.
            if (this.currentDir.Length == 2 && this.currentDir[1] == ':')
            {
                this.currentDir += "\\";
            }
            // Pops one history level; a depth that drops below 0 is held at 0 and records no
            // index.
            this.historyDepth--;
            int previous = -1;
            if (this.historyDepth >= 0)
            {
                if (this.historyDepth < MaxHistory)
                {
                    previous = this.history[this.historyDepth];
                }
            }
            else
            {
                this.historyDepth = 0;
            }
            this.ListDirectory();
            // If the popped index still names a directory after relisting, that row is selected,
            // scrolled into view and passed to the light path, which raises ItemActivated;
            // otherwise DirectoryChanged is raised.
            if (previous >= 0 && previous < this.entryCount && this.entries[previous].Kind != 0 && this.filesButton != null)
            {
                this.filesButton.Select(previous, 0, 0);
                this.filesButton.ScrollIntoView();
                this.ActivateSelection(false, 0);
            }
            else
            {
                this.navigationHandler?.Invoke(NavigationEvent.DirectoryChanged, this.userData);
            }
            this.UpdateButtonStates();
            return true;
        }

        private void OkClicked(MessageWindowManager originator, Control.ControlEvent controlEvent)
        {
            // Events without a source are reported and ignored.
            if (controlEvent == null || controlEvent.Source == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            this.RaiseResult(DialogAction.Accept);
        }

        private void CancelClicked(MessageWindowManager originator, Control.ControlEvent controlEvent)
        {
            // Events without a source are reported and ignored.
            if (controlEvent == null || controlEvent.Source == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            this.RaiseResult(DialogAction.Cancel);
        }

        public void RaiseResult(DialogAction action)
        {
            // Runs NotifyClosed, then gives the action and userData to the handler; isOn and the
            // window are left as they are.
            this.NotifyClosed();
            if (this.dialogActionHandler != null)
            {
                this.dialogActionHandler.Invoke(action, this.userData);
            }
        }

        public void NotifyClosed()
        {
        }

        //
        // Return the selected file with its path
        //
        // String is empty if error
        //
        public string GetSelectedPath()
        {
            // In folder mode a missing choice falls back to the list's highlighted row, which is
            // adopted as selectedIndex, and then to currentDir alone.
            if (this.folderMode)
            {
                if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
                {
                    if (this.entries != null && this.filesButton != null && this.filesButton.GetSelectedIndex() >= 0 && this.filesButton.GetSelectedIndex() < this.entryCount)
                    {
                        this.selectedIndex = this.filesButton.GetSelectedIndex();
                    }
                    else
                    {
                        return this.GetCurrentDir();
                    }
                }
            }
            else if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
            {
                return "";
            }
            // e.g. currentDir "/data/docs" and name "a.png" give "/data/docs/a.png".
            return this.currentDir + "/" + this.entries[this.selectedIndex].Name;
        }

        //
        // Return the file name
        // NO path is returned
        //
        // String is empty if error
        //
        public string GetSelectedName()
        {
            if (this.folderMode)
            {
                // Folder mode has no single file name, so "" is returned there.
                return "";
            }
            if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
            {
                return "";
            }
            return LocalizedTextExtensions.GetKeyOrNull(this.entries[this.selectedIndex].Name);
        }

        public string GetCurrentDir()
        {
            return this.currentDir;
        }

        //
        // Return the dir
        // Does not include a "/" on the end
        //
        // String is empty if error
        //
        public string GetCurrentFolder()
        {
            // Same checks as GetSelectedPath, including adopting the highlighted row into
            // selectedIndex, but the result is currentDir; outside folder mode it is "" until a
            // file is chosen.
            if (this.folderMode)
            {
                if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
                {
                    if (this.entries != null && this.filesButton != null && this.filesButton.GetSelectedIndex() >= 0 && this.filesButton.GetSelectedIndex() < this.entryCount)
                    {
                        this.selectedIndex = this.filesButton.GetSelectedIndex();
                    }
                    else
                    {
                        return this.GetCurrentDir();
                    }
                }
            }
            else if (this.entries == null || this.selectedIndex < 0 || this.selectedIndex >= this.entryCount)
            {
                return "";
            }
            return this.currentDir;
        }

        //
        // Get number of entries in the dir
        //
        // returns 0 on error
        //
        public int GetEntryCount()
        {
            if (this.entries == null)
            {
                Log2.ReportNotSetup(null);
                return 0;
            }
            return this.entryCount;
        }

        //
        // Get fileNum entry in dir
        //
        // isDir is set to non zero if it is a dir
        // or a special directory
        //
        // NO path is returned
        //
        // returns NULL on error
        //
        public string GetEntryName(int fileNum, out sbyte isDir)
        {
            isDir = 0;
            if (this.entries == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }
            if (fileNum < 0 || fileNum >= this.entryCount)
            {
                Log2.Error("Invalid num  [" + fileNum.ToString() + " ]");
                return null;
            }
            // Kind is copied into isDir: 0 file, 1 directory, 2 parent link.
            isDir = this.entries[fileNum].Kind;
            return LocalizedTextExtensions.GetKeyOrNull(this.entries[fileNum].Name);
        }

        //
        // Get fileNum entry in dir
        //
        // isDir is set to non zero if it is a dir
        // or a special directory
        //
        // with path
        //
        // returns NULL on error
        //
        public string GetEntryPath(int fileNum, out sbyte isDir)
        {
            isDir = 0;
            if (this.entries == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }
            if (fileNum < 0 || fileNum >= this.entryCount)
            {
                Log2.Error("Invalid num  [" + fileNum.ToString() + " ]");
                return null;
            }
            isDir = this.entries[fileNum].Kind;
            // Built like GetSelectedPath, so the parent link yields currentDir followed by "/..".
            return this.currentDir + "/" + this.entries[fileNum].Name;
        }

        //
        // Get the number of directories in the listed directory
        //
        // returns 0 on error
        //
        public int CountDirectories()
        {
            if (this.entries == null)
            {
                Log2.ReportNotSetup(null);
                return 0;
            }
            int count = 0;
            for (int i = 0; i < this.entryCount; i++)
            {
                // Every non-file kind is counted, so the parent link is included.
                if (this.entries[i].Kind != 0)
                {
                    count++;
                }
            }
            return count;
        }

        //
        // Get directory dirNum in the listed directory
        //
        // Returns null on error
        //
        public string GetDirectoryName(int dirNum)
        {
            if (this.entries == null)
            {
                Log2.ReportNotSetup(null);
                return null;
            }
            // dirNum counts only directory kinds in list order; e.g. with "..", "a" and "b"
            // listed, 0 is ".." and 2 is "b".
            int count = 0;
            for (int i = 0; i < this.entryCount; i++)
            {
                if (this.entries[i].Kind != 0)
                {
                    if (dirNum == count)
                    {
                        return LocalizedTextExtensions.GetKeyOrNull(this.entries[i].Name);
                    }
                    count++;
                }
            }
            Log2.Error("No directory for entry:  [" + dirNum.ToString() + " ]");
            return null;
        }

        //
        // Callback when the edit button is clicked
        //
        private void OnEditClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            if (controlEvent == null || controlEvent.Source == null)
            {
                // Events without a source are reported and ignored.
                Log2.ReportInternalError(null);
                return;
            }
            this.ToggleEdit();
        }

        public void ToggleEdit()
        {
            // Needs the edit button, window and list; otherwise nothing changes.
            if (this.editButton == null || this.window == null || this.filesButton == null)
            {
                return;
            }
            this.inEditMode = !this.inEditMode;
            // OK and Cancel are hidden while editing.
            if (this.okButton != null)
            {
                this.okButton.SetVisible(!this.inEditMode);
            }
            if (this.cancelButton != null)
            {
                this.cancelButton.SetVisible(!this.inEditMode);
            }
            if (this.inEditMode)
            {
                // Entering: the edit button's bounds are saved as the base for the action layout,
                // its caption becomes Done, and the list switches to multi-select with checks
                // while keeping the previously selected row.
                this.editButtonBounds.CopyFrom(this.editButton.Bounds);
                this.editButton.SetText("Done");
                int selected = this.filesButton.GetSelectedIndex();
                this.filesButton.SetMultiSelect(true, true);
                this.filesButton.Select(selected, 0, 0);
                this.RefreshColours();
            }
            else
            {
                // Leaving: saved bounds are restored when present, and the list returns to single
                // select with checks and selection cleared.
                if (this.editButtonBounds.W > 0f)
                {
                    this.editButton.SetBounds(this.editButtonBounds);
                }
                this.editButtonBounds = new Dimension(0f, 0f, 0f, 0f);
                this.editButton.SetText("Edit");
                this.filesButton.SetMultiSelect(false, false);
                this.filesButton.ClearChecks();
                this.filesButton.Select(-1, 0, 0);
                this.RefreshColours();
            }
            // Seven slots: 0 to 5 for the action buttons, 6 for the edit button itself. Existing
            // action buttons are removed on every toggle; in edit mode each slot is then placed
            // from the saved bounds.
            for (int i = 0; i <= 6; i++)
            {
                if (i < 6 && this.actionButtons[i] != null)
                {
                    if (this.window != null)
                    {
                        this.window.GetFirstGroup().RemoveButton(this.actionButtons[i]);
                    }
                    this.actionButtons[i] = null;
                }
                if (this.inEditMode)
                {
                    float x = this.editButtonBounds.X;
                    float y = this.editButtonBounds.Y;
                    float width = this.editButtonBounds.W;
                    float height = this.editButtonBounds.H;
                    // Layout 0 for landscape, 1 for tablet portrait, 2 for phone portrait.
                    sbyte layout;
                    if (this.game.IsPortraitNow())
                    {
                        if (PlatformDetector.IsTabletActive())
                        {
                            layout = 1;
                        }
                        else
                        {
                            layout = 2;
                        }
                    }
                    else
                    {
                        layout = 0;
                    }
                    // Tablet portrait: one row around X 320; slot i sits (i - 3.5) button widths
                    // plus gaps from it, so the seven slots spread evenly either side.
                    if (layout == 1)
                    {
                        float gap = 10f;
                        x = 320f + (i - 3.5f) * (this.editButtonBounds.W + gap) + gap;
                    }
                    else if (layout == 2)
                    {
                        float gap = 10f;
                        float rowGap = 5f;
                        // Phone portrait: slots 0 to 3 form a first row at three quarters width
                        // around the desktop centre; slots 4 to 6 form a second row at full width,
                        // one height plus 5 lower.
                        if (i < 4)
                        {
                            width *= 0.75f;
                            x = this.messageManager.Desktop.CurrentSize().W / 2f + (i - 2f) * (width + gap) + gap;
                        }
                        else
                        {
                            x = this.messageManager.Desktop.CurrentSize().W / 2f + (i - 4 - 1.5f) * (this.editButtonBounds.W + gap) + gap;
                            y += this.editButtonBounds.H + rowGap;
                        }
                    }
                    else
                    {
                        // Landscape: a column around the middle of the desktop height. E.g. height
                        // 600, button height 40 and gap 10: slot 0 at Y 300 - 175 + 10 = 135, slot
                        // 6 at 300 + 125 + 10 = 435.
                        float gap = 10f;
                        y = this.messageManager.Desktop.CurrentSize().H / 2f + (i - 3.5f) * (this.editButtonBounds.H + gap) + gap;
                    }
                    // Action buttons copy the edit button's texture, font and tint, and pass their
                    // slot as buttonNum to OnActionClicked.
                    if (i < 6 && this.window != null)
                    {
                        this.actionButtons[i] = this.window.GetFirstGroup().AddControl(this.actionButtonIds[i], Control.ControlKind.Button, this.editButton.PrimaryTextureName(), this.actionButtonLabels[i], x, y, width, height);
                        this.actionButtons[i].SetClickHandler(new Control.ControlHandler(this.OnActionClicked), i, 0, false);
                        this.actionButtons[i].SetFont(this.editButton.FontId2);
                        ColourRGBA? colour = this.editButton.Tint;
                        this.actionButtons[i].SetBackground(in colour);
                    }
                    else
                    {
                        // Slot 6 moves the edit button itself into the layout.
                        this.editButton.SetBoundsXY(x, y, width, height);
                    }
                }
            }
            // Scaling is reapplied so the new buttons match the others; then the handler hears the
            // new mode and button states are refreshed.
            if (this.inEditMode)
            {
                this.ApplyScaling();
            }
            if (this.editModeHandler != null)
            {
                this.editModeHandler.Invoke(this.inEditMode, this.userData);
            }
            this.UpdateButtonStates();
        }

        //
        // Callback when one of the edit action buttons is clicked
        //
        private void OnActionClicked(MessageWindowManager originator, Control.ControlEvent controlEvent, int buttonNum, int option)
        {
            if (controlEvent == null || controlEvent.Source == null)
            {
                Log2.ReportInternalError(null);
                return;
            }
            // buttonNum is the slot given when the button was created.
            this.RunAction(buttonNum);
        }

        public void RunAction(int buttonNum)
        {
            // Maps slot numbers to actions in the same order as the captions; other values do
            // nothing.
            switch (buttonNum)
            {
                case 0:
                    this.MarkForTransfer(false);
                    return;
                case 1:
                    this.MarkForTransfer(true);
                    return;
                case 2:
                    this.Paste();
                    return;
                case 3:
                    this.DeleteSelected();
                    return;
                case 4:
                    this.RenameSelected();
                    return;
                case 5:
                    this.CreateFolder();
                    return;
                default:
                    return;
            }
        }

        private void MarkForTransfer(bool isCopy)
        {
            // Replaces any staged transfer with the current selection; with nothing selected the
            // staging stays empty.
            this.transferList.Clear();
            this.transferMode = 0;
            if (this.filesButton == null || this.entries == null)
            {
                return;
            }
            int selectionCount = this.filesButton.GetSelectionCount();
            if (selectionCount < 1)
            {
                return;
            }
            // Element 0 records the source directory as a marker entry with Kind -1, which Paste
            // reads to build source paths.
            FileEntry source = new FileEntry();
            source.Name = new LocalizedText(this.currentDir);
            source.Kind = -1;
            this.transferList.Add(source);
            for (int i = 0; i < selectionCount; i++)
            {
                int index = this.filesButton.GetSelectedItem(i);
                if (index >= 0 && index < this.entryCount)
                {
                    this.transferList.Add(this.entries[index]);
                }
            }
            // Mode is set only if at least one selected row was valid: 1 for copy, 2 for move.
            if (this.transferList.Count >= 2)
            {
                if (isCopy)
                {
                    this.transferMode = 1;
                }
                else
                {
                    this.transferMode = 2;
                }
            }
            this.UpdateButtonStates();
            // Leaves edit mode after staging.
            if (this.inEditMode)
            {
                this.ToggleEdit();
            }
            // Before the first paste the full instructions are shown in a message; afterwards a
            // short toast confirms the staging.
            if (this.transferMode != 0)
            {
                if (!this.transferHintShown)
                {
                    if (this.transferMode == 1)
                    {
                        this.messageManager.ShowMessage("Files copied.\n\nChange to a different folder, then select \"Edit\" & \"Paste\" to copy the files.");
                        return;
                    }
                    this.messageManager.ShowMessage("Change to a different folder, then select \"Edit\" & \"Paste\" to move the files.");
                    return;
                }
                if (this.transferMode == 1)
                {
                    this.messageManager.ShowToast("Files copied.", 1.0, false);
                    return;
                }
                this.messageManager.ShowToast("Files ready to be moved.", 1.0, false);
            }
        }

        private void Paste()
        {
            // Performs the staged transfer into currentDir.
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            // Nothing staged: the user is told and any partial state cleared.
            if (this.transferMode == 0 || this.transferList.Count < 2)
            {
                this.messageManager.ShowToast("Nothing to paste", 2.0, false);
                this.transferMode = 0;
                this.transferList.Clear();
                this.UpdateButtonStates();
                return;
            }
            // Pasting into the source folder is refused and the staging kept.
            FileEntry source = this.transferList[0];
            if (LocalizedTextExtensions.EqualsText(source.Name, this.currentDir))
            {
                this.messageManager.ShowToast("Choose a different folder first.", 2.0, false);
                return;
            }
            string fromPath;
            string toPath;
            int failures = 0;
            // Two passes over the staged entries: pass 0 only validates and returns on the first
            // problem, before any file is touched; pass 1 shows progress and copies or moves each
            // file, counting failures.
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 1)
                {
                    if (this.transferMode == 1)
                    {
                        this.messageManager.ShowProgress(null, "Copying file(s)...");
                    }
                    else
                    {
                        this.messageManager.ShowProgress(null, "Moving file(s)...");
                    }
                }
                for (int i = 1; i < this.transferList.Count; i++)
                {
                    FileEntry entry = this.transferList[i];
                    if (entry != null)
                    {
                        // Directories cannot be transferred; pass 0 stops on them.
                        if (entry.Kind != 0)
                        {
                            if (pass == 0)
                            {
                                this.messageManager.ShowToast(LocalizedTextExtensions.GetKeyOrNull(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false)), "Cannot copy or move directories", 2.0, false);
                                return;
                            }
                        }
                        else
                        {
                            fromPath = source.Name + "/" + entry.Name;
                            toPath = this.currentDir + "/" + entry.Name;
                            // Validation: each source file must still exist and its name must be
                            // free in currentDir.
                            if (pass == 0)
                            {
                                if (!DataFile.FileExists(fromPath, false))
                                {
                                    this.messageManager.ShowToast(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false), "Files do not exist anymore", 2.0, false);
                                    return;
                                }
                                if (DataFile.FileExists(toPath, false))
                                {
                                    this.messageManager.ShowToast(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false), "A file with the same name already exists.", 2.0, false);
                                    return;
                                }
                            }
                            else if (this.transferMode == 1)
                            {
                                // The operation handler is told of each copy with move false, and
                                // of each move below with move true, whether or not the call
                                // succeeded.
                                if (!DataFile.CopyFile(fromPath, toPath, true))
                                {
                                    failures++;
                                }
                                if (this.fileOperationHandler != null)
                                {
                                    this.fileOperationHandler.Invoke(false, fromPath, toPath);
                                }
                            }
                            else if (this.transferMode == 2)
                            {
                                if (!DataFile.MoveFile(fromPath, toPath))
                                {
                                    failures++;
                                }
                                if (this.fileOperationHandler != null)
                                {
                                    this.fileOperationHandler.Invoke(true, fromPath, toPath);
                                }
                            }
                        }
                    }
                }
            }
            // Afterwards staging is cleared, edit mode left, the short hint form used for later
            // staging, and the folder relisted before any failure toast.
            this.transferMode = 0;
            this.transferList.Clear();
            if (this.inEditMode)
            {
                this.ToggleEdit();
            }
            this.transferHintShown = true;
            this.ListDirectory();
            if (failures != 0)
            {
                this.messageManager.ShowToast(LanguageManager.FetchTextOrDefault("Common_Error", "Error", false), "Some problems occurred during the paste.", 2.0, false);
            }
        }

        //
        // Callback to actually delete a folder
        //
        public void OnDeleteAnswer(MessageWindowManager.PopupResult result)
        {
            // Only a confirmed answer acts.
            if (result != MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }
            sbyte isDir;
            // Deletes the directory at the list's first selected item; on failure relists and
            // shows a toast.
            if (!DataFile.DeleteDirectory(this.GetEntryPath(this.filesButton.GetSelectedItem(0), out isDir)))
            {
                this.ListDirectory();
                this.messageManager.ShowToast("Deletion Failed", 2.0, false);
                return;
            }
            // On success any staged transfer is dropped and the list rebuilt.
            this.transferMode = 0;
            this.transferList.Clear();
            this.ListDirectory();
        }

        //
        // Callback to actually delete files
        //
        public void OnDeleteMultipleAnswer(MessageWindowManager.PopupResult result)
        {
            if (result != MessageWindowManager.PopupResult.Confirmed)
            {
                return;
            }
            // Deletes each selected file in order; failures are counted and reported after the
            // relist.
            int selectionCount = this.filesButton.GetSelectionCount();
            if (selectionCount < 1)
            {
                return;
            }
            int failures = 0;
            for (int i = 0; i < selectionCount; i++)
            {
                int index = this.filesButton.GetSelectedItem(i);
                sbyte isDir;
                string path = this.GetEntryPath(index, out isDir);
                // A selected row that is out of range or not a file stops the loop with an error
                // toast.
                if (path == null || isDir != 0)
                {
                    this.messageManager.ShowToast("Internal Error (A)", 2.0, false);
                    return;
                }
                if (!DataFile.DeleteFile(path, true))
                {
                    failures++;
                }
            }
            this.transferMode = 0;
            this.transferList.Clear();
            this.ListDirectory();
            if (failures > 0)
            {
                this.messageManager.ShowToast("Some problems occurred during the deletion", 2.0, false);
            }
        }

        private void DeleteSelected()
        {
            // Checks the selection and asks for confirmation; the answer callbacks do the
            // deletion.
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            if (this.filesButton == null || this.entries == null)
            {
                return;
            }
            int selectionCount = this.filesButton.GetSelectionCount();
            if (selectionCount < 1)
            {
                return;
            }
            for (int i = 0; i < selectionCount; i++)
            {
                int index = this.filesButton.GetSelectedItem(i);
                sbyte isDir;
                string path = this.GetEntryPath(index, out isDir);
                // The parent link and invalid rows give error A.
                if (path == null || isDir >= 2 || isDir < 0)
                {
                    this.messageManager.ShowToast("Internal Error (A)", 2.0, false);
                    return;
                }
                if (isDir != 0)
                {
                    // A directory may be deleted only when it exists and is the sole selection.
                    if (!DataFile.DirectoryExists(path, false) || selectionCount != 1)
                    {
                        this.messageManager.ShowToast("Internal Error (B)", 2.0, false);
                        return;
                    }
                    this.messageManager.ShowQuestion("DELETE FOLDER", "Are you sure you want to delete this folder?\n\nIt must be empty first.", new MessageWindowManager.PopupCallback(this.OnDeleteAnswer));
                }
                else
                {
                    // Files: the first selected file is checked to exist, then one question covers
                    // the whole selection, worded for one or many; both answers go to
                    // OnDeleteMultipleAnswer.
                    if (!DataFile.FileExists(path, false))
                    {
                        this.messageManager.ShowToast("Internal Error (C)", 2.0, false);
                        return;
                    }
                    if (selectionCount > 1)
                    {
                        this.messageManager.ShowQuestion("DELETE FILES", "Are you sure you want to delete these file?\n\nThis cannot be undone!", new MessageWindowManager.PopupCallback(this.OnDeleteMultipleAnswer));
                        return;
                    }
                    this.messageManager.ShowQuestion("DELETE FILE", "Are you sure you want to delete this file?\n\nThis cannot be undone!", new MessageWindowManager.PopupCallback(this.OnDeleteMultipleAnswer));
                    return;
                }
            }
        }

        public void OnRenameAnswer(MessageWindowManager.PopupResult result)
        {
            // Applies the name typed into newName to the list's first selected item.
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            // Empty names and names starting with a dot are ignored without a message.
            if (result != MessageWindowManager.PopupResult.Confirmed || StringExtensions.IsNullOrEmpty(this.newName.GetValue()) || this.newName.GetValue()[0] == '.')
            {
                return;
            }
            int length = this.newName.GetValue().Length;
            for (int i = 0; i < length; i++)
            {
                // Any character from this set, which includes both slashes and the dot, rejects
                // the name with a toast.
                string invalidChars = "~`'\"'{}[]|\\/.|!@#$%^&*()";
                int invalidCount = invalidChars.Length;
                for (int j = 0; j < invalidCount; j++)
                {
                    if (this.newName.GetValue()[i] == invalidChars[j])
                    {
                        this.messageManager.ShowToast("Invalid name", 2.0, false);
                        return;
                    }
                }
            }
            sbyte isDir;
            // The parent link and invalid rows end the rename silently.
            string oldPath = this.GetEntryPath(this.filesButton.GetSelectedItem(0), out isDir);
            if (oldPath == null || StringExtensions.IsNullOrEmpty(oldPath) || isDir < 0 || isDir >= 2)
            {
                return;
            }
            // The target stays in currentDir; an existing file or directory with that name blocks
            // the rename.
            string newPath = this.currentDir;
            newPath += "/";
            newPath += (string)(ValueHolder<string>)this.newName;
            if (DataFile.FileExists(newPath, false) || DataFile.DirectoryExists(newPath, false))
            {
                this.messageManager.ShowToast("File already exists", 2.0, false);
                return;
            }
            // Rename is a move; on success the operation handler is told with move true and the
            // list rebuilt.
            if (!DataFile.MoveFile(oldPath, newPath))
            {
                this.messageManager.ShowToast("Rename failed", 2.0, false);
                return;
            }
            this.fileOperationHandler?.Invoke(true, oldPath, newPath);
            this.ListDirectory();
        }

        private void RenameSelected()
        {
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            // A fresh holder keeps an older prompt's text from leaking into this one.
            this.newName = new StringHolder(null);
            sbyte isDir = -1;
            // Prompts for a new name for the first selected row; the parent link and invalid rows
            // get no prompt.
            string name = this.GetEntryName(this.filesButton.GetSelectedItem(0), out isDir);
            if (name == null || StringExtensions.IsNullOrEmpty(name) || isDir < 0 || isDir >= 2)
            {
                return;
            }
            // The prompt starts with the entry's current name.
            this.newName.SetValue(name);
            this.messageManager.SetInputMode(Control.ControlKind2.None, false, false);
            this.messageManager.AskText(null, "Enter name:", this.newName, new MessageWindowManager.PopupCallback(this.OnRenameAnswer), null, null, null, null);
        }

        public void OnCreateFolderAnswer(MessageWindowManager.PopupResult result)
        {
            // Same name rules as rename, checked in the same order.
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            if (result != MessageWindowManager.PopupResult.Confirmed || StringExtensions.IsNullOrEmpty(this.newName.GetValue()) || this.newName.GetValue()[0] == '.')
            {
                return;
            }
            int length = this.newName.GetValue().Length;
            for (int i = 0; i < length; i++)
            {
                string invalidChars = "~`'\"'{}[]|\\/.|!@#$%^&*()";
                int invalidCount = invalidChars.Length;
                for (int j = 0; j < invalidCount; j++)
                {
                    if (this.newName.GetValue()[i] == invalidChars[j])
                    {
                        this.messageManager.ShowToast("Invalid folder name", 2.0, false);
                        return;
                    }
                }
            }
            // The folder is created in currentDir unless a file or folder of that name exists; the
            // list is then rebuilt.
            string folderPath = this.currentDir;
            folderPath += "/";
            folderPath += (string)(ValueHolder<string>)this.newName;
            if (DataFile.FileExists(folderPath, false) || DataFile.DirectoryExists(folderPath, false))
            {
                this.messageManager.ShowToast("Folder already exists", 2.0, false);
                return;
            }
            if (!DataFile.CreateDirectory(folderPath, true))
            {
                this.messageManager.ShowToast("Creation failed", 2.0, false);
                return;
            }
            this.ListDirectory();
        }

        private void CreateFolder()
        {
            if (this.messageManager == null)
            {
                Log2.Error("No mwin");
                return;
            }
            // Prompts for a folder name with a fresh empty holder; OnCreateFolderAnswer does the
            // work.
            this.newName = new StringHolder(null);
            this.messageManager.SetInputMode(Control.ControlKind2.None, false, false);
            this.messageManager.AskText(null, "Enter name:", this.newName, new MessageWindowManager.PopupCallback(this.OnCreateFolderAnswer), null, null, null, null);
        }

        public bool IsShowing()
        {
            // True between a successful Show and Close.
            return this.isOn;
        }

        //
        // Loads the preview of a selected image step by step
        //
        public bool UpdatePreview()
        {
            // Meant to be called repeatedly, each call advancing one step; returns false only
            // while the dialog is not showing.
            if (!this.isOn)
            {
                return false;
            }
            if (this.previewState != 0)
            {
                // Step 1 clears the old image. An image extension on the chosen path (jpg, gif,
                // bmp, tga or png, any case) shows Loading, disables the list and moves to step 2;
                // otherwise the state stays 1 and the next call checks again.
                if (this.previewState == 1)
                {
                    if (this.previewButton != null)
                    {
                        this.previewButton.ClearImage();
                    }
                    this.previewTexture = null;
                    if (this.previewButton != null && !this.folderMode)
                    {
                        string path = this.GetSelectedPath();
                        string extension = null;
                        if (StringExtensions.IsNotNullOrEmpty(path))
                        {
                            extension = PathUtil.GetExtension(path, false);
                        }
                        if (extension != null && (extension.Equals("jpg", StringComparison.OrdinalIgnoreCase) || extension.Equals("gif", StringComparison.OrdinalIgnoreCase) || extension.Equals("bmp", StringComparison.OrdinalIgnoreCase) || extension.Equals("tga", StringComparison.OrdinalIgnoreCase) || extension.Equals("png", StringComparison.OrdinalIgnoreCase)))
                        {
                            this.previewButton.ClearImage();
                            this.previewButton.SetText("Loading");
                            if (this.filesButton != null)
                            {
                                this.filesButton.Disable();
                            }
                            this.previewState = 2;
                        }
                    }
                }
                else if (this.previewState == 2)
                {
                    string path = this.GetSelectedPath();
                    // Step 2 loads the texture, one call after the Loading text was set. A failed
                    // load clears the texture, re-enables the list and returns to idle.
                    this.previewTexture = new ManagedTexture(this.game, null, false);
                    if (this.previewTexture.LoadImage(path, true, ManagedTexture.TextureAlphaMode.Auto))
                    {
                        this.previewState = 3;
                    }
                    else
                    {
                        this.previewTexture = null;
                        if (this.filesButton != null)
                        {
                            this.filesButton.Enable();
                        }
                        if (this.previewButton != null)
                        {
                            this.previewButton.SetText("");
                        }
                        this.previewState = 0;
                    }
                }
                else if (this.previewState == 3)
                {
                    // Step 3 shows the loaded image with 5 padding on each side, or clears the
                    // preview if no texture resulted, then re-enables the list and returns to
                    // idle.
                    if (this.previewButton != null && this.previewTexture != null && this.previewTexture.HasTexture())
                    {
                        this.previewButton.SetImage(this.previewTexture, 0);
                        this.previewButton.SetPadding(5f, 5f, 5f, 5f);
                    }
                    else
                    {
                        if (this.previewButton != null)
                        {
                            this.previewButton.ClearImage();
                        }
                        this.previewTexture = null;
                    }
                    if (this.filesButton != null)
                    {
                        this.filesButton.Enable();
                    }
                    if (this.previewButton != null)
                    {
                        this.previewButton.SetText("");
                    }
                    this.previewState = 0;
                }
            }
            return true;
        }

        //
        // Clear all the data for this object
        //
        public void Close()
        {
            // Resets title, start dir, extensions and the navigation and action handlers, and
            // drops every control reference, so SetupButtons2 must run again before Show. The
            // file-selected, edit-mode and operation handlers, rootDir and messageManager are
            // kept.
            this.SetTitle("Select File");
            this.SetStartDir(null);
            this.SetExtensions(null);
            this.SetNavigationHandler(null);
            this.SetDialogActionHandler(null);
            // The preview image is cleared only when the control belongs to the host and that host
            // is still open.
            if (this.previewButton != null && this.messageManager != null && this.previewButton.Host == this.messageManager && this.messageManager.IsOpen())
            {
                this.previewButton.ClearImage();
            }
            this.previewTexture = null;
            this.windowGroup = null;
            this.window = null;
            this.titleButton = null;
            this.pathButton = null;
            this.rootsButton = null;
            this.filesButton = null;
            this.okButton = null;
            this.cancelButton = null;
            this.previewButton = null;
            this.editButton = null;
            for (int i = 0; i < 6; i++)
            {
                this.actionButtons[i] = null;
            }
            this.inEditMode = false;
            this.historyDepth = 0;
            this.transferMode = 0;
            this.transferList.Clear();
            // NotifyClosed runs only for a dialog that was showing.
            if (this.isOn)
            {
                this.NotifyClosed();
            }
            this.ClearEntries();
            this.isOn = false;
        }

        private void ClearEntries()
        {
            // Keeps entries and entryCount in step.
            this.entries.Clear();
            this.entryCount = 0;
        }

        /// <summary>
        /// Row tints used by RefreshColours: plain and highlight for files and directories outside
        /// edit mode, the edit pair inside it.
        /// </summary>
        public static readonly ColourRGB PlainColour = new ColourRGB(1f, 1f, 1f);
        public static readonly ColourRGB HighlightColour = new ColourRGB(1f, 1f, 0.4f);
        public static readonly ColourRGB EditColour = new ColourRGB(0.7f, 1f, 1f);
        public static readonly ColourRGB EditHighlightColour = new ColourRGB(1f, 0.8f, 0.5f);

        /// <summary>
        /// One listed name. Kind is 0 for a file, 1 for a directory, 2 for the parent link, and -1
        /// for the source marker at the head of transferList.
        /// </summary>
        public class FileEntry
        {
            public LocalizedText Name;
            public sbyte Kind;
            public bool IsHidden;
        }

        /// <summary>
        /// Result given to the action handler: Cancel from the Cancel button; Accept from OK, a
        /// type-2 click or a dialog without OK; Open from the light activation path on a file.
        /// </summary>
        public enum DialogAction
        {
            Cancel = 0,
            Accept = 1,
            Open = 2
        }

        /// <summary>
        /// Raised by RaiseResult with the caller's userData.
        /// </summary>
        public delegate void DialogActionHandler(DialogAction action, object userData);

        /// <summary>
        /// Called with the full path when a file is chosen, an OK button exists and the click type
        /// does not accept at once.
        /// </summary>
        public delegate void FileSelectedHandler(string path, object userData);

        /// <summary>
        /// Told after each copy, move or rename; move is false only for copies.
        /// </summary>
        public delegate void FileOperationHandler(bool move, string fromPath, string toPath);

        /// <summary>
        /// DirectoryChanged after entering or leaving a folder, ShortcutChosen after a shortcut
        /// click, ItemActivated when a directory is activated without being entered.
        /// </summary>
        public enum NavigationEvent
        {
            DirectoryChanged = 0,
            ShortcutChosen = 1,
            ItemActivated = 2
        }

        public delegate void NavigationHandler(NavigationEvent navigationEvent, object userData);

        /// <summary>
        /// Called by ToggleEdit with the new edit state.
        /// </summary>
        public delegate void EditModeHandler(bool editMode, object userData);
    }
}
