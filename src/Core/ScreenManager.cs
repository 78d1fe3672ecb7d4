/*
 * Keeps a list of registered screens, each with a controller, and tracks the shown one both by
 * index (currentScreenIndexP) and by name (firstScreenP); MoveTo sets both together. Start opens
 * the message window when asked and enters the current screen. Show and GoBack call Initialize on
 * the controller being left, move to the target, link the entries through PreviousScreen and
 * NextScreen, and enter the target. Every switch runs the leave handlers, then EnterCurrentScreen,
 * which binds the controller and sets onP, then the enter handlers. Update and Handle forward
 * frames and input to the current controller only while onP is set.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;
using Plugin.DeviceInfo;

namespace Core
{
    /// <summary>
    /// Screen system: the registered screens and the one shown, which ScreenHost moves between.
    /// </summary>
    public class ScreenFlow
    {
        public class ScreenEntry
        {
            public ScreenId Screen;
            public ScreenElement Controller;
            /// <summary>
            /// PreviousScreen is the target of GoBack and NextScreen holds the screen most recently
            /// left for this entry; both hold NotSet when the stored name was not registered.
            /// </summary>
            public ScreenId PreviousScreen;
            public ScreenId NextScreen;
            public Engine.IVector2d LastPosition;
        }

        public delegate void ScreenCallback();
        public delegate void ScreenSwitchHandler(MessageWindowManager mWinParam);

        private AppGame gameP;
        private ScreenScaler screenP;
        private SpriteRenderer gameSP;
        private MessageWindowManager mWinP;
        private List<ScreenEntry> screensP;
        private bool onP;
        /// <summary>
        /// Name of the shown screen, returned by Current; NotSet means no screen has been chosen,
        /// and EnterCurrentScreen then refuses to run.
        /// </summary>
        private ScreenId firstScreenP;
        /// <summary>
        /// Index into screensP of the shown screen, or -1 after a failed MoveTo, Pop with 2,
        /// ResetCurrent or Clear; SetState, Queue, Update, Handle, NextState and Peek index the
        /// list with it directly.
        /// </summary>
        private int currentScreenIndexP;
        private ScreenCallback updateListener;
        private ScreenCallback beforeSwitchListener;
        private ScreenCallback afterSwitchListener;
        /// <summary>
        /// -1 until Start runs, then 1 if Start opened the message window and 0 if it did not; Pop
        /// uses it to decide whether to close the window.
        /// </summary>
        private sbyte cursorStatusP;

        /// <summary>
        /// Calls Initialize on the entry's controller when its GetController(true) is non-null,
        /// logs otherwise, then blanks the entry's fields.
        /// </summary>
        private void FreeScreens(int i)
        {
            var screen = screensP[i];
            if (screen == null)
                return;
            if (screen.Controller != null)
            {
                if (screen.Controller.GetController(true) != null)
                    screen.Controller.Initialize();
                else
                    Log2.Error("Bad controllerP");
            }

            ClearScreenStruct(screen);
        }

        //constructor
        public ScreenFlow(AppGame gameParam, MessageWindowManager mainWinParam)
        {
            gameP = gameParam;
            screenP = gameP.GetGameData();
            gameSP = gameP.GetSceneRenderer();
            if (mainWinParam == null)
                Log2.Error("No mwin");
            mWinP = mainWinParam;
            onP = false;
            currentScreenIndexP = 0;
            firstScreenP = ScreenId.NotSet;
            updateListener = null;
            beforeSwitchListener = null;
            afterSwitchListener = null;
            cursorStatusP = -1;

            screensP = new List<ScreenEntry>();
        }

        //destructor
        ~ScreenFlow()
        {
            // Runs Clear on finalization, which passes every entry through FreeScreens.
            Clear();
        }

        public void ShutdownEntries()
        {
            RemoveAllEntries();
        }

        /// <summary>
        /// Replaces any earlier update callback; only one is kept.
        /// </summary>
        public void SetOnUpdate(ScreenCallback aParam)
        { updateListener = aParam; }

        /// <summary>
        /// Handlers combine with +=, so adding the same one twice runs it twice; only Clear removes
        /// them.
        /// </summary>
        public void AddLeaveHandler(ScreenCallback aParam)
        { beforeSwitchListener += aParam; }

        public void AddEnterHandler(ScreenCallback aParam)
        { afterSwitchListener += aParam; }

        public bool Register(ScreenId screenNameParam, ScreenElement controllerParam)
        {
            // Names must be unique: registering a name again logs and returns false, leaving the
            // first entry unchanged.
            for (int i = 0; i < screensP.Count; i++)
            {
                ScreenEntry screen = screensP[i];
                if ((screen != null) && (screen.Screen == screenNameParam))
                {
                    Log2.Error("Screen [" + (screenNameParam) + "] already exists.");
                    return false;
                }
            }

            ScreenEntry newScreen = new ScreenEntry();
            // ClearScreenStruct gives the new entry NotSet links and position (-1, -1) before the
            // name and controller are filled in.
            ClearScreenStruct(newScreen);

            newScreen.Screen = screenNameParam;

            newScreen.Controller = controllerParam;

            // Entries keep registration order, which fixes the index MoveTo later stores.
            screensP.Add(newScreen);
            return true;
        }

        private ScreenEntry FindScreen(ScreenId screenNameParam, out int indexParam)
        {
            // Returns the first entry with that name together with its index; on no match it logs,
            // returns null and leaves the index at -1.
            indexParam = -1;

            for (int i = 0; i < screensP.Count; i++)
            {
                ScreenEntry screen = screensP[i];
                if ((screen != null) && (screen.Screen == screenNameParam))
                {
                    indexParam = i;
                    return screen;
                }
            }

            Log2.Error("Screen [" + (screenNameParam) + "] not found.");
            return null;
        }

        private void ClearScreenStruct(ScreenEntry screenParam)
        {
            screenParam.Controller = null;
            screenParam.NextScreen = ScreenId.NotSet;
            screenParam.PreviousScreen = ScreenId.NotSet;
            screenParam.Screen = ScreenId.NotSet;
            screenParam.LastPosition = new Engine.IVector2d(-1, -1);
        }

        public void Start(sbyte cursorStatusParam)
        {
            if (onP)
                return;

            // A negative request means automatic: 0 (use the window as it is) when the window is
            // already open, otherwise 1 (open it).
            if (cursorStatusParam < 0)
            {
                if ((mWinP != null) && mWinP.IsOpen())
                    cursorStatusParam = 0;
                else
                    cursorStatusParam = 1;
            }
            // Reset to 0 first, so a Start that does not open the window, or fails to open it, is
            // not later treated as its owner by Pop.
            cursorStatusP = 0;

            if (cursorStatusParam != 0)
            {
                if (mWinP != null)
                {
                    if (!mWinP.Open(true))
                    {
                        Log2.Fatal("Could not start the user interface");
                        return;
                    }
                    else
                        cursorStatusP = 1;
                }
                else
                    Log2.Error("No mwin");
            }

            {
                // Leave handlers fire here even though no screen is being left.
                ScreenCallback temp = beforeSwitchListener;
                if (temp != null) temp();
            }

            // onP is set inside EnterCurrentScreen, so if that returns early (window closed, no
            // screen chosen) the flow stays stopped.
            EnterCurrentScreen(null);

            {
                ScreenCallback temp = afterSwitchListener;
                if (temp != null) temp();
            }
        }

        /// <summary>
        /// Requires an open mWinP and a screen chosen through MoveTo or Show. Otherwise it
        /// logs and returns without entering any screen.
        /// </summary>
        public void EnterCurrentScreen(object paramP = null)
        {
            if (mWinP == null)
            {
                Log2.Error("No mwin");
                return;
            }
            if (!mWinP.IsOpen())
            {
                Log2.Error("MWin is not on");
                return;
            }

            if (firstScreenP == ScreenId.NotSet)
            {
                Log2.Error("No start screen set.");
                return;
            }

            ScreenEntry screen = screensP[currentScreenIndexP];
            if (screen == null)
                return;

            ScreenElement controller = screen.Controller;
            Log2.Assert(controller != null, "No controller");

            // Bind runs before onP is set and before ApplyData receives paramP; the window is
            // refreshed and focused only after the controller has its data.
            controller.Bind(mWinP);

            onP = true;

            controller.ApplyData(paramP);

            mWinP.Refresh();

            mWinP.AutoFocus();
        }

        /// <summary>
        /// A negative cursorStatusParam closes mWinP only if Start opened it. A value of 2 also
        /// forgets the current screen, so MoveTo is needed before the next Start.
        /// </summary>
        public void Pop(sbyte cursorStatusParam)
        {
            if (!onP)
                return;

            // The leaving controller's Initialize runs before the window is closed.
            RefreshCurrent();

            // A Pop with no recorded Start (cursorStatusP -1) is reported as an internal error but
            // still proceeds.
            if (cursorStatusP < 0)
                Log2.ReportInternalError((Log2.ModuleName)null);

            // Example: Start(-1) with the window closed opened it and stored 1, so Pop(-1) becomes
            // Pop(1) and closes it; if the window was already open, Pop(-1) becomes Pop(0) and
            // leaves it open.
            if (cursorStatusParam < 0)
            {
                if (cursorStatusP != 0)
                    cursorStatusParam = 1;
                else
                    cursorStatusParam = 0;
            }

            if (cursorStatusParam != 0)
            {
                if (mWinP != null)
                    mWinP.CloseManager();
                else
                    Log2.Error("No mwin");
            }

            cursorStatusP = -1;

            if (cursorStatusParam == 2)
            {
                currentScreenIndexP = -1;
                firstScreenP = ScreenId.NotSet;
            }

            // Update and Handle stop forwarding once onP is false.
            onP = false;
        }

        /// <summary>
        /// Builds the current screen again (after the layout or orientation changed).
        /// </summary>
        public void Flush()
        {
            Reset();
        }

        /// <summary>
        /// Enters the screen chosen with MoveTo: starts the flow if it is stopped, otherwise enters
        /// the current screen again.
        /// </summary>
        public void Replace(sbyte cursorStatusParam = -1)
        {
            if (onP)
                Reset();
            else
                Start(cursorStatusParam);
        }

        public bool HasState()
        { return firstScreenP != ScreenId.NotSet; }

        /// <summary>
        /// True when the current screen links back to another registered screen.
        /// </summary>
        public bool CanGoBack()
        {
            if (currentScreenIndexP < 0 || currentScreenIndexP >= screensP.Count || screensP[currentScreenIndexP] == null)
                return false;
            ScreenId prevScreen = screensP[currentScreenIndexP].PreviousScreen;
            // A link back to the screen currently shown does not count, nor does a name that is
            // not registered.
            if (prevScreen == ScreenId.NotSet || prevScreen == firstScreenP)
                return false;
            for (int i = 0; i < screensP.Count; i++)
            {
                if ((screensP[i] != null) && (screensP[i].Screen == prevScreen))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Calls Initialize on the current controller; Show, GoBack, Reset and Pop use it on the
        /// screen being left or re-entered.
        /// </summary>
        public void RefreshCurrent()
        {
            if (currentScreenIndexP < 0)
                return;
            ScreenEntry screen = screensP[currentScreenIndexP];
            if (screen == null)
                return;

            ScreenElement controller = screen.Controller;
            if (controller != null)
                controller.Initialize();
        }

        public bool MoveTo(ScreenId screenNameParam)
        {
            // The current screen is cleared before the search, so a failed MoveTo leaves no
            // current screen rather than the old one.
            firstScreenP = ScreenId.NotSet;
            currentScreenIndexP = -1;

            int index = -1;

            ScreenEntry foundScreen = FindScreen(screenNameParam, out index);

            if (foundScreen == null)
            {
                // FindScreen has already logged, so an unknown name is logged twice.
                Log2.Error("Screen [" + (screenNameParam) + "] not found.");
                return false;
            }

            currentScreenIndexP = index;
            firstScreenP = foundScreen.Screen;

            return true;
        }

        public bool SetState(ScreenId screenNameParam)
        {
            // Sets the current entry's PreviousScreen; an unregistered name, NotSet included, is
            // logged by FindScreen and stored as NotSet. currentScreenIndexP must be a valid index
            // here, because -1 makes the list indexer throw.
            var screen = screensP[currentScreenIndexP];
            if (screen == null)
                return false;

            int index = 0;
            if (FindScreen(screenNameParam, out index) != null)
            {
                screen.PreviousScreen = screenNameParam;
            }
            else
                screen.PreviousScreen = ScreenId.NotSet;

            return true;
        }

        public bool Queue(ScreenId screenNameParam)
        {
            // Same as SetState, but for the current entry's NextScreen.
            var screen = screensP[currentScreenIndexP];
            if (screen == null)
                return false;

            int index = 0;
            if (FindScreen(screenNameParam, out index) != null)
            {
                screen.NextScreen = screenNameParam;
            }
            else
                screen.NextScreen = ScreenId.NotSet;

            return true;
        }

        public void Show(ScreenId screenNameParam, object paramP = null)
        {
            // Captured before MoveTo overwrites firstScreenP, so the new entry can link back
            // to the screen being left.
            ScreenId storedCurrentScreenName = firstScreenP;
            int index = 0;
            // An unknown target returns here, before the current screen is touched.
            if (FindScreen(screenNameParam, out index) == null)
            {
                return;
            }

            RefreshCurrent();

            MoveTo(screenNameParam);
            // Both links of the new entry point to the screen just left: showing B from A stores A
            // in both B.PreviousScreen and B.NextScreen, so GoBack from B returns to A. If nothing
            // was shown before, NotSet is looked up, logged and stored.
            SetState(storedCurrentScreenName);
            Queue(storedCurrentScreenName);

            {
                ScreenCallback temp = beforeSwitchListener;
                if (temp != null) temp();
            }

            EnterCurrentScreen(paramP);

            {
                ScreenCallback temp = afterSwitchListener;
                if (temp != null) temp();
            }
        }

        public void GoBack()
        {
            if (currentScreenIndexP < 0)
                return;
            var screen = screensP[currentScreenIndexP];
            if (screen == null)
                return;

            ScreenId prevScreen = screen.PreviousScreen; //get prev screen name
            // GoBack from B with PreviousScreen A moves to A and stores B in A.NextScreen;
            // A.PreviousScreen is left as it was, so a further GoBack follows A's own link.
            ScreenId storedCurrentScreen = firstScreenP;

            // The error is only logged; the move still happens.
            if (prevScreen == storedCurrentScreen)
                Log2.Error("Prev screen is the same as the current screen.");

            int index;
            // With PreviousScreen NotSet or unregistered, FindScreen logs and nothing changes.
            if (FindScreen(prevScreen, out index) == null)
                return;

            RefreshCurrent();

            MoveTo(prevScreen);
            Queue(storedCurrentScreen);

            {
                ScreenCallback temp = beforeSwitchListener;
                if (temp != null) temp();
            }

            EnterCurrentScreen(null);

            {
                ScreenCallback temp = afterSwitchListener;
                if (temp != null) temp();
            }
        }

        public void Reset()
        {
            // Re-enters the current screen without moving: the controller is reinitialised,
            // handlers fire around EnterCurrentScreen, and the window is refreshed once more
            // afterwards.
            RefreshCurrent();

            {
                ScreenCallback temp = beforeSwitchListener;
                if (temp != null) temp();
            }

            EnterCurrentScreen(null);

            {
                ScreenCallback temp = afterSwitchListener;
                if (temp != null) temp();
            }

            if (mWinP != null)
                mWinP.Refresh();
        }

        public bool IsActive()
        { return onP; }

        public bool Update()
        {
            if (!onP)
                return false;

            // onP is checked again after the controller's Update and after the update callback,
            // because either one may have cleared it.
            ScreenEntry screen = screensP[currentScreenIndexP];
            if ((screen != null) && (screen.Controller != null))
                screen.Controller.Update();

            if ((gameP == null) || (!onP))
                return false;

            {
                ScreenCallback temp = updateListener;
                if (temp != null) temp();
            }

            // Returns true even when the callback stopped the flow, but skips popup processing in
            // that case.
            if (!onP)
                return true;

            if (mWinP != null)
                mWinP.ProcessPopups();

            return true;
        }

        public void Handle(ScreenView touchMessageParam)
        {
            if (!onP)
                return;

            ScreenEntry screen = screensP[currentScreenIndexP];
            if ((screen != null) && (screen.Controller != null))
                screen.Controller.HandleEvent(touchMessageParam);
        }

        public ScreenId Current()
        { return firstScreenP; }
        public ScreenId NextState()
        {
            // Returns the current entry's PreviousScreen, the link that GoBack follows.
            var screen = screensP[currentScreenIndexP];
            if (screen == null)
                return ScreenId.NotSet;
            return screen.PreviousScreen;
        }
        public ScreenId Peek()
        {
            // Returns the current entry's NextScreen, the screen most recently left for this
            // entry.
            var screen = screensP[currentScreenIndexP];
            if (screen == null)
                return ScreenId.NotSet;
            return screen.NextScreen;
        }

        public void ResetCurrent()
        {
            // Forgets the current screen without calling Initialize, closing the window or
            // clearing onP.
            currentScreenIndexP = -1;
            firstScreenP = ScreenId.NotSet;
        }

        public void RemoveAllEntries()
        {
            // FreeScreens calls Initialize on each controller before its entry is blanked;
            // currentScreenIndexP is not changed here.
            for (int i = 0; i < screensP.Count; i++)
                FreeScreens(i);
            screensP.Clear();
        }

        public void Clear()
        {
            RemoveAllEntries();
            // updateListener and firstScreenP keep their values; only the leave and enter
            // handlers, the index and onP are reset.
            beforeSwitchListener = null;
            afterSwitchListener = null;

            currentScreenIndexP = -1;
            onP = false;
        }
    }
}
