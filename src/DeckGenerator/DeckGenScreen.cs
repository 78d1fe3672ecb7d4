/*
 * Declares the deck generator screen's state: its UiManager, the DeckGen collection, the main
 * window and one field per control built by CreateButtons. The two constructors differ only in
 * which base constructor they call. Each one clears UiManager, runs Initialize, attaches alt
 * through SetController when alt is non-null, and finally takes UiManager from Screen.Host if
 * Screen is set.
 */
using System;

using Core;

namespace DeckGenerator
{
    /// <summary>
    /// Windows for Deck Generator
    /// </summary>
    public partial class DeckGenScreen : ScreenElement
    {
        /// <summary>
        /// Null until SetController or a constructor reads it from Screen.Host.
        /// </summary>
        public App.AppGame UiManager;

        /// <summary>
        /// Set by CreateDeckCollection. It is null after Initialize and after any failed collection
        /// build.
        /// </summary>
        public WindowGroup DeckCollection;

        public Window MainWindow;

        public Control NameTextLabel;

        public Control NameValueLabel;

        public Control TexQualTextLabel;

        public Control TexQualValueLabel;

        public Control FadeTextLabel;

        /// <summary>
        /// The only control field typed Slider, filled by AddSlider.
        /// </summary>
        public Slider FadeValueBox;

        public Control EditTextLabel;

        public Control EditSetValue;

        public Control CardsBackground;

        public Control ElemNameValue;

        public Control EditElemButton;

        public Control PicPanel;

        public Control CardPic1;

        public Control CardPic2;

        public Control CardPic3;

        public Control CardPic4;

        public Control CardPic5;

        public Control CardPic6;

        public Control CardPic7;

        public Control CardPic8;

        public Control CardPic9;

        public Control CardPic10;

        public Control CardPic11;

        public Control CardPic12;

        public Control CardPic13;

        public Control CardPic14;

        public Control CardBigPic1;

        public Control CardBigPic2;

        public Control CardBigPic3;

        public Control CardBigPic4;

        public Control CardBiggestPic1;

        public Control CardBiggestPic2;

        public Control NoteLabel;

        
        /// <summary>
        /// Full constructor.
        /// </summary>
        /// <param name="mngr">Screen manager, can be null if alt is not null</param>
        /// <param name="alt">Alt screen, can be null if mngr is not null</param>
        public DeckGenScreen(MessageWindowManager mngr, ScreenHost alt) : base (mngr, alt)
        {
            UiManager = null;
            Initialize();

            if (alt != null)
            {
                SetController(alt);
            }

            // Checked even when alt is null, so a Screen already set after the base constructor
            // still supplies UiManager.
            if (this.Screen != null) UiManager = this.Screen.Host;
        }

        /// <summary>
        /// Single parameter constructor.
        /// </summary>
        /// <param name="alt">Alt screen</param>
        public DeckGenScreen(ScreenHost alt) : base (alt)
        {
            UiManager = null;
            Initialize();

            if (alt != null)
            {
                SetController(alt);
            }

            // The same final step as in the two-parameter constructor.
            if (this.Screen != null) UiManager = this.Screen.Host;
        }
    }
}
