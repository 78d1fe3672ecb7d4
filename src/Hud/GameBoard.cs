/*
 * Keeps the empty-space placeholders for each kind of card group on a solitaire board and applies
 * them to groups. On desktop these are ManagedTexture objects; on phone and tablet they are
 * CardSpaceType values. The constructor takes its collaborators from the session. Relayout loads
 * card content, registers ApplyGroupSpace as the cards' filter, and calls LayoutBoard, which sizes
 * cards, computes margins and registers ShowMovesForCard as the draw callback. LoadSpaceStep is
 * called once per loading step and returns false on failure. ApplyRank redraws foundation, tableau
 * and fan spaces for a rank and remembers it in lastRank. ClearSpaces releases every texture.
 */
using App;
using App.Friends;
using Core;
using Solitaire.Core;
using CardsCore;

namespace Hud
{
    public class GameBoard
    {
        private GameLauncher launcher;
        private GameSession2 game;
        private GenClass gen;
        private Cards cards;
        private CardRenderer cardRenderer;
        /// <summary>
        /// Space types used only on phone and tablet. Each starts as None, is set to Blank in step
        /// 3 of LoadSpaceStep, and is then changed per rank by ApplySpaceGroup or by
        /// SetDeckSpaceType.
        /// </summary>
        private Cards.CardSpaceType cellSpaceType;
        private Cards.CardSpaceType foundationSpaceType;
        private Cards.CardSpaceType foundationSpaceType2;
        private Cards.CardSpaceType tableauSpaceType;
        private Cards.CardSpaceType fanSpaceType;
        private Cards.CardSpaceType deckSpaceType;
        private Cards.CardSpaceType wasteSpaceType;
        private Cards.CardSpaceType reserveSpaceType;
        /// <summary>
        /// Placeholder textures used on desktop. They are created without an image, filled by
        /// LoadSpaceStep, and handed to groups as SpaceModel by AssignGroupSpace.
        /// </summary>
        private ManagedTexture cellSpace;
        private ManagedTexture foundationSpace;
        private ManagedTexture foundationSpace2;
        private ManagedTexture tableauSpace;
        private ManagedTexture fanSpace;
        private ManagedTexture deckSpace;
        private ManagedTexture wasteSpace;
        private ManagedTexture reserveSpace;
        /// <summary>
        /// Drawn by ShowMovesForCard. It is loaded in step 2 on every platform and prepared on each
        /// LayoutBoard call.
        /// </summary>
        public ManagedTexture StockSpace;

        /// <summary>
        /// Rank last passed through ApplyRank; -1 means none yet. A negative argument to ApplyRank
        /// reuses this value.
        /// </summary>
        private short lastRank = -1;

        /// <summary>
        /// Pulls the launcher, rules, cards and renderer from the session and asserts that each one
        /// is present.
        /// </summary>
        internal GameBoard(GameSession2 session)
        {
            this.game = session;
            Log2.Assert(this.game != null, "No game.");
            this.launcher = this.game.GetGame();
            Log2.Assert(this.launcher != null, "No program.");
            this.gen = this.game.GetGameRules();
            Log2.Assert(this.gen != null, "No gen.");
            this.cards = this.game.GetCards();
            Log2.Assert(this.cards != null, "No cards.");
            this.cardRenderer = this.game.GetDeckFactory();
            Log2.Assert(this.cardRenderer != null, "No loadCards.");
            // Starting margins; LayoutBoard overwrites the right and bottom margins with computed
            // values.
            this.gen.RightMargin = 60; this.gen.BottomMargin = 60;
            this.lastRank = -1;
            this.cellSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.foundationSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.foundationSpaceType2 = CardsCore.Cards.CardSpaceType.None;
            this.tableauSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.fanSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.deckSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.wasteSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.reserveSpaceType = CardsCore.Cards.CardSpaceType.None;
            this.cellSpace = new ManagedTexture(this.launcher, null, false);
            this.foundationSpace = new ManagedTexture(this.launcher, null, false);
            this.foundationSpace2 = new ManagedTexture(this.launcher, null, false);
            this.tableauSpace = new ManagedTexture(this.launcher, null, false);
            this.fanSpace = new ManagedTexture(this.launcher, null, false);
            this.deckSpace = new ManagedTexture(this.launcher, null, false);
            this.wasteSpace = new ManagedTexture(this.launcher, null, false);
            this.reserveSpace = new ManagedTexture(this.launcher, null, false);
            this.StockSpace = new ManagedTexture(this.launcher, null, false);
        }

        public void Relayout(AppGame.Layout layout = AppGame.Layout.Unset)
        {
            // Without a session or a loaded user nothing is laid out, and the missing setup is
            // reported.
            if (this.game == null || this.game.GetUser(false) == null || !this.game.GetUser(false).IsLoaded)
            {
                Log2.ReportNotSetup(null);
                return;
            }
            // CanLockFourColumns is handed to the renderer as its continue check.
            this.cardRenderer.LoadContent(new CardRenderer.ContinueCheck(this.CanLockFourColumns), layout);
            // Registers ApplyGroupSpace as the filter delegate, so groups receive their space
            // without their cards being reassigned.
            this.cards.SetCardFilter(new CardsCore.Cards.Animator(this.ApplyGroupSpace));
            if (PlatformDetector.IsPhoneOrTablet()) this.cards.SetDefaultSpeed(2);
            else this.cards.SetDefaultSpeed(2.5f);
            // Width and height of 0 are passed straight through to SetCardSize.
            LayoutBoard(0, 0, layout);
            this.game.GetTrackerPanel()?.SetQuality(this.game.GetModules().Settings.Resolution.BoardTexQuality);
        }

        public void LayoutBoard(float width, float height, AppGame.Layout layout = AppGame.Layout.Unset)
        {
            this.cardRenderer.SetCardSize(width, height, layout);
            // Only desktop draws spaces from these textures, so only desktop prepares them.
            // StockSpace, which every platform draws, is prepared after this block.
            if (PlatformDetector.IsDesktopOrUnset())
            {
                this.cards.PrepareTexture(this.cellSpace, false, true);
                this.cards.PrepareTexture(this.foundationSpace, false, true);
                this.cards.PrepareTexture(this.foundationSpace2, false, true);
                this.cards.PrepareTexture(this.tableauSpace, false, true);
                this.cards.PrepareTexture(this.fanSpace, false, true);
                this.cards.PrepareTexture(this.deckSpace, false, true);
                this.cards.PrepareTexture(this.wasteSpace, false, true);
                this.cards.PrepareTexture(this.reserveSpace, false, true);
            }
            this.cards.PrepareTexture(this.StockSpace, false, false);
            // Fills the right, bottom and center margins from the module layout, replacing the
            // starting values of 60.
            this.game.GetModules().ComputeLayout(this.game.GetTrackerPanel(), this.game.GetEffects(), out this.gen.RightMargin, out this.gen.BottomMargin, out this.gen.CenterMargin, layout, null, null);
            // Top and left margins are half of the right and bottom margins. For example, right 60
            // and bottom 40 give top 30 and left 20.
            this.gen.TopMargin = this.gen.RightMargin * 0.5F; this.gen.LeftMargin = this.gen.BottomMargin * 0.5F;
            // The value passed is the center margin minus the card height; for example, 300 minus
            // 120 gives 180.
            this.cards.SetStartDelay(true, this.gen.CenterMargin - this.cardRenderer.CardHeight);
            this.cards.SetDrawCallback(new CardsCore.Cards.CardAction(this.ShowMovesForCard));
        }

        /// <summary>
        /// True only when deck settings exist, their LockFourCols option is on, and the rules
        /// report the current game ready.
        /// </summary>
        public bool CanLockFourColumns()
        {
            if (this.game.GetDecksSettings() != null && this.game.GetDecksSettings().Options.LockFourCols && this.gen.IsCurrentGameReady()) return true;
            return false;
        }

        /// <summary>
        /// Runs one loading step per call and returns false only when that step's load fails. Steps
        /// that do not match the current platform, and any other step number, do nothing and return
        /// true. The board is laid out again at the start of every step.
        /// </summary>
        public bool LoadSpaceStep(int step)
        {
            this.LayoutBoard(0, 0);
            if (step == 0)
            {
                // Desktop refreshes its boards before the board texture is created; phone and
                // tablet only create the texture.
                if (PlatformDetector.IsDesktopOrUnset()) this.game.GetTrackerPanel()?.RefreshBoards();
                this.game.GetTrackerPanel()?.CreateBoardTexture();
            }
            else if (step == 1)
            {
                // Step 1 fails if the deck assets for the current deck settings do not load.
                if (this.cardRenderer.LoadDeckAssets(this.game.GetDecksSettings()) == false) return false;
            }
            else if (step == 2)
            {
                // The old image is released before reloading. Phone and tablet use the mobile file
                // with required alpha; desktop uses the selected image with threshold alpha.
                this.StockSpace.ReleaseTexture();
                if (PlatformDetector.IsPhoneOrTablet())
                {
                    if (this.StockSpace.LoadImage(CardRenderer.CardSelectedMobileFile, true, ManagedTexture.TextureAlphaMode.RequireAlpha) == false) return false;
                }
                else if (this.StockSpace.LoadImage(CardRenderer.CardSelectedImage, true, ManagedTexture.TextureAlphaMode.Threshold) == false)
                {
                    return false;
                }
                this.cards.PrepareTexture(this.StockSpace, false, false);
            }
            else if (step == 3 && PlatformDetector.IsPhoneOrTablet())
            {
                // On phone and tablet, one call loads every space. Each space type is then reset
                // to Blank before ApplyRank(-1) reapplies the last rank to the foundations,
                // tableaus and fans.
                if (this.cards.LoadCardSpaces() == false)
                {
                    Log2.Error("Could not load card spaces");
                    return false;
                }
                this.cellSpaceType = Cards.CardSpaceType.Blank;
                this.foundationSpaceType = Cards.CardSpaceType.Blank;
                this.foundationSpaceType2 = Cards.CardSpaceType.Blank;
                this.tableauSpaceType = Cards.CardSpaceType.Blank;
                this.fanSpaceType = Cards.CardSpaceType.Blank;
                this.deckSpaceType = Cards.CardSpaceType.Blank;
                this.wasteSpaceType = Cards.CardSpaceType.Blank;
                this.reserveSpaceType = Cards.CardSpaceType.Blank;
                this.ApplyRank(-1);
            }
            else if (step == 3 && PlatformDetector.IsDesktopOrUnset())
            {
                // On desktop, steps 3 to 8 and step 69 each load one space texture. The
                // ApplyRank(-1) after each step redraws the foundation, tableau and fan textures
                // with the last rank.
                if (this.cards.SetLettersTexture(-1, this.cellSpace) == false)
                {
                    Log2.Error("Could not load cell space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 4 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.foundationSpace) == false)
                {
                    Log2.Error("Could not load foundation space");
                    return false;
                }
                // Both foundation textures must load in step 4, or the step fails.
                if (this.cards.SetLettersTexture(-1, this.foundationSpace2) == false)
                {
                    Log2.Error("Could not load foundation space 2");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 5 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.tableauSpace) == false)
                {
                    Log2.Error("Could not load tableau space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 6 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.fanSpace) == false)
                {
                    Log2.Error("Could not load fan space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 7 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.deckSpace) == false)
                {
                    Log2.Error("Could not load deck space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 8 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.wasteSpace) == false)
                {
                    Log2.Error("Could not load waste space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            else if (step == 69 && PlatformDetector.IsDesktopOrUnset())
            {
                if (this.cards.SetLettersTexture(-1, this.reserveSpace) == false)
                {
                    Log2.Error("Could not load reserve space");
                    return false;
                }
                this.ApplyRank(-1);
            }
            return true;
        }

        /// <summary>
        /// Delegate-shaped wrapper that assigns the group's space without reassigning its cards.
        /// </summary>
        public void ApplyGroupSpace(CardsCore.CardGroup group)
        {
            this.AssignGroupSpace(group, false);
        }

        /// <summary>
        /// Matches the group's UserData1 id against ranges. Foundations start at 10, cells at 100,
        /// tableaus at 200 and fans at 300; each range is as long as the board's count for that
        /// kind. Id 400 is the deck, 500 the waste, and ids from 600 are reserves. A null group is
        /// ignored.
        /// </summary>
        public void AssignGroupSpace(CardsCore.CardGroup group, bool assignCards = false)
        {
            if (group == null) return;
            // Cards are attached to the group first only when the caller asks for it.
            if (assignCards) group.AssignCards(this.cards);
            // Phone and tablet set the group's CardSpaceType and return, so the SpaceModel branch
            // below runs only on desktop.
            if (PlatformDetector.IsPhoneOrTablet())
            {
                // For example, with 10 tableaus, ids 200 to 209 take the tableau space type.
                if (group.State.UserData1 >= 200 && group.State.UserData1 < 200 + this.gen.Board.tableaus.GetCount()) group.State.CardSpaceType = this.tableauSpaceType;
                else if (group.State.UserData1 >= 300 && group.State.UserData1 < 300 + this.gen.Board.fans.GetCount()) group.State.CardSpaceType = this.fanSpaceType;
                else if (group.State.UserData1 >= 10 && group.State.UserData1 < 10 + this.gen.Board.foundations.GetCount())
                {
                    // When FoundationShowSpaces is 2, foundation ids from 14 up use the second
                    // space. With eight foundations, ids 10 to 13 get the first and 14 to 17 the
                    // second.
                    if (this.gen.Board.vars.FoundationShowSpaces == 2
                        && group.State.UserData1 >= 14)
                        group.State.CardSpaceType = this.foundationSpaceType2;
                    else group.State.CardSpaceType = this.foundationSpaceType;
                }
                else if (group.State.UserData1 >= 100 && group.State.UserData1 < 100 + this.gen.Board.cells.GetCount())
                    group.State.CardSpaceType = this.cellSpaceType;
                else if (group.State.UserData1 == 400) group.State.CardSpaceType = this.deckSpaceType;
                else if (group.State.UserData1 == 500) group.State.CardSpaceType = this.wasteSpaceType;
                else if (group.State.UserData1 >= 600 && group.State.UserData1 < 600 + this.gen.ClampReservedGroups(null)) group.State.CardSpaceType = this.reserveSpaceType;
                else if (group.State.UserData1 != 801 // too hard to prevent!!
                    && group.GetMaxCardsChecked() > 0 && !StringExtensions.EqualsNullSafe(group.GetGroupName(), "CardGroupForMenus"))
                {
                    if (group.GetNumCards() > 0) Log2.Error("Unexpected group " + group.State.UserData1.ToString() + " (" + group.GetGroupName() + ")");
                    else Log2.Warn("Unexpected (empty) group " + group.State.UserData1.ToString() + " (" + group.GetGroupName() + ")");
                }
                return;
            }
            if (group.State.UserData1 >= 200 && group.State.UserData1 < 200 + this.gen.Board.tableaus.GetCount()) group.SpaceModel = tableauSpace;
            else if (group.State.UserData1 >= 300 && group.State.UserData1 < 300 + this.gen.Board.fans.GetCount()) group.SpaceModel = fanSpace;
            else if (group.State.UserData1 >= 10 && group.State.UserData1 < 10 + this.gen.Board.foundations.GetCount())
            {
                if (this.gen.Board.vars.FoundationShowSpaces == 2
                    && group.State.UserData1 >= 14)
                    group.SpaceModel = foundationSpace2;
                else group.SpaceModel = foundationSpace;
            }
            else if (group.State.UserData1 >= 100 && group.State.UserData1 < 100 + this.gen.Board.cells.GetCount())
                group.SpaceModel = cellSpace;
            else if (group.State.UserData1 == 400) group.SpaceModel = deckSpace;
            else if (group.State.UserData1 == 500) group.SpaceModel = wasteSpace;
            else if (group.State.UserData1 >= 600 && group.State.UserData1 < 600 + this.gen.ClampReservedGroups(null)) group.SpaceModel = reserveSpace;
            else if (group.State.UserData1 >= 600 && group.State.UserData1 < 628) group.SpaceModel = reserveSpace;
            else if (group.State.UserData1 != 801 // too hard to prevent!!
                && group.GetMaxCardsChecked() > 0) Log2.NoteWarning("Unexpected group: " + group.State.UserData1.ToString());
        }

        /// <summary>
        /// A negative rank falls back to lastRank. The foundations (id 10) get the rank itself,
        /// tableaus and fans get their own derived ranks, and the rank is then stored. While
        /// lastRank is still -1, the -1 flows through and ApplySpaceGroup shows a blank space.
        /// </summary>
        public void ApplyRank(short rank)
        {
            if (rank < 0) rank = this.lastRank;
            this.ApplySpaceGroup(rank, 10);
            this.ApplyTableauAndFanRank(rank);
            this.lastRank = rank;
        }

        public void ApplyTableauAndFanRank(short rank)
        {
            // TableauSpaceRank 0 gives a blank space. A value of -1 means one below the given
            // rank, wrapped to 13 when the result is 0: rank 5 gives 4, and rank 1 gives 0 and
            // then 13. Any other value is used as is.
            if (this.gen.Board.vars.TableauSpaceRank != 0)
            {
                short tableauRank = this.gen.Board.vars.TableauSpaceRank;
                if (tableauRank == -1) tableauRank = (short)(rank - 1);
                if (tableauRank == 0) tableauRank = 13;
                this.ApplySpaceGroup(tableauRank, 200);
            }
            else this.ApplySpaceGroup(0, 200);
            if ((int)this.gen.Board.vars.FanSpaceRank != 0)
            {
                // Fans follow the same rule as tableaus, using FanSpaceRank.
                short fanRank = (short)(int)this.gen.Board.vars.FanSpaceRank;
                if (fanRank == -1) fanRank = (short)(rank - 1);
                if (fanRank == 0) fanRank = 13;
                this.ApplySpaceGroup((short)(fanRank), 300);
            }
            else this.ApplySpaceGroup(0, 300);
        }

        /// <summary>
        /// On phone and tablet, stores a space type for the group kind and reapplies it to every
        /// group of that kind. On desktop, redraws that kind's texture for the rank.
        /// </summary>
        public void ApplySpaceGroup(short rank, short groupId)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                Cards.CardSpaceType cardSpaceType = Cards.CardSpaceType.Blank;
                // Ranks of 1 and above go through MapAceToLow and are cast to a space type; lower
                // ranks stay Blank.
                if (rank >= 1) cardSpaceType = (Cards.CardSpaceType)CardRenderer.MapAceToLow((Cards.Rank)(rank));
                if (groupId == 10) this.foundationSpaceType = cardSpaceType;
                else if (groupId == 11) this.foundationSpaceType2 = cardSpaceType;
                else if (groupId == 100)
                    this.cellSpaceType = cardSpaceType;
                else if (groupId == 200)
                    this.tableauSpaceType = cardSpaceType;
                else if (groupId == 300)
                    this.fanSpaceType = cardSpaceType;
                else if (groupId == 600)
                    this.reserveSpaceType = cardSpaceType;
                else if (groupId == 400) this.deckSpaceType = cardSpaceType;
                else if (groupId == 500) this.wasteSpaceType = cardSpaceType;
                // Ids 10 and 11 both refresh every foundation, because AssignGroupSpace chooses
                // between the two foundation types per group.
                if (groupId == 10 || groupId == 11)
                {
                    for (int i = 0; i < this.gen.Board.foundations.GetCount(); i++)
                        this.ApplyGroupSpace(this.gen.Board.foundations.GetGroup(i));
                }
                else if (groupId == 100)
                {
                    for (int j = 0; j < this.gen.Board.cells.GetCount(); j++)
                        this.ApplyGroupSpace(this.gen.Board.cells.GetGroup(j));
                }
                else if (groupId == 200)
                {
                    for (int j = 0; j < this.gen.Board.tableaus.GetCount(); j++)
                        this.ApplyGroupSpace(this.gen.Board.tableaus.GetGroup(j));
                }
                else if (groupId == 300)
                {
                    for (int j = 0; j < this.gen.Board.fans.GetCount(); j++)
                        this.ApplyGroupSpace(this.gen.Board.fans.GetGroup(j));
                }
                else if (groupId == 600)
                {
                    // The reserve loop runs up to the clamped reserve count, the same bound
                    // AssignGroupSpace uses.
                    for (int j = 0; j < this.gen.ClampReservedGroups(null); j++) this.ApplyGroupSpace(this.gen.Board.reserves.GetGroup(j));
                }
                else if (groupId == 400)
                    this.ApplyGroupSpace((this.gen.Board.ruleSet));
                else if (groupId == 500)
                    this.ApplyGroupSpace(this.gen.Board.rules);
            }
            else
            {
                // Ranks below 1 are drawn as rank 2 with the blank flag set, so MapAceToLow still
                // receives a real rank.
                bool useBlank = false;
                if (rank < 1)
                {
                    rank = 2;
                    useBlank = true;
                }
                if (groupId == 10)
                    this.cards.PrepareRankTexture(-1, this.foundationSpace, CardRenderer.MapAceToLow((Cards.Rank)(rank)), useBlank);
                else if (groupId == 11)
                    this.cards.PrepareRankTexture(-1, this.foundationSpace2, CardRenderer.MapAceToLow((Cards.Rank)(rank)), useBlank);
                else if (groupId == 200)
                    this.cards.PrepareRankTexture(-1, this.tableauSpace, CardRenderer.MapAceToLow((Cards.Rank)(rank)), useBlank);
                else if (groupId == 300)
                    this.cards.PrepareRankTexture(-1, this.fanSpace, CardRenderer.MapAceToLow((Cards.Rank)(rank)), useBlank);
                else if (groupId == 500)
                    this.cards.PrepareRankTexture(-1, this.wasteSpace, Cards.Rank.Zero, useBlank);
                else Log2.Error("Unsupported type: " + groupId.ToString());
            }
        }

        /// <summary>
        /// Casts the rank enum to short and forwards it to ApplySpaceGroup.
        /// </summary>
        public void ApplyRankToSpace(Cards.Rank rank, short groupId)
        {
            this.ApplySpaceGroup((short)rank, groupId);
        }

        /// <summary>
        /// Type 1 maps to Custom2 and type 2 to Custom1; any other value gives a blank space. Phone
        /// and tablet apply the type to the deck group at once, while desktop loads the matching
        /// image into deckSpace. Either way, the type is recorded in the board vars.
        /// </summary>
        public void SetDeckSpaceType(sbyte type)
        {
            if (PlatformDetector.IsPhoneOrTablet())
            {
                if (type == 1) this.deckSpaceType = CardsCore.Cards.CardSpaceType.Custom2;
                else if (type == 2) this.deckSpaceType = CardsCore.Cards.CardSpaceType.Custom1;
                else this.deckSpaceType = CardsCore.Cards.CardSpaceType.Blank;
                this.ApplyGroupSpace((this.gen.Board.ruleSet));
            }
            else
            {
                string text = "";
                if (type == 1) text = CardRenderer.CustomPath + "/Special1.png";
                else if (type == 2) text = CardRenderer.CustomPath + "/X.png";
                else text = CardRenderer.LettersPath + "/Blank.png";
                this.cards.LoadCustomTexture(-1, true, this.deckSpace, text);
            }
            this.gen.Board.vars.DeckSpaceType = type;
        }

        /// <summary>
        /// Draw callback. On desktop it returns at once unless ShowPlayableMoves is on. It ends the
        /// cards' batch, draws StockSpace in its own sprite batch, and begins the cards' batch
        /// again, so each End must stay paired with its Begin.
        /// </summary>
        public void ShowMovesForCard(CardsCore.Card card)
        {
            if (PlatformDetector.IsDesktopOrUnset() && this.game.GetOptions(false).Misc.ShowPlayableMoves == false) return;
            this.cards.EndDraw();
            // On desktop, lighting is off only while StockSpace is drawn and is turned back on
            // before the cards resume.
            if (PlatformDetector.IsDesktopOrUnset()) this.launcher.SceneRenderer.DisableLighting();
            // Phone and tablet reset the blend mode; desktop draws with inverse-alpha fading.
            if (PlatformDetector.IsPhoneOrTablet()) this.launcher.SceneRenderer.ResetBlendMode();
            else this.launcher.SceneRenderer.SetBlendMode(SpriteRenderer.BlendMode.SourceAlphaInverseFade);
            this.launcher.SceneRenderer.BeginSpriteBatch(false);
            this.StockSpace.Render();
            this.launcher.SceneRenderer.EndSpriteBatch();
            if (PlatformDetector.IsDesktopOrUnset()) this.launcher.SceneRenderer.EnableLighting();
            this.cards.BeginDraw();
        }

        /// <summary>
        /// Releases the renderer's cards and every space texture. They hold nothing until
        /// LoadSpaceStep loads them again.
        /// </summary>
        public void ClearSpaces()
        {
            this.cardRenderer.ReleaseCards();
            this.cellSpace.ReleaseTexture();
            this.foundationSpace.ReleaseTexture();
            this.foundationSpace2.ReleaseTexture();
            this.tableauSpace.ReleaseTexture();
            this.fanSpace.ReleaseTexture();
            this.deckSpace.ReleaseTexture();
            this.wasteSpace.ReleaseTexture();
            this.reserveSpace.ReleaseTexture();
            this.StockSpace.ReleaseTexture();
        }
    }
}
