/*
 * Runs a tutorial overlay for a solitaire game. CurrentState, the active flag and a numeric
 * pendingTrigger decide when a message box appears, when the HUD's own tutorial takes over, and
 * when the overlay is torn down. TryStart or Update move the machine out of Idle, then Update
 * waits half a second of game time before handing control to the HUD tutorial. ShowMessage lays
 * out the box and buttons in a 640x480 layout space; Draw renders them as nine-patch frames, and
 * GetHoveredButton, TryHandleClick and MoveButtonFocus hit-test them and route presses into
 * OnButtonPressed. A separate path, ShowViewOtherPrompt then OnViewOtherResponse, offers to play a
 * recorded full game for the current variant.
 */
using System;
using App;
using App.Friends;
using Core;
using Engine;
using Solitaire.Core;
using Microsoft.Xna.Framework;

namespace Hud {
    /// <summary>
    /// Owns one ManagedTexture for the frame artwork. The constructor creates it empty,
    /// PrepareAssets loads the image when it is missing, and HideOverlay releases it again.
    /// </summary>
    public class TutorialManager {
        /// <summary>
        /// Sizes both buttonBounds and buttonLabels; ShowMessage treats a button count equal to
        /// this as the three-choice layout, which stacks vertically on phones and tablets.
        /// </summary>
        public const int ButtonSlotCount = 3;
        /// <summary>
        /// Update does per-frame work only in Waiting and Finished; IsInputAllowed blocks game
        /// input in Intro and ChoosingOption; the click and focus methods ignore input in Finished
        /// because the HUD tutorial owns the screen then.
        /// </summary>
        public enum TutorialState : int { Idle , Intro , Waiting , Prompting , Finished , ChoosingOption , Dismissed }
        public enum MessageAlignment : int { Center , Left , Right }
        private GameLauncher launcher;
        private GameSession2 session;
        private GenClass rules;
        /// <summary>
        /// Layout sizes below are in the 640x480 layout space ShowMessage uses. Reset zeroes them
        /// and ApplyLayout fills only the set for the current platform, so the other platform's
        /// values stay zero.
        /// </summary>
        private float messageWidth;
        private float buttonGap;
        private float paddingX;
        private float paddingY;
        private float portraitButtonWidth;
        private float portraitButtonHeight;
        private float landscapeButtonWidth;
        private float landscapeButtonHeight;
        private Vector2 portraitTextScale;
        private Vector2 landscapeTextScale;
        private float desktopButtonWidth;
        private float desktopButtonHeight;
        private Vector2 desktopTextScale;
        private TutorialStep currentStep;
        private System.Collections.Generic.List<TutorialStep> steps;
        /// <summary>
        /// Index into steps. AdvanceStep increments it before reading, and ShowCurrentStep rejects
        /// values outside the list.
        /// </summary>
        private int stepIndex;
        private Dimension messageBounds;
        private Dimension highlightBounds;
        private bool active;
        /// <summary>
        /// Requested transition, consumed by TryStart and Update. 0 means none; 1 (in TryStart) and
        /// 2 (in Update) go straight to Waiting; 3 makes Update enter Intro and queue 2; 4 makes
        /// the Intro OK button deactivate and queue 2.
        /// </summary>
        private sbyte pendingTrigger;
        /// <summary>
        /// launcher GameTime at the moment Waiting began; Update compares the current time against
        /// this plus half a second.
        /// </summary>
        private double waitStart;
        private bool messageVisible;
        private bool highlightVisible;
        private int buttonCount;
        /// <summary>
        /// Filled by ShowMessage; only the first buttonCount entries are drawn or hit-tested, so
        /// stale rectangles beyond that count are harmless.
        /// </summary>
        private Dimension[] buttonBounds=new Dimension[ButtonSlotCount];
        public TutorialState CurrentState;
        private LocalizedText[] buttonLabels=new LocalizedText[ButtonSlotCount];
        public LocalizedText CurrentMessage;
        public ManagedTexture Renderer;
        private const float HalfTexture = 0.5f;
        private const float StartDelay = 0.50f;
        private int otherGameIndex;
        /// <summary>
        /// Reused by DrawFrame whenever alpha is exactly 1, so that case builds no new colour.
        /// </summary>
        private readonly ColourRGBA opaqueWhite=new ColourRGBA(1.0f,1.0f,1.0f,1.0f);
        /// <summary>
        /// Asserts that both the session and its game rules exist, caches the launcher, and creates
        /// the frame texture wrapper without an image before resetting all state.
        /// </summary>
        public TutorialManager(GameSession2 session) {
            this.session=session;
            Log2.Assert(this.session!=null,"No game.");
            this.rules=session.GetGameRules();
            Log2.Assert(this.rules!=null,"No gen.");
            this.launcher=this.session.GetGame();
            this.Renderer=new ManagedTexture(this.launcher,null,false);
            // Must come after launcher is assigned, because Reset calls ApplyLayout, which reads
            // launcher.ViewportManager.
            this.Reset();
            return;
        }
        /// <summary>
        /// Returns the manager to Idle: clears the message and button labels, zeroes every layout
        /// value, recomputes the layout for the current platform, and starts an empty step list.
        /// The frame texture is left loaded.
        /// </summary>
        public void Reset() {
            this.CurrentState=TutorialState.Idle;
            this.CurrentMessage=null;
            this.active=false;
            this.pendingTrigger=(sbyte)0;
            this.waitStart=0;
            this.messageVisible=false;
            this.highlightVisible=false;
            this.buttonCount=0;
            for(int i=0; i<ButtonSlotCount; ++i) {
                this.buttonLabels[i]=null;
            }
            this.messageWidth=0.0f;
            this.buttonGap=0.0f;
            this.paddingX=0.0f;
            this.paddingY=0.0f;
            this.portraitButtonWidth=0.0f;
            this.portraitButtonHeight=0.0f;
            this.landscapeButtonWidth=0.0f;
            this.landscapeButtonHeight=0.0f;
            this.portraitTextScale=Vector2.Zero;
            this.landscapeTextScale=Vector2.Zero;
            this.desktopButtonWidth=0.0f;
            this.desktopButtonHeight=0.0f;
            this.desktopTextScale=Vector2.Zero;
            // Refills the sizes zeroed just above; without this, ShowMessage would lay out a box
            // with zero width, padding and button size.
            this.ApplyLayout();
            this.currentStep=null;
            this.steps=new System.Collections.Generic.List<TutorialStep>();
            this.stepIndex=0;
            // -1 means no full game has been chosen yet; ShowViewOtherPrompt sets a real index
            // before OnViewOtherResponse reads it.
            this.otherGameIndex=-1;
            return;
        }
        /// <summary>
        /// Picks one of three size sets: tablet, phone (phone or tablet, but no tablet active) and
        /// desktop. Phones get a larger text scale and a wider message (400 against 320) than
        /// tablets. On mobile both orientations are stored, so ShowMessage and Draw can switch with
        /// IsPortraitNow without calling this again.
        /// </summary>
        public void ApplyLayout() {
            if(PlatformDetector.IsPhoneOrTablet()) {
                if(PlatformDetector.IsTabletActive()) {
                    Vector2Extensions.Set(ref this.portraitTextScale,1.6f,1.2f);
                    Vector2Extensions.Set(ref this.landscapeTextScale,1.4f,1.6f);
                    this.messageWidth=320.0f;
                    this.portraitButtonWidth=110.0f;
                    this.portraitButtonHeight=30.0f;
                    this.landscapeButtonWidth=120.0f;
                    this.landscapeButtonHeight=40.0f;
                    this.buttonGap=10.0f;
                    this.paddingX=14.0f;
                    this.paddingY=14.0f;
                }
                else {
                    Vector2Extensions.Set(ref this.portraitTextScale,2.5f,1.7f);
                    Vector2Extensions.Set(ref this.landscapeTextScale,1.7f,2.1f);
                    this.messageWidth=400.0f;
                    this.portraitButtonWidth=160.0f;
                    this.portraitButtonHeight=40.0f;
                    this.landscapeButtonWidth=130.0f;
                    this.landscapeButtonHeight=50.0f;
                    this.buttonGap=10.0f;
                    this.paddingX=14.0f;
                    this.paddingY=14.0f;
                }
                // Only the text scales go through ApplyPointScale; message width, padding and
                // button sizes stay in layout units.
                this.launcher.ViewportManager.ApplyPointScale(ref this.portraitTextScale);
                this.launcher.ViewportManager.ApplyPointScale(ref this.landscapeTextScale);
            }
            else {
                Vector2Extensions.Set(ref this.desktopTextScale,1.1f,1.1f);
                this.messageWidth=260.0f;
                this.desktopButtonWidth=110.0f;
                this.desktopButtonHeight=30.0f;
                this.buttonGap=10.0f;
                this.paddingX=10.0f;
                this.paddingY=10.0f;
                this.launcher.ViewportManager.ApplyPointScale(ref this.desktopTextScale);
            }
            return;
        }
        /// <summary>
        /// Starts the first-game intro or resumes waiting, and returns true only when it changed
        /// state. It refuses when a window other than the in-game menu is open, when a popup is
        /// showing, when the HUD has no tutorial (CanPrompt with false), or when no trigger is
        /// pending and the game has been played before.
        /// </summary>
        public bool TryStart() {
            if(this.session.GetWindows(false).IsOpen()&&this.session.GetWindows(false).GetScreen()!=MainMenuScreen2.InGameMenuScreen) {
                return false;
            }
            if(this.session.GetWindows(false).IsPopupOn()) {
                return false;
            }
            if(!this.CanPrompt(false)) {
                return false;
            }
            // A non-zero play count means this is not the first game; a pending trigger overrides
            // that check.
            if(this.pendingTrigger==(sbyte)0&&this.session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays!=0U) {
                return false;
            }
            // NumPlays is unsigned, so this only catches zero. Raising it to 1 makes the check
            // above refuse later calls that have no trigger, so the intro appears once for these
            // options.
            if(this.session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays<=0U) {
                this.session.GetUserOptions(false).GetCurrentGameOptions().GameOptions.NumPlays=1U;
            }
            // Trigger 1 skips the intro and starts the half-second delay that Update measures from
            // waitStart.
            if(this.pendingTrigger==(sbyte)1) {
                this.active=true;
                this.CurrentState=TutorialState.Waiting;
                this.waitStart=this.launcher.GameTime;
                this.pendingTrigger=(sbyte)0;
            }
            else if(this.pendingTrigger==(sbyte)0&&!this.active) {
                this.active=true;
                this.CurrentState=TutorialState.Intro;
                this.PrepareAssets();
                this.CurrentMessage=new LocalizedText(LanguageManager.FormatToken("Tutorials_FirstGameMessage",this.rules.GetCurrentGameName()));
                this.ShowMessage(this.CurrentMessage,(sbyte)1,(sbyte)1,MessageAlignment.Center,-1);
                this.PrepareAssets();
            }
            else {
                return false;
            }
            // Reached only from the two branches that started something, so a refused call never
            // consumes the trigger.
            this.pendingTrigger=(sbyte)0;
            return true;
        }
        /// <summary>
        /// Stores any value without checking it. Only TryStart, Update, Resume, Reset and the
        /// button handlers clear it, and a value none of them recognises makes TryStart return
        /// false until it is cleared.
        /// </summary>
        public void SetPendingTrigger(sbyte trigger) {
            this.pendingTrigger=trigger;
            return;
        }
        /// <summary>
        /// The HUD having a tutorial is enough. When checkInteraction is true, a positive tutorial
        /// kind from the interaction object also counts; TryStart passes false, so there only the
        /// HUD matters.
        /// </summary>
        public bool CanPrompt(bool checkInteraction) {
            if(this.session.GetHud().HasTutorial()) {
                return true;
            }
            if(checkInteraction&&this.session.GetInteraction().GetTutorialKind()>0) {
                return true;
            }
            return false;
        }
        public bool IsTutorialActive() {
            return this.active;
        }
        /// <summary>
        /// Leaves CurrentState, the message and the buttons as they are. With active false, Draw
        /// and the input methods ignore them, and Resume does nothing until something sets active
        /// again.
        /// </summary>
        public void Stop() {
            this.active=false;
            this.HideOverlay();
            return;
        }
        /// <summary>
        /// Restarts the half-second delay from the current game time and drops any queued trigger,
        /// so the next Updates count from now.
        /// </summary>
        public void Resume() {
            if(!this.active) {
                return;
            }
            this.CurrentState=TutorialState.Waiting;
            this.waitStart=this.launcher.GameTime;
            this.pendingTrigger=(sbyte)0;
            return;
        }
        /// <summary>
        /// Only the Finished and ChoosingOption states qualify. The HUD is asked to show its won
        /// message, CurrentState is not changed, and true tells the caller the dismissal was
        /// handled.
        /// </summary>
        public bool TryDismiss() {
            if(!this.active) {
                return false;
            }
            if(this.CurrentState==TutorialState.Finished||this.CurrentState==TutorialState.ChoosingOption) {
                this.session.GetHud().ShowWonMessage();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports success at once when neither this overlay nor the session's tutorial is running.
        /// Otherwise it loads the frame image once (HasTexture guards reloads), requiring an alpha
        /// channel, and fails if loading fails or the HUD is not available. Most callers here
        /// ignore the result.
        /// </summary>
        public bool PrepareAssets() {
            if(!this.active&&!this.session.GetTutorial().IsPlaying()) {
                return true;
            }
            if(!this.Renderer.HasTexture()&&!this.Renderer.LoadImage("Content/Solitaire/Misc/Tutorials.png",true,ManagedTexture.TextureAlphaMode.RequireAlpha)) {
                return false;
            }
            if(!this.session.GetHud().IsAvailable()) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Releases the frame texture; the next PrepareAssets with the overlay active loads it
        /// again.
        /// </summary>
        public void HideOverlay() {
            this.session.GetHud().DoNothing();
            this.Renderer.ReleaseTexture();
            return;
        }
        /// <summary>
        /// Called every frame. It first acts on triggers 2 and 3, then runs the current state.
        /// Example: trigger 3 enters Intro and queues 2; on the next frame 2 switches to Waiting
        /// and stamps waitStart, so Intro lasts one frame on this path.
        /// </summary>
        public void Update() {
            // A pending trigger alone is enough to go on, even while inactive; that is how
            // triggers 2 and 3 start the tutorial.
            if(this.pendingTrigger==(sbyte)0&&!this.active) {
                return;
            }
            if(this.pendingTrigger==(sbyte)2) {
                this.active=true;
                this.CurrentState=TutorialState.Waiting;
                this.waitStart=this.launcher.GameTime;
                this.pendingTrigger=(sbyte)0;
            }
            else if(this.pendingTrigger==(sbyte)3) {
                this.active=true;
                this.CurrentState=TutorialState.Intro;
                this.PrepareAssets();
                this.pendingTrigger=(sbyte)2;
            }
            if(this.active) {
                switch(this.CurrentState) {
                    case TutorialState.Waiting: {
                        // Strictly later than half a second and only once gestures are idle.
                        // Example: waitStart 10.0 gives no change at 10.4 and a change at 10.6,
                        // unless a gesture is still busy.
                        if(this.launcher.GameTime>this.waitStart+(double)0.50f&&!this.session.GetGestures().IsBusy()) {
                            this.PrepareAssets();
                            // The HUD's own tutorial takes over (Finished). Without one, an error
                            // is logged and the overlay goes to Prompting, where the OK button
                            // walks the step list.
                            if(this.session.GetHud().HasTutorial()) {
                                this.CurrentState=TutorialState.Finished;
                                this.session.GetHud().BeginTutorial();
                            }
                            else {
                                this.ReportMissingTutorial();
                                this.CurrentState=TutorialState.Prompting;
                            }
                            // Set in both branches, so the board is flagged as a tutorial game
                            // even when the HUD has no tutorial.
                            this.rules.Board.vars.TutorialGame=true;
                        }
                        break;
                    }
                    // While Finished, the HUD animates its tutorial each frame and Draw defers to
                    // the HUD's highlight.
                    case TutorialState.Finished: {
                        this.session.GetHud().UpdateAnimation();
                        break;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Handles a button index from TryHandleClick. In ChoosingOption the index maps to a
        /// choice: 0 assisted, 1 normal, 2 menu. On a paused board only two buttons exist (normal,
        /// menu), so the index is shifted by one. Any index that matches nothing keeps the default
        /// choice 2, the menu.
        /// </summary>
        public void OnButtonPressed(int button) {
            if(this.CurrentState==TutorialState.ChoosingOption) {
                // The mapping must mirror the label order ShowMessage sets for the same paused
                // flag, or the buttons would act on the wrong choice.
                sbyte choice=(sbyte)2;
                if(this.rules.Board.isPaused) {
                    if(button==0) {
                        choice=(sbyte)1;
                    }
                    if(button==1) {
                        choice=(sbyte)2;
                    }
                }
                else {
                    if(button==0) {
                        choice=(sbyte)0;
                    }
                    if(button==1) {
                        choice=(sbyte)1;
                    }
                    if(button==2) {
                        choice=(sbyte)2;
                    }
                }
                // Both game choices reset the board, tear the overlay down and start a new game.
                if(choice==(sbyte)0||choice==(sbyte)1) {
                    this.session.GetScreens(false).Start().ResetGame((sbyte)0);
                    this.CurrentState=TutorialState.Dismissed;
                    this.active=false;
                    this.ClearMessage();
                    this.HideOverlay();
                    this.session.GetDialogs().StartNewGame(null);
                    this.ClearMessage();
                }
                // The assisted choice then undoes the teardown: it becomes active in Waiting with
                // trigger 1, so the tutorial runs again on the new game after the delay.
                if(choice==(sbyte)0) {
                    this.CurrentState=TutorialState.Waiting;
                    this.waitStart=this.launcher.GameTime;
                    this.active=true;
                    this.pendingTrigger=(sbyte)1;
                }
                // Forfeits back to the menu, deactivates and releases the overlay, then shows the
                // return-to-menu message in a window.
                if(choice==(sbyte)2) {
                    this.ClearMessage();
                    this.session.GetDialogs().ReturnToMenu(MenuController.ReturnReason.Forfeit);
                    this.session.GetScreens(false).Start().StartNewGame();
                    this.active=false;
                    this.ClearMessage();
                    this.HideOverlay();
                    this.session.GetWindows(false).ShowMessage(LanguageManager.FetchText("Tutorials_ReturnMenu"));
                }
            }
            else {
                // Outside ChoosingOption, button 0 is the OK or End button. In Intro with trigger
                // 4, it deactivates and queues 2 so the next Update reactivates into Waiting.
                // Otherwise it hides the message and starts the delay directly.
                if(button==(int)0) {
                    switch(this.CurrentState) {
                        case TutorialState.Intro: {
                            if(this.pendingTrigger==4)
                            {
                                this.pendingTrigger=(sbyte)2;
                                this.active=false;
                                break;
                            }
                            this.ClearMessage();
                            this.CurrentState=TutorialState.Waiting;
                            this.waitStart=this.launcher.GameTime;
                            break;
                        }
                        case TutorialState.Prompting: {
                            // AdvanceStep returns false only once the step after the end message
                            // has been passed, so that press dismisses the overlay.
                            if(!this.AdvanceStep()) {
                                this.CurrentState=TutorialState.Dismissed;
                                this.active=false;
                                this.ClearMessage();
                                this.HideOverlay();
                            }
                            break;
                        }
                    }
                }
                else if(button==(int)1) {
                    this.active=false;
                    this.ClearMessage();
                    this.HideOverlay();
                }
            }
            return;
        }
        /// <summary>
        /// True only while active and a message is showing.
        /// </summary>
        public bool IsAwaitingClick() {
            if(!this.IsTutorialActive()) {
                return false;
            }
            return this.messageVisible;
        }
        /// <summary>
        /// Hides the text and buttons but leaves the box and button rectangles and CurrentState as
        /// they are; Draw still runs but draws no frames or labels.
        /// </summary>
        public void ClearMessage() {
            this.messageVisible=false;
            this.buttonCount=0;
            for(int i=0; i<ButtonSlotCount; ++i) {
                this.buttonLabels[i]=null;
            }
            this.CurrentMessage=null;
            return;
        }
        /// <summary>
        /// Converts edge coordinates to X, Y, width and height; it does not check that right is at
        /// least left or that bottom is at least top.
        /// </summary>
        public void SetHighlight(bool visible,float left,float top,float right,float bottom) {
            this.highlightVisible=visible;
            this.highlightBounds.X=left;
            this.highlightBounds.Y=top;
            this.highlightBounds.W=right-left;
            this.highlightBounds.H=bottom-top;
            return;
        }
        /// <summary>
        /// Sets the message, chooses the button labels and count, measures the text, and computes
        /// the box and button rectangles that Draw and the hit tests use. A null or blank message
        /// clears everything instead.
        /// </summary>
        public void ShowMessage(LocalizedText message,sbyte primaryButton,sbyte secondaryButton,MessageAlignment alignment,int highlightSource=-1) {
            if(message==null||LocalizedTextExtensions.IsBlank(message)) {
                this.ClearMessage();
                return;
            }
            // The same object as CurrentMessage is kept. Otherwise a new LocalizedText is built
            // from the key, so the stored message is a separate object from the caller's.
            if(!object.ReferenceEquals(message,this.CurrentMessage)) {
                this.CurrentMessage=new LocalizedText(message.GetKey());
            }
            this.messageVisible=true;
            this.buttonCount=0;
            // The choice labels depend on the paused flag in the same way OnButtonPressed's
            // mapping does: two buttons when paused, three otherwise.
            if(this.CurrentState==TutorialState.ChoosingOption) {
                if(this.rules.Board.isPaused) {
                    this.buttonLabels[0]=LanguageManager.FetchText("Tutorials_ButtonNormalGame");
                    this.buttonLabels[1]=LanguageManager.FetchText("Tutorials_ButtonMenu");
                    this.buttonCount=2;
                }
                else {
                    this.buttonLabels[0]=LanguageManager.FetchText("Tutorials_ButtonAssistedGame");
                    this.buttonLabels[1]=LanguageManager.FetchText("Tutorials_ButtonNormalGame");
                    this.buttonLabels[2]=LanguageManager.FetchText("Tutorials_ButtonMenu");
                    this.buttonCount=ButtonSlotCount;
                }
            }
            else {
                // A non-zero primary gives OK, or End when it is 2. A non-zero secondary adds
                // Cancel, but only together with a primary. The Cancel label is filled even when
                // only one button is counted; it is just not drawn.
                if(primaryButton!=(sbyte)0&&secondaryButton!=(sbyte)0) {
                    this.buttonCount=2;
                }
                else if(primaryButton!=(sbyte)0) {
                    this.buttonCount=1;
                }
                else {
                    this.buttonCount=0;
                }
                if(primaryButton==(sbyte)2) {
                    this.buttonLabels[0]=LanguageManager.FetchText("Tutorials_ButtonEnd");
                }
                else {
                    this.buttonLabels[0]=LanguageManager.FetchText("Common_ButtonOk");
                }
                this.buttonLabels[1]=LanguageManager.FetchText("Popup_Cancel");
            }
            this.session.GetDisplay().SetTint(1.0f,1.0f,1.0f,1.0f);
            // With no text this only applies the platform text scale, so LayoutText measures at
            // the same scale Draw will use.
            this.PositionCursor(null,0);
            float textWidth;
            float textHeight;
            int lineCount;
            bool truncated;
            // Laid out at the origin within messageWidth by 480 only to get the wrapped text size;
            // Draw repeats the layout at the real box position.
            this.session.GetDisplay().LayoutText(0.0f,
                          0.0f,
                          this.messageWidth,
                          480.0f,
                          TextRenderer.HorizontalAlignment.Left,
                          TextRenderer.VerticalAlignment.Top,
                          this.CurrentMessage,
                          false,
                          0,
                          null,
                          out textWidth,
                          out textHeight,
                          out lineCount,
                          out truncated);
            float buttonWidth;
            float buttonHeight;
            if(PlatformDetector.IsPhoneOrTablet()) {
                if(this.launcher.IsPortraitNow()) {
                    buttonWidth=this.portraitButtonWidth;
                    buttonHeight=this.portraitButtonHeight;
                }
                else {
                    buttonWidth=this.landscapeButtonWidth;
                    buttonHeight=this.landscapeButtonHeight;
                }
            }
            else {
                // The desktop button width follows the viewport's horizontal fit, while its height
                // stays fixed.
                buttonWidth=this.desktopButtonWidth*this.launcher.ViewportManager.fitX;
                buttonHeight=this.desktopButtonHeight;
            }
            // Widens the choice buttons on mobile by half; for example a portrait phone button
            // grows from 160 to 240.
            if(PlatformDetector.IsPhoneOrTablet()&&this.CurrentState==TutorialState.ChoosingOption) {
                buttonWidth=buttonWidth*1.5f;
            }
            // Widens the text area so the button row fits. Example: two desktop buttons 110 wide
            // at fitX 1 give a threshold of 231; text 200 wide is raised to 242, and the box below
            // becomes 242 + 3*10 = 272 wide.
            if(this.buttonCount==ButtonSlotCount&&textWidth<buttonWidth*3.1f) {
                textWidth=buttonWidth*3.3f;
            }
            else if(this.buttonCount==2&&textWidth<buttonWidth*2.1f) {
                textWidth=buttonWidth*2.2f;
            }
            else if(this.buttonCount==1&&textWidth<buttonWidth*1.1f) {
                textWidth=buttonWidth*1.1f;
            }
            // Adds three paddings each way. The height also reserves one button row plus a gap, so
            // for the desktop example it is textHeight + 30 + 30 + 10.
            this.messageBounds.W=textWidth+this.paddingX*3;
            this.messageBounds.H=textHeight+this.paddingY*3+buttonHeight+this.buttonGap;
            // Three stacked mobile buttons need two more rows, each one button height plus half a
            // gap.
            if(this.buttonCount==ButtonSlotCount&&PlatformDetector.IsPhoneOrTablet()) {
                this.messageBounds.H+=(buttonHeight+this.buttonGap/2.0f)*2;
            }
            // Centres the box vertically on y 240, the middle of the 480-high layout space.
            this.messageBounds.Y=240.0f-this.messageBounds.H/2;
            Vector3 focus=Vector3.Zero;
            if(highlightSource==500) {
                focus=this.rules.Board.rules.State.Pos;
            }
            else if(highlightSource==400) {
                focus=this.rules.Board.ruleSet.State.Pos;
            }
            else if(highlightSource==600) {
                if(this.rules.Board.reserves.GetCount()>0) {
                    for(int i=0; i<this.rules.Board.reserves.GetCount(); ++i) {
                        focus+=this.rules.Board.reserves.GetGroup(i).State.Pos;
                    }
                    focus.X/=this.rules.Board.reserves.GetCount();
                    focus.Y/=this.rules.Board.reserves.GetCount();
                    focus.Z/=this.rules.Board.reserves.GetCount();
                }
            }
            // Left pins the box at x 80, and Right ends it at x 560, which is 80 from the right
            // edge of the 640 width.
            if(alignment==MessageAlignment.Center) {
                this.messageBounds.X=320.0f-this.messageBounds.W/2;
            }
            else if(alignment==MessageAlignment.Left) {
                this.messageBounds.X=80.0f;
            }
            else if(alignment==MessageAlignment.Right) {
                this.messageBounds.X=560.0f-this.messageBounds.W;
            }
            // The right edge is clamped before the left, so a box wider than 640 starts at 0 and
            // runs past the right side; the vertical clamps work the same way.
            if(this.messageBounds.X+this.messageBounds.W>640.0f) {
                this.messageBounds.X=640.0f-this.messageBounds.W;
            }
            if(this.messageBounds.X<0.0f) {
                this.messageBounds.X=0.0f;
            }
            if(this.messageBounds.Y+this.messageBounds.H>480.0f) {
                this.messageBounds.Y=480.0f-this.messageBounds.H;
            }
            if(this.messageBounds.Y<0.0f) {
                this.messageBounds.Y=0.0f;
            }
            // All buttons share the bottom row by default: top at the box bottom minus one button
            // height and one gap.
            for(int i=0; i<this.buttonCount; ++i) {
                this.buttonBounds[i].W=buttonWidth;
                this.buttonBounds[i].H=buttonHeight;
                this.buttonBounds[i].Y=this.messageBounds.Y+this.messageBounds.H-buttonHeight-this.buttonGap;
            }
            float centerX=(this.messageBounds.X+this.messageBounds.W/2.0f);
            // Three mobile buttons get a fixed width (300 portrait, 220 landscape), are centred on
            // x 320 rather than on the box, and are stacked top to bottom. Example with height 40
            // and gap 10: the tops are at bottom-140, bottom-95 and bottom-50.
            if(this.buttonCount==ButtonSlotCount) {
                if(PlatformDetector.IsPhoneOrTablet()) {
                    for(int i=0; i<this.buttonCount; ++i) {
                        if(this.launcher.IsPortraitNow()) {
                            this.buttonBounds[i].W=300.0f;
                        }
                        else {
                            this.buttonBounds[i].W=220.0f;
                        }
                        this.buttonBounds[i].H=buttonHeight;
                        this.buttonBounds[i].X=320.0f-this.buttonBounds[i].W/2;
                        this.buttonBounds[i].Y=this.messageBounds.Y+this.messageBounds.H-(buttonHeight+this.buttonGap/2.0f)*(ButtonSlotCount-i)-this.buttonGap/2;
                    }
                }
                else {
                    // On desktop the middle button is centred on the box and the other two sit 10
                    // units to each side, all using button 0's width.
                    this.buttonBounds[1].X=centerX-this.buttonBounds[0].W/2;
                    this.buttonBounds[0].X=this.buttonBounds[1].X-this.buttonBounds[0].W-10.0f;
                    this.buttonBounds[2].X=this.buttonBounds[1].X+this.buttonBounds[0].W+10.0f;
                }
            }
            else if(this.buttonCount==2) {
                // Button 0 ends 10 units left of the box centre and button 1 starts 10 units right
                // of it.
                this.buttonBounds[0].X=centerX-this.buttonBounds[0].W/2-this.buttonBounds[0].W/2-10.0f;
                this.buttonBounds[1].X=centerX+this.buttonBounds[0].W/2-this.buttonBounds[0].W/2+10.0f;
            }
            else if(this.buttonCount==1) {
                this.buttonBounds[0].X=centerX-this.buttonBounds[0].W/2;
            }
            return;
        }
        /// <summary>
        /// Applies the text scale for the platform and orientation. When text and a positive
        /// maxWidth are given, the text is measured at that scale and only the X scale is reduced
        /// to fit. Example: width 300 and maxWidth 240 give a ratio of 0.8, so a desktop X scale of
        /// 1.1 becomes 0.88.
        /// </summary>
        public void PositionCursor(LocalizedText text=null,float maxWidth=0) {
            if(PlatformDetector.IsPhoneOrTablet()) {
                if(this.launcher.IsPortraitNow()) {
                    this.session.GetDisplay().SetScale(this.portraitTextScale);
                }
                else {
                    this.session.GetDisplay().SetScale(this.landscapeTextScale);
                }
            }
            else {
                this.session.GetDisplay().SetScale(this.desktopTextScale);
            }
            if(text!=null&&maxWidth>0) {
                float width=this.session.GetDisplay().MeasureTextWidth(text?.GetKey(),true);
                if(width>maxWidth) {
                    float ratio=maxWidth/width;
                    if(PlatformDetector.IsPhoneOrTablet()) {
                        if(this.launcher.IsPortraitNow()) {
                            this.session.GetDisplay().SetScale(this.portraitTextScale.X*ratio,this.portraitTextScale.Y);
                        }
                        else {
                            this.session.GetDisplay().SetScale(this.landscapeTextScale.X*ratio,this.landscapeTextScale.Y);
                        }
                    }
                    else {
                        this.session.GetDisplay().SetScale(this.desktopTextScale.X*ratio,this.desktopTextScale.Y);
                    }
                }
            }
            return;
        }
        public void RefreshHighlight() {
            if(!this.active) {
                return;
            }
            if(this.CurrentState==TutorialState.Finished) {
                return;
            }
            return;
        }
        /// <summary>
        /// Draws nothing while inactive and defers to the HUD's highlight in Finished. Otherwise it
        /// draws the frames of the box and buttons first, then a text pass for the message and
        /// labels.
        /// </summary>
        public void Draw() {
            if(!this.active) {
                return;
            }
            if(this.CurrentState==TutorialState.Finished) {
                this.session.GetHud().DrawHighlight();
                return;
            }
            // A frame may already be open; FinishFrame runs only if this call opened one, so an
            // outer frame is left to its owner.
            bool restore=this.launcher.SceneRenderer.TryBeginFrame(true);
            this.launcher.SceneRenderer.ResetBlendMode();
            if(this.messageVisible) {
                this.DrawFrame(in this.messageBounds,1.0f);
            }
            for(int i=0; i<this.buttonCount; ++i) {
                this.DrawFrame(in this.buttonBounds[i],1.0f);
            }
            // Blending is switched off once the frames are drawn, before the text pass begins.
            this.launcher.SceneRenderer.DisableBlend();
            this.session.GetDisplay().BeginDrawingDefault((sbyte)1);
            this.session.GetDisplay().SetTint(1.0f,1.0f,1.0f,1.0f);
            // The scale is set again here because other drawing may have changed it since
            // ShowMessage measured the text.
            if(PlatformDetector.IsPhoneOrTablet()) {
                if(this.launcher.IsPortraitNow()) {
                    this.session.GetDisplay().SetScale(this.portraitTextScale);
                }
                else {
                    this.session.GetDisplay().SetScale(this.landscapeTextScale);
                }
            }
            else {
                this.session.GetDisplay().SetScale(this.desktopTextScale);
            }
            if(this.messageVisible) {
                // Lays out the message inside the padding on every side, matching the size
                // ShowMessage measured.
                this.session.GetDisplay().LayoutText(this.messageBounds.X+this.paddingX,
                              this.messageBounds.Y+this.paddingY,
                              this.messageBounds.W-this.paddingX-this.paddingX,
                              this.messageBounds.H-this.paddingY-this.paddingY,
                              TextRenderer.HorizontalAlignment.Left,
                              TextRenderer.VerticalAlignment.Top,
                              this.CurrentMessage,
                              true,
                              0);
            }
            for(int i=0; i<this.buttonCount; ++i) {
                // Each label is drawn at its button's centre.
                float labelX=this.buttonBounds[i].X+this.buttonBounds[i].W/2.0f;
                float labelY=this.buttonBounds[i].Y+this.buttonBounds[i].H/2.0f;
                this.session.GetDisplay().DrawTextAligned(labelX,labelY,this.buttonLabels[i],false);
            }
            this.session.GetDisplay().EndDrawing();
            if(restore) {
                this.launcher.SceneRenderer.FinishFrame();
            }
            return;
        }
        /// <summary>
        /// Uses the top-left quarter of the texture (UV 0 to 0.5) as frame art, with 8-unit corners
        /// that map to 0.1 of UV.
        /// </summary>
        public void DrawFrame(in Dimension dim,float alpha=1.0f) {
            ColourRGBA colour=(alpha==1.0f?opaqueWhite:new ColourRGBA(1,1,1,alpha));
            this.DrawNinePatch(this.Renderer,
                   in dim,
                   0.0f,
                   0.0f,
                   0.5f,
                   0.50f,
                   8,
                   8,
                   0.10f,
                   0.10f,
                   in colour);
            return;
        }
        /// <summary>
        /// Splits dim into a 3x3 grid. Corners keep cornerWidth by cornerHeight, edge pieces
        /// stretch along one axis, and the centre stretches along both; each piece samples the
        /// matching part of the u0..u1, v0..v1 region inset by cornerU and cornerV. It expects dim
        /// to be at least twice the corner size each way.
        /// </summary>
        public void DrawNinePatch(ManagedTexture texture,
                      in Dimension dim,
                      float u0,
                      float v0,
                      float u1,
                      float v1,
                      float cornerWidth,
                      float cornerHeight,
                      float cornerU,
                      float cornerV,
                      in ColourRGBA col) {
            float cw=cornerWidth;
            float ch=cornerHeight;
            // The tint is set once for all nine pieces; DrawRectNoColor draws each with that tint.
            texture.SetTint(in col);
            texture.SetRect(dim.X,dim.Y,cw,ch);
            texture.DrawRectNoColor(u0,v0,u0+cornerU,v0+cornerV,false);
            texture.SetRect(dim.X+cw,dim.Y,dim.W-cw-cw,ch);
            texture.DrawRectNoColor(u0+cornerU,v0,u1-cornerU,v0+cornerV,false);
            texture.SetRect(dim.X+dim.W-cw,dim.Y,cw,ch);
            texture.DrawRectNoColor(u1-cornerU,v0,u1,v0+cornerV,false);
            texture.SetRect(dim.X,dim.Y+ch,cw,dim.H-ch-ch);
            texture.DrawRectNoColor(u0,v0+cornerV,u0+cornerU,v1-cornerV,false);
            texture.SetRect(dim.X+cw,dim.Y+ch,dim.W-cw-cw,dim.H-ch-ch);
            texture.DrawRectNoColor(u0+cornerU,v0+cornerV,u1-cornerU,v1-cornerV,false);
            texture.SetRect(dim.X+dim.W-cw,dim.Y+ch,cw,dim.H-ch-ch);
            texture.DrawRectNoColor(u1-cornerU,v0+cornerV,u1,v1-cornerV,false);
            texture.SetRect(dim.X,dim.Y+dim.H-ch,cw,ch);
            texture.DrawRectNoColor(u0,v1-cornerV,u0+cornerU,v1,false);
            texture.SetRect(dim.X+cw,dim.Y+dim.H-ch,dim.W-cw-cw,ch);
            texture.DrawRectNoColor(u0+cornerU,v1-cornerV,u1-cornerU,v1,false);
            texture.SetRect(dim.X+dim.W-cw,dim.Y+dim.H-ch,cw,ch);
            texture.DrawRectNoColor(u1-cornerU,v1-cornerV,u1,v1,false);
            // Resets the texture coordinates after the nine pieces are drawn.
            texture.ResetTexCoordsPending();
            return;
        }
        /// <summary>
        /// True only on desktop while the overlay is active and not handed to the HUD tutorial.
        /// </summary>
        public bool IsMouseMode() {
            if(!this.active) {
                return false;
            }
            if(PlatformDetector.IsPhoneOrTablet()) {
                return false;
            }
            if(this.CurrentState==TutorialState.Finished) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns whether the click was consumed. Over a button, only a plain press (action 0, not
        /// held) fires it, and other actions are swallowed. Off the buttons, desktop swallows every
        /// click while the overlay is up, but mobile lets it through to the game.
        /// </summary>
        public bool TryHandleClick(sbyte action,bool held) {
            if(!this.active) {
                return false;
            }
            if(this.CurrentState==TutorialState.Finished) {
                return false;
            }
            System.Nullable<int> hovered=this.GetHoveredButton();
            if(hovered!=null) {
                if(action!=(sbyte)0|held) {
                    return true;
                }
                this.OnButtonPressed(hovered.Value);
                return true;
            }
            if(PlatformDetector.IsPhoneOrTablet()) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hit-tests the screen pointer against the first buttonCount rectangles, with left and top
        /// edges inclusive and right and bottom exclusive; the first match wins.
        /// </summary>
        private System.Nullable<int> GetHoveredButton() {
            ref Vector2 pointer=ref this.session.GetScreenPointer();
            for(int i=0; i<this.buttonCount; ++i) {
                ref Dimension bounds=ref this.buttonBounds[i];
                if(pointer.X>=bounds.X&&pointer.X<bounds.X+bounds.W&&pointer.Y>=bounds.Y&&pointer.Y<bounds.Y+bounds.H) {
                    return i;
                }
            }
            return null;
        }
        /// <summary>
        /// Moves the mouse pointer to a neighbouring button's centre. With nothing hovered it goes
        /// to button 0, or to button 1 when moving forward and there is more than one button. At
        /// either end nothing moves, yet true is still returned. Example: with 3 buttons, button 2
        /// hovered and direction +1, the pointer stays where it is.
        /// </summary>
        public bool MoveButtonFocus(sbyte direction,sbyte axis) {
            if(!this.active) {
                return false;
            }
            if(this.CurrentState==TutorialState.Finished) {
                return false;
            }
            System.Nullable<int> next;
            next=null;
            System.Nullable<int> hovered=this.GetHoveredButton();
            if(hovered==null) {
                if(this.buttonCount>0) {
                    next=0;
                    if(this.buttonCount>1&&direction>0) {
                        next=1;
                    }
                }
            }
            else if(direction<0&&hovered.Value>0) {
                next=hovered.Value-1;
            }
            else if(direction>0&&hovered.Value<this.buttonCount-1) {
                next=hovered.Value+1;
            }
            if(next==null) {
                return true;
            }
            ref Dimension target=ref this.buttonBounds[next.Value];
            this.launcher.ViewportManager.SetScaledMousePosition(new Vector2(target.CenterX,target.CenterY));
            return true;
        }
        /// <summary>
        /// Game input is blocked only while active in Intro or ChoosingOption.
        /// </summary>
        public bool IsInputAllowed() {
            if(!this.active) {
                return true;
            }
            if(this.CurrentState==TutorialState.Intro) {
                return false;
            }
            if(this.CurrentState==TutorialState.ChoosingOption) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// One tutorial step. HighlightSource picks a board group (10 foundations, 600 reserves,
        /// 400 ruleSet, 500 rules), HighlightStart and HighlightCount pick a range within it, and
        /// MessageKey and Alignment feed ShowMessage.
        /// </summary>
        private class TutorialStep {
            public int HighlightSource;
            public int HighlightStart;
            public int HighlightCount;
            public string MessageKey;
            public MessageAlignment Alignment;
            public float OffsetX;
            public float OffsetY;
            public TutorialStep() { }
        }
        /// <summary>
        /// Logs the current variant and returns false.
        /// </summary>
        public bool ReportMissingTutorial() {
            Log2.Error("No tutorials set for game "+this.session.GetGameRules().variant.ToString());
            return false;
        }
        /// <summary>
        /// Advances one step. Inside the list it shows that step. Exactly one past the end it hides
        /// the highlight and shows the end message with a single End button. Further on it returns
        /// false, so OnButtonPressed dismisses. Example: with an empty list, stepIndex goes from 0
        /// to 1, past the end, so the first OK dismisses.
        /// </summary>
        public bool AdvanceStep() {
            this.stepIndex++;
            if(this.stepIndex>=this.steps.Count) {
                if(this.stepIndex==this.steps.Count) {
                    this.SetHighlight(false,0,0,0,0);
                    string rulesHint;
                    // The rules hint differs by platform, naming a button on mobile and a key on
                    // desktop, and it is inserted into the end message.
                    if(PlatformDetector.IsPhoneOrTablet()) {
                        var text=LanguageManager.FetchText("Tutorias_TheRulesButton");
                        rulesHint=text?.GetKey();
                    }
                    else {
                        var text=LanguageManager.FetchText("Tutorias_TheRulesKey");
                        rulesHint=text?.GetKey();
                    }
                    string message=LanguageManager.FormatToken("Tutorias_EngGameMsg",rulesHint);
                    this.ShowMessage(new LocalizedText(message),(sbyte)2,(sbyte)0,MessageAlignment.Center,-1);
                    return true;
                }
                return false;
            }
            this.ShowCurrentStep();
            return true;
        }
        /// <summary>
        /// Checks the index, highlights the step's board group, and shows its message with one OK
        /// button and its alignment. The step's highlight source also goes to ShowMessage.
        /// </summary>
        public bool ShowCurrentStep() {
            if(this.steps==null) {
                return false;
            }
            if(this.stepIndex<0||this.stepIndex>=this.steps.Count) {
                return false;
            }
            this.currentStep=this.steps[this.stepIndex];
            if(this.currentStep==null) {
                return false;
            }
            this.UpdateHighlightBounds(this.currentStep.HighlightSource,this.currentStep.HighlightStart,this.currentStep.HighlightCount);
            sbyte buttons=(sbyte)1;
            if(this.stepIndex>=this.steps.Count) {
                buttons=(sbyte)2;
            }
            this.ShowMessage(LanguageManager.FetchText(this.currentStep.MessageKey),buttons,(sbyte)0,this.currentStep.Alignment,this.currentStep.HighlightSource);
            return true;
        }
        /// <summary>
        /// Computes the end of the range: start+count when count is positive, otherwise the whole
        /// group for the source; an unknown source leaves the highlight unchanged. The rectangle is
        /// the bounding box of the group positions, grown by half a card plus a margin, with Y
        /// negated so that top is -maxY.
        /// </summary>
        public void UpdateHighlightBounds(int source,int start,int count) {
            int end=0;
            if(count>0) {
                end=start+count;
            }
            else if(source==10) {
                end=this.session.GetGameRules().Board.foundations.GetCount();
            }
            else if(source==600) {
                end=this.session.GetGameRules().Board.reserves.GetCount();
            }
            else if(source==400) {
                end=1;
            }
            else if(source==500) {
                end=1;
            }
            else {
                return;
            }
            float minX=0.0f;
            float minY=0.0f;
            float maxX=0.0f;
            float maxY=0.0f;
            float marginX;
            float marginY;
            // If start is not below end, the loop does not run and the box is a card-sized
            // rectangle around the origin.
            for(int i=start;i<end;++i) {
                System.Nullable<Vector3> pos;
                pos=null;
                if(source==10) {
                    pos=this.session.GetGameRules().Board.foundations.GetGroup(i).State.Pos;
                }
                else if(source==600) {
                    pos=this.session.GetGameRules().Board.reserves.GetGroup(i).State.Pos;
                }
                else if(source==400) {
                    pos=this.session.GetGameRules().Board.ruleSet.State.Pos;
                }
                else if(source==500) {
                    pos=this.session.GetGameRules().Board.rules.State.Pos;
                }
                else {
                    return;
                }
                if(pos==null) {
                    return;
                }
                if(i==start) {
                    minX=pos.Value.X;
                    maxX=pos.Value.X;
                    minY=pos.Value.Y;
                    maxY=pos.Value.Y;
                }
                else {
                    if(pos.Value.X<minX) {
                        minX=pos.Value.X;
                    }
                    if(pos.Value.X>maxX) {
                        maxX=pos.Value.X;
                    }
                    if(pos.Value.Y<minY) {
                        minY=pos.Value.Y;
                    }
                    if(pos.Value.Y>maxY) {
                        maxY=pos.Value.Y;
                    }
                }
            }
            marginX=1.0f;
            marginY=1.5f;
            // Example: x positions 2 and 6 with half card width 1 and margin 1 give minX 0 and
            // maxX 8.
            minX-=this.session.GetDeckFactory().HalfCardWidth+marginX;
            maxX+=this.session.GetDeckFactory().HalfCardWidth+marginX;
            minY-=this.session.GetDeckFactory().HalfCardHeight+marginY;
            maxY+=this.session.GetDeckFactory().HalfCardHeight+marginY;
            this.SetHighlight(true,
                   minX,
                   -maxY,
                   maxX,
                   -minY);
            return;
        }
        /// <summary>
        /// Maps the current variant to kind 1 or 2, and 0 for any other variant.
        /// ShowViewOtherPrompt plays kind 1 directly and looks kind 2 up by code name.
        /// </summary>
        public sbyte GetTutorialKind() {
            if(this.rules.variant==this.rules.AcesUpIndex) {
                return 1;
            }
            if(this.rules.variant==this.rules.CanfieldIndex) {
                return 1;
            }
            if(this.rules.variant==this.rules.VariantTableauFoundation) {
                return 1;
            }
            if(this.rules.variant==this.rules.ModeKlondikeFive) {
                return 1;
            }
            if(this.rules.variant==this.rules.ModeFoundationOne) {
                return 2;
            }
            if(this.rules.variant==this.rules.ExemptGame1) {
                return 2;
            }
            if(this.rules.variant==this.rules.ExemptGame2) {
                return 1;
            }
            if(this.rules.variant==this.rules.ExemptGame3) {
                return 1;
            }
            if(this.rules.variant==this.rules.CrazyQueensIndex) {
                return 1;
            }
            if(this.rules.variant==this.rules.ModeReverseDeal) {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Both variants that GetTutorialKind gives kind 2 return the same code name; any other
        /// variant reports an internal error and returns null.
        /// </summary>
        public string GetGameCodeName() {
            if(this.rules.variant==this.rules.ModeFoundationOne) {
                return "SP2S";
            }
            if(this.rules.variant==this.rules.ExemptGame1) {
                return "SP2S";
            }
            Log2.ReportInternalError(null);
            return null;
        }
        /// <summary>
        /// Runs only from the main screen of the open main menu. Kind 1 picks the full game for the
        /// variant and starts it without asking. Otherwise the game is found by code name, an index
        /// of 0 or below is rejected, and the player is asked with both game names.
        /// </summary>
        public void ShowViewOtherPrompt() {
            if(this.session.GetGameState()!=GameSession2.GameState.MainMenu||!this.session.GetWindows(false).IsOpen()||this.session.GetWindows(false).GetScreen()!=MainMenuScreen2.MainScreen) {
                Log2.Error("Not in main menu");
                return;
            }
            if(this.GetTutorialKind()==(sbyte)1) {
                this.otherGameIndex=this.rules.GetFullGameCodeIndex(this.rules.variant);
                // Calls the response handler directly with Confirmed, the same path a yes from the
                // question takes.
                this.OnViewOtherResponse(MessageWindowManager.PopupResult.Confirmed);
                return;
            }
            string codeName=this.GetGameCodeName();
            if(codeName==null) {
                Log2.ReportInternalError(null);
                return;
            }
            int index=this.rules.FindFullGameIndexByCodeName(codeName);
            if(index<=0) {
                Log2.ReportInternalError(null);
                return;
            }
            this.otherGameIndex=index;
            string message=LanguageManager.FormatTokenWithTwoArgs("Tutorials_ViewOtherMsg",this.rules.GetFullGameName(index),this.rules.GetCurrentGameName());
            if(message==null) {
                return;
            }
            this.session.GetWindows(false).ShowQuestion(null,message,this.OnViewOtherResponse);
            return;
        }
        /// <summary>
        /// Acts only on Confirmed. It builds the player setup from otherGameIndex: file name,
        /// default location, and the game code as a string when one exists. It starts from the
        /// beginning with NavigateToMenu as the completion callback, and shows a message if setup
        /// fails.
        /// </summary>
        public void OnViewOtherResponse(MessageWindowManager.PopupResult result) {
            if(result!=MessageWindowManager.PopupResult.Confirmed) {
                return;
            }
            var options=new RecordingPlayer.SetupOptions {
                FileName = this.rules.GetFullGameFileName(this.otherGameIndex),
                Location = RecordingPlayer.SaveLocation.Default,
            };
            RecordingPlayer.SetupOptions setup;
            var code=this.rules.TryGetFullGameCode(this.otherGameIndex);
            options.GameCode=code.HasValue?code.GetValueOrDefault().ToString():null;
            setup=options;
            if(!this.session.GetTutorial().Setup(setup,RecordingPlayer.StartFrom.Restart,this.NavigateToMenu)) {
                this.session.GetWindows(false).ShowMessage("Sorry","Could not show tutorials.");
            }
            return;
        }
        /// <summary>
        /// Completion callback given to the tutorial player; it opens the main menu's PlayerScreen.
        /// </summary>
        public void NavigateToMenu() {
            this.session.GetWindows(false).OpenScreen(MainMenuScreen2.PlayerScreen,null);
            return;
        }
    }
}
