using System;
using App;

namespace Core
{
    public partial class MessageWindowManager
    {
        /// <summary>
        /// The screen host the manager moves between screens with. ScreenHost calls this from its
        /// constructor.
        /// </summary>
        public void SetHost(ScreenHost screenHost)
        {
            if (host != null && screenHost != null && host != screenHost)
            {
                Log2.Error("Screen host replaced");
            }
            host = screenHost;
        }

        public ScreenHost GetScreens()
        {
            return host;
        }

        /// <summary>The screen shown now, or ScreenId.NotSet.</summary>
        public ScreenId GetScreen()
        {
            if (host == null)
            {
                return ScreenId.NotSet;
            }
            return host.CurrentState();
        }

        public bool HasScreen()
        {
            return host != null && host.HasState();
        }

        /// <summary>
        /// True when screen is the one shown and the manager is open; unless popups count, no popup
        /// may be on.
        /// </summary>
        public bool IsScreenShown(ScreenId screen, bool popupCounts)
        {
            if (!isOpen || GetScreen() != screen)
            {
                return false;
            }
            return popupCounts || !IsPopupOn();
        }

        /// <summary>
        /// Shows screen with param. When no screen runs yet, the screens start at it and the manager
        /// opens.
        /// </summary>
        public void OpenScreen(ScreenId screen, object param = null)
        {
            if (host == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            if (!host.IsActive())
            {
                host.Push(screen, -1);
                return;
            }
            host.Show(screen, param);
        }

        /// <summary>
        /// Starts the screens at screen. A negative cursorStatus opens the manager if it is not
        /// open (it is then closed again by PopScreen).
        /// </summary>
        public void PushScreen(ScreenId screen, sbyte cursorStatus = -1)
        {
            if (host == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            host.Push(screen, cursorStatus);
        }

        /// <summary>
        /// Stops the screens (the menus go away). A negative cursorStatus closes the manager if
        /// PushScreen opened it.
        /// </summary>
        public void PopScreen(sbyte cursorStatus = -1)
        {
            if (host == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            host.Pop(cursorStatus);
        }

        /// <summary>
        /// Closes the current screen: back to the screen it was opened from, or, when there is none,
        /// the screens stop.
        /// </summary>
        public void GoBack()
        {
            if (host == null)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            if (IsPopupOn())
            {
                EndPopup(PopupResult.None);
            }
            if (!host.GoBack())
            {
                host.Pop(-1);
            }
        }

        /// <summary>
        /// After its data changed (a country picked at the load's prompt, whose handler takes over
        /// closing): the current screen closes and the one beneath is built again.
        /// </summary>
        public void RefreshScreens()
        {
            if (host == null || !host.HasState())
            {
                return;
            }
            GoBack();
        }

        /// <summary>Finds a window by its group and window ids.</summary>
        public Window FindWindow(string groupId, string windowId, bool report = true)
        {
            WindowGroup group = desktop.FindCollection(groupId, report);
            if (group == null)
            {
                return null;
            }
            return group.FindWindowById(windowId, report);
        }

        /// <summary>Finds a control by its group, window and control ids (quietly unless report is set).</summary>
        public Control FindButton(string groupId, string windowId, string controlId, bool report = false)
        {
            Window window = FindWindow(groupId, windowId, report);
            if (window == null)
            {
                return null;
            }
            return window.FindButton(controlId, report);
        }
    }
}
