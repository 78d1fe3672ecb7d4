using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using App;
using Hud;
using Engine;

namespace Core
{
    /// <summary>
    /// The window manager: holds the desktop of window groups, the layouts, textures, fonts and
    /// renderer the controls draw with, routes input to the controls, runs the popups, messages
    /// and toasts, and moves between screens through the ScreenHost it is given.
    /// </summary>
    public class MessageWindowManager
    {
        public enum InputKind
        {
        }

        public struct InputEvent
        {
        }

        public enum PopupResult
        {
        }

        public delegate void PopupCallback(PopupResult result);

        public class WindowLayout
        {
        }

        public class ButtonLayout
        {
        }

        public class ButtonLayoutSet
        {
        }

        public delegate LocalizedText ButtonFactory(int index, Control button);

        public delegate string AutoplayCallback(int index, Control list);

        public enum RedrawMode
        {
        }

        public class ChoiceEntry
        {
        }

        public delegate void ChoiceCallback(int index);

        public delegate bool TextValidator(string text);

        public delegate void SelectionChangedHandler(Control selected, Control previous, bool dispose);

        public class WindowSettings
        {
        }

        public delegate void CloseHandler();

        public delegate void PanelCallback(Control panel);

        public enum ButtonIdKind
        {
        }

        public static readonly string[] OverlayButtonNames = new string[0];
    }
}
