/*
 * Tracks one unlock request for the session's decks content and reports whether that content is
 * unlocked. IsUnlocked and TryUnlock handle only the Unlock kind; they log and return false for
 * any other kind or when there is no session. ShowCannotPurchasePopup clears any leftover state,
 * shows a message when it can, and returns false with kind back at None. ResetState clears kind,
 * step and the pending flag together.
 */
using System;
using App;
using Core;

namespace Hud
{
    public class UnlockGate
    {
        private GameSession2 game;
        private MessageWindowManager messages;
        private UnlockKind kind;
        private UnlockStep step;
        private bool pending;
        public UnlockGate(GameSession2 session, MessageWindowManager messageManager)
        {
            this.game = session;
            this.messages = messageManager;
            this.kind = UnlockKind.None;
            this.step = UnlockStep.Idle;
            this.pending = false;
        }
        public bool IsUnlocked(UnlockKind unlockKind)
        {
            if (this.game == null)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            if (unlockKind == UnlockKind.Unlock)
            {
                return this.game.HasDecksDlc();
            }
            Log2.Error("Unsupported: " + unlockKind.ToString());
            return false;
        }
        public bool TryUnlock(UnlockKind unlockKind)
        {
            if (this.game == null)
            {
                Log2.ReportInternalError(null);
                return false;
            }
            if (unlockKind == UnlockKind.Unlock)
            {
                // The unlock is requested with false, and true is returned once the call comes
                // back.
                this.game.UnlockDecksDlc(false);
                return true;
            }
            Log2.Error("Unsupported: " + unlockKind.ToString());
            return false;
        }

        /// <summary>
        /// Returns the pending flag and clears it, so each set flag reports true only once.
        /// </summary>
        public bool TakePendingFlag()
        {
            if (this.pending)
            {
                this.pending = false;
                return true;
            }
            return false;
        }

        public bool ShowCannotPurchasePopup(UnlockKind unlockKind)
        {
            // Leftover kind or step from an earlier call is logged and cleared before the new
            // request starts.
            if (this.kind != UnlockKind.None)
            {
                Log2.NoteWarning("Already unlocking: " + this.kind.ToString());
                ResetState(); // reset
            }
            if (this.step != UnlockStep.Idle)
            {
                Log2.NoteWarning("Action is already: " + this.step.ToString());
                ResetState(); // reset
            }
            bool canShow = false;
            // The message is shown only when the manager exists, is open and has no popup showing;
            // otherwise only a warning is logged.
            if (this.messages != null && this.messages.IsOpen() && !this.messages.IsPopupOn()) canShow = true;
            if (!canShow)
            {
                Log2.NoteWarning("Warning: Cannot show popup."); 
            }
            this.kind = unlockKind;
            // Step stays ShowingPopup after return, so the next call logs it and resets it.
            this.step = UnlockStep.ShowingPopup;
            if (canShow)
            {
                this.messages.ShowMessage("Sorry", "This item cannot be purchased.\n\nCheck the logs for more details.");
            }
            Log2.ReportNotImplemented(null);
            this.kind = UnlockKind.None;
            return false;
        }

        public void ResetState()
        {
            this.kind = UnlockKind.None;
            this.step = UnlockStep.Idle;
            this.pending = false;
        }

        public enum UnlockKind
        {
            None = 0,
            Unlock = 1,
        }
        private enum UnlockStep
        {
            Idle = 0,
            ShowingPopup = 1,
            Finished = 2,
        }
    }
}
