/*
 * Holds one recommendation screen and the host that displays it. The constructor builds the
 * screen. Show registers it with the host under the RECM id. Recommend optionally sets a close
 * callback and then asks the host to show that id with the given arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Engine;
using Engine.Audio;
using Engine.Input;
using Engine.Media;
using Engine.Storage;
using Engine.GUI;
using Hud;
using App;
using Screens;

namespace App.Friends
{
    public class RecommendController
    {
        private Core.ScreenHost screenHost;

        public static readonly ScreenId RecommendScreenId = new ScreenId("RECM");

        private Screens.RecommendScreen recommendScreen;

        public RecommendController(Core.ScreenHost host, ContactsNavigator navigator, Screens.RecommendScreen.CodeProvider provider, GameAdCarousel.Game2 game, float priority, Encryptor crypto, ContactManager contacts)
        {
            screenHost = host;
            recommendScreen = new Screens.RecommendScreen(host, navigator, provider, game, priority, crypto, contacts);
        }

        public bool Show()
        {
            if (screenHost == null || recommendScreen == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            if (!screenHost.TryEnter(RecommendScreenId, recommendScreen))
            {
                // A failed registration drops the screen, so every later Show or Recommend call
                // reports the controller as not set up.
                recommendScreen = null;
                return false;
            }
            return true;
        }

        public bool Recommend(Screens.RecommendScreen.RecommendArgs args, Screens.RecommendScreen.CloseHandler onClose = null)
        {
            if (recommendScreen == null || screenHost == null)
            {
                Log2.ReportNotSetup(null);
                return false;
            }
            // The host itself must be visible; otherwise nothing is shown and false is returned.
            if (!screenHost.IsVisible())
            {
                Log2.Error("Screens are not on.");
                return false;
            }
            // A null callback leaves in place any callback the screen already holds.
            if (onClose != null)
            {
                recommendScreen.SetCloseCallback(onClose);
            }
            screenHost.Show(RecommendScreenId, args);
            return true;
        }
    }
}
