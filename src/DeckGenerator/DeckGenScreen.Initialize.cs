/*
 * Resets the screen to an empty state: Initialize clears DeckCollection, MainWindow and every
 * control field, and both constructors call it before any host is attached.
 */
namespace DeckGenerator
{
    public partial class DeckGenScreen : Core.ScreenElement
    {
        /// <summary>
        /// Unlike the reset at the start of CreateButtons, this also clears DeckCollection and
        /// MainWindow. UiManager and Screen are left untouched.
        /// </summary>
        public override void Initialize()
        {
            this.DeckCollection = null;

            this.MainWindow = null;
            this.NameTextLabel = null;
            this.NameValueLabel = null;
            this.TexQualTextLabel = null;
            this.TexQualValueLabel = null;
            this.FadeTextLabel = null;
            this.FadeValueBox = null;
            this.EditTextLabel = null;
            this.EditSetValue = null;
            this.CardsBackground = null;
            this.ElemNameValue = null;
            this.EditElemButton = null;
            this.PicPanel = null;
            this.CardPic1 = null;
            this.CardPic2 = null;
            this.CardPic3 = null;
            this.CardPic4 = null;
            this.CardPic5 = null;
            this.CardPic6 = null;
            this.CardPic7 = null;
            this.CardPic8 = null;
            this.CardPic9 = null;
            this.CardPic10 = null;
            this.CardPic11 = null;
            this.CardPic12 = null;
            this.CardPic13 = null;
            this.CardPic14 = null;
            this.CardBigPic1 = null;
            this.CardBigPic2 = null;
            this.CardBigPic3 = null;
            this.CardBigPic4 = null;
            this.CardBiggestPic1 = null;
            this.CardBiggestPic2 = null;
            this.NoteLabel = null;
        }

    }
}
