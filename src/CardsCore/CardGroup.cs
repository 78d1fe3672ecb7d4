/*
 * Manages one group of cards on the table. CardItems is a fixed-capacity array whose first
 * State.NumCards entries are in use. The group's position and angle become Transform, and each
 * card gets a group-local FixedPos2 chosen by State.Align. FillGroup or LoadCompact allocates the
 * array through SetMaxCards and marks Setup as 1, and many methods return early until IsSetupDone
 * and HasAllocatedCards both hold. Changes such as AddCard or RemoveCardAt end in
 * RefreshAndLayout, which runs ApplyLayout, then ApplyGaps, then the clamp helpers or
 * ApplySpreadFan, and rebuilds Transform. ArrangeAt moves the group during a drag, and repeated
 * SettleCards calls then ease the cards back into their layout.
 */
using System;
using System.Reflection;

using Microsoft.Xna.Framework;

using ProtoBuf;

using App;
using Core;
using Engine;
using Hud;

namespace CardsCore
{
	[Obfuscation(ApplyToMembers=false)]
    public partial class CardGroup
	{
		/// <summary>
		/// AllConstructor turns null into an empty string, while FillGroup may set it to null.
		/// ToString falls back to "CardGroup" in both cases.
		/// </summary>
		private string name;
		/// <summary>
		/// Supplies CardSize, the clock step and the render-limit sources. Many layout methods log
		/// and return when it is null.
		/// </summary>
		private Cards cards;
		// Array of cards.
		internal Card[] CardItems;
		/// <summary>
		/// Set by ArrangeAt. Cleared by SettleCards once a pass moves nothing, or at once for None
		/// and Stacked. SettleCards does nothing while it is false.
		/// </summary>
		private bool hasAdvanced;
		/// <summary>
		/// Group-to-world matrix rebuilt by UpdateTransform from State.Pos and State.Angle. Copy
		/// also copies it directly from the source group.
		/// </summary>
		internal Matrix Transform;
		public Vars   State;
		/// <summary>
		/// AssignCards and ClearGroup set this to -1. It is stored in the compact record as
		/// CardSpaceModelNum.
		/// </summary>
		public short  SpaceModelNum;
		public ManagedTexture SpaceModel;

		/// <summary>
		/// Scales the square root of the horizontal drag distance into a tilt change per fixed step
		/// in ArrangeAt.
		/// </summary>
		private const float AngleDragFactor = 0.5f;
		/// <summary>
		/// Limit in radians for the drag tilt, applied in both directions.
		/// </summary>
		private const float MaxGroupAngle = 1.0f;
		/// <summary>
		/// Fraction of the tilt removed per second in SettleCards. With a 1/60 s step, each step
		/// keeps 90% of the angle.
		/// </summary>
		private const float AngleSettleRate = 6.0f;
		/// <summary>
		/// Multiplies the fixed step in SettleCards. With speed 0.9 and a 1/60 s step, a spread-fan
		/// card covers 45% of its remaining distance per step.
		/// </summary>
		private const float MoveSpeedScale = 30.0f;
		/// <summary>
		/// Pi divided by 180. For example, 30 degrees becomes about 0.5236 radians.
		/// </summary>
		private const float DegreesToRadians = 0.017453292f;

		public void SetCards(Cards cards)
		{
			this.cards = cards;
		}

		public AlignType GetAlign()
		{
			return State.Align;
		}

		public void SetMaxRenderX(float value)
		{
			// The new limit is applied by the relayout below. ApplyLayout does nothing before
			// setup, so an early call only stores the value.
			this.State.MaxRenderX = value;
			this.State.MaxRenderXSet = true;
		    this.ApplyLayout(0, false, 0, 0, 0, 0, false);
		}

		public void SetMaxRenderY(float value)
		{
			this.State.MaxRenderY = value;
			this.State.MaxRenderYSet = true;
		    this.ApplyLayout(0, false, 0, 0, 0, 0, false);
		}

		public bool HasMaxRenderX()
		{
			return this.State.MaxRenderXSet;
		}

		public bool HasMaxRenderY()
		{
			return this.State.MaxRenderYSet;
		}

		public float GetMaxRenderX()
		{
			return this.State.MaxRenderX;
		}

		public float GetMaxRenderY()
		{
			return this.State.MaxRenderY;
		}

		/// <summary>
		/// A nonzero MaxRenderW takes priority over MaxRenderX in ClampXLimit and ClampXLimitLeft.
		/// Zero means no width limit.
		/// </summary>
		public void SetMaxRenderW(float value)
		{
			this.State.MaxRenderW = value;
		    this.ApplyLayout(0, false, 0, 0, 0, 0, false);
		}

		public void SetMaxRenderH(float value)
		{
			// A nonzero MaxRenderH takes priority over MaxRenderY in ClampYLimit.
			this.State.MaxRenderH = value;
		    this.ApplyLayout(0, false, 0, 0, 0, 0, false);
		}

		public float GetMaxRenderW()
		{
			return this.State.MaxRenderW;
		}

		public float GetMaxRenderH()
		{
			return this.State.MaxRenderH;
		}

		public bool HasXLimit2()
		{
			// Reflects the last ClampYLimit run, not whether MaxRenderY was set.
			return this.State.HasXLimit;
		}

		public bool HasYLimit2()
		{
			return this.State.HasYLimit;
		}

		public float GetXLimit()
		{
			// Meaningful only while HasXLimit2 is true. When ClampXLimit finds no limit source, it
			// leaves this value as it was.
			return this.State.XLimit;
		}

		public float GetYLimit()
		{
			return this.State.YLimit;
		}

		/// <summary>
		/// Returns number of cards.
		/// </summary>
		/// <returns></returns>
		public short GetNumCards()
		{
			return this.State.NumCards;
		}

		public string GetGroupName()
		{
			return this.name;
		}

		/// <summary>
		/// Returns the CardGroup's vector3.
		/// </summary>
		/// <returns></returns>
		public Vector3 GetPos()
		{
			return this.State.Pos;
		}

		/// <summary>
		/// Returns the CardGroup's position in the x direction.
		/// </summary>
		/// <returns></returns>
		public float GetPosX()
		{
			return this.State.Pos.X;
		}

		/// <summary>
		/// Returns the CardGroup's position in the y direction.
		/// </summary>
		/// <returns></returns>
		public float GetPosY()
		{
			return this.State.Pos.Y;
		}

		/// <summary>
		/// Returns the CardGroup's position in the z direction.
		/// </summary>
		/// <returns></returns>
		public float GetPosZ()
		{
			return this.State.Pos.Z;
		}

		public override string ToString()
		{
			String animStr = StringExtensions.IsNotNullOrEmpty(this.name) ? this.name : "CardGroup";
			// Produces the name, count and capacity, for example "Deck 52 (104)".
			return animStr + " " + this.State.NumCards.ToString() + " (" + this.State.MaxCards.ToString() + ")";
		}

		/// <summary>
		/// Constructs an empty CardGroup, with no cards in it.
		/// </summary>
		/// <param name="cards"></param>
		public CardGroup ( Cards cards = null, string cardGroupName = null )
		{
			// AllConstructor sets the same context again. The group starts with Setup 0 and no
			// card array, so FillGroup or LoadCompact must run before layout methods do anything.
			this.cards = cards;
			this.AllConstructor(cards, null, null, cardGroupName);
		}

		/// <summary>
		/// Constructs a CardGroup with a Compact input,
		/// from reading from a file, for example.
		/// </summary>
		public CardGroup ( Cards cards, in CardGroup.Compact compact, string cardGroupName = null )
		{
			this.cards = cards;
			this.AllConstructor(cards, null, null, cardGroupName);
			// Loading runs after the reset, so the loaded state replaces the defaults. A failed
			// load is only logged, and the reset state remains.
			this.LoadCompact(in compact);
		}

		public CardGroup ( Cards cards, CardGroupList groupList, string cardGroupName = null )
		{
			this.cards = cards;
			this.AllConstructor(cards, groupList, null, cardGroupName);
		}

		public CardGroup ( Cards cards, CardGroupCollection groupCollection, string cardGroupName = null )
		{
			this.cards = cards;
			this.AllConstructor(cards, null, groupCollection, cardGroupName);
		}

		~CardGroup()
		{
		    // Runs when the group is collected and resets every card object still held in
		    // CardItems.
		    this.ReleaseGroup();
		}

		/// <summary>
		/// Constructor called by others.
		/// </summary>
		public void AllConstructor ( Cards cards, CardGroupList groupList,
		        CardGroupCollection groupCollection, string cardGroupName )
		{
			this.SetCards(cards);

			this.name = cardGroupName;
			if ( this.name == null )
			{
				this.name = "";
			}

			// clearV is false here, but State is still the zeroed default during construction, so
			// only Init's defaults are applied. AssignCards then sets SpaceModelNum to -1.
			this.ResetState(this.cards, true, false, false);
		}

		/// <summary>
		/// Must be called when CardGroup instance is not going to be used anymore.
		/// Destructor, essentially.
		/// </summary>
		public void ReleaseGroup()
		{
			// Resets each card and fully clears State. The name is nulled afterwards, so ToString
			// shows "CardGroup".
			this.ClearGroup(true);
			this.name = null;
		}

		/// <summary>
		/// Checks if CardGroup variables are consistent.
		/// </summary>
		/// <returns>False if there is a problem.</returns>
		public bool IsStateValid()
		{
			// Valid means Setup is 0 or 1 and 0 <= NumCards <= MaxCards. For example, NumCards 5
			// with MaxCards 4 logs and returns false.
			if ( ( this.State.Setup < 0 ) || ( this.State.Setup > 1 ) ||
					( this.State.NumCards < 0 ) ||
					( this.State.MaxCards < 0 ) ||
					( this.State.NumCards > this.State.MaxCards ) )
			{
				Log2.Error("Problem (" + this.State.Setup.ToString() + ", " +
						this.State.NumCards.ToString() + ", " + this.State.MaxCards.ToString() + ").");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false when not set up, or on invalid setup value (neither 0 nor 1).
		/// </summary>
		/// <returns>Whether the group is set up.</returns>
		public bool IsSetupDone()
		{
			if ( this.State.Setup == (byte)1 )
			{
				return true;
			}
			else if ( this.State.Setup == (byte)0 )
			{
				return false;
			}
			else
			{
				Log2.Error("Bad setup value " + this.State.Setup.ToString() + ".");
				return false;
			}
		}

		public void ClearCards()
		{
			// Full reset without changing the context. The card array stays, but MaxCards,
			// NumCards and Setup become 0, so layout methods stop until FillGroup runs again.
			this.ResetState((Cards)null, false, false, true);
		}

		public void ResetWithCards(Cards cards)
		{
			// Same full reset, then AssignCards adopts cards if it is non-null. MaxCards is now 0,
			// so no card objects are relinked.
			this.ResetState(cards, true, false, true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="cards"></param>
		/// <param name="setCards"></param>
		/// <param name="keepUserData"></param>
		/// <param name="clearV"></param>
		public void ResetState(Cards cards, bool setCards, bool keepUserData, bool clearV)
		{
			// clearV defines whether all variables of the CardGroup should be reset, including
			// align variables.

		    if (keepUserData)
		    {
		        // Save user data.
		        var ud1 = this.State.UserData1;
		        var ud2 = this.State.UserData2;
		        var ud3 = this.State.UserData3;

		        // With keepUserData, the three user data values survive both a full clear and
		        // Init. Without clearV, fields that Init does not set keep their current values.
		        if (clearV)
		        {
		            this.State = new CardGroup.Vars();
		        }

		        this.State.Init();

                // Restore user data.
		        this.State.UserData1 = ud1;
		        this.State.UserData2 = ud2;
		        this.State.UserData3 = ud3;
		    }
		    else
		    {
		        if ( clearV )
		        {
		            this.State = new CardGroup.Vars();
		        }

		        this.State.Init();
		    }
				
			if ( setCards )
			{
				// AssignCards also clears the space model and its number.
				this.AssignCards(cards);
			}

			// Rebuilds Transform so it matches the position and angle, which may have been zeroed
			// above.
			this.UpdateTransform();
		}

		/// <summary>
		/// Links all cards to this group and to the given (or current) cards class.
		/// </summary>
		public void AssignCards(Cards cards)
		{
			// The space model is dropped on every assignment and is not restored here.
			this.SpaceModelNum = -1;
			this.SpaceModel = null;

			if ( this.HasAllocatedCards() )
			{
				for ( short i = 0; i < this.CardItems.Length; i++ )
				{
					this.CardItems[i].Group = this;
					// A null argument keeps the current context, both for each card's Deck and for
					// this.cards below.
					if ( cards != null )
					{
						this.CardItems[i].Deck = cards;
					}
					else
					{
						this.CardItems[i].Deck = this.cards;
					}
				}
			}

			if ( cards != null )
			{
				this.cards = cards;
			}
		}

		public void UpdateTransform()
		{
			// Rotation comes before translation in XNA's row-vector order, so cards turn about the
			// group origin and then move to Pos. An angle of 0 skips the rotation.
			this.Transform = Matrix.CreateTranslation(this.State.Pos);
			if ( this.State.Angle != 0.0f )
			{
				Matrix mat2 = Matrix.CreateRotationZ(this.State.Angle);
				this.Transform = Matrix.Multiply(mat2, this.Transform);
			}
		}

		/// <summary>
		/// Returns true if this.CardItems is allocated.
		/// </summary>
		/// <returns></returns>
		public bool HasAllocatedCards()
		{
			// Logs only when MaxCards > 0 but there is no array. MaxCards 0 returns false
			// silently, and callers treat that as "no cards".
			if ( this.State.MaxCards > 0
				 && this.CardItems != null )
			{
				return true;
			}
			else
			{
				if ( this.State.MaxCards > 0 )
				{
					Log2.Error("Cards are not allocated.");
				}
				return false;
			}
		}

		/// <summary>
		/// Clears the selected flag of every card.
		/// </summary>
		public void ClearDragFlags()
		{
			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			// Covers the whole capacity, including unused slots above NumCards.
			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				this.CardItems[i].Selected2 = false;
			}
		}

		public void SetAngle(float f)
		{
			this.State.Angle = f;
			this.UpdateTransform();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="angledeg"></param>
		public void SetAngleDegrees(float angledeg)
		{
			// For example, 90 degrees is stored as about 1.5708 radians.
			this.State.Angle = angledeg * DegreesToRadians;
			this.UpdateTransform();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public void SetPosition(float x, float y, float z)
		{
			this.State.Pos.X = x;
			this.State.Pos.Y = y;
			this.State.Pos.Z = z;
			this.UpdateTransform();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		public void SetPositionVector(in Vector3 pos)
		{
			this.State.Pos = pos;
			this.UpdateTransform();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="fAngle"></param>
		public void SetPositionAndAngle(in Vector3 pos, float fAngle)
		{
			this.State.Pos = pos;
			this.State.Angle = fAngle;
			this.UpdateTransform();
		}

		/// <summary>
		/// Set new group position.
		/// </summary>
		public void ArrangeAt ( float x, float y, float z )
		{
			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			// From card group local coordinates to world coordinates.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				// Saves each used card's absolute position, Pos plus FixedPos2 with no rotation,
				// before the group moves.
				Card card = this.CardItems[i];
				card.SavePos2 = new Vector3(this.State.Pos.X + card.FixedPos2.X,
				   this.State.Pos.Y + card.FixedPos2.Y,
				   this.State.Pos.Z + card.FixedPos2.Z);
			}

			// Only VertFromTop tilts while dragging. The tilt follows the horizontal move, and a
			// tilt the other way is first reset to 0 so the column swings the new way at once.
			if ( this.State.Align == CardGroup.AlignType.VertFromTop )
			{
				// The (x - pos.X) represents the distance of X movement.
				float fDiffX = x - this.State.Pos.X;
				
				if ( fDiffX != 0 )
				{
                    // Make the cards "fan" in one direction.

					if ( ( fDiffX < 0.0f ) &&
						 ( this.State.Angle < 0.0f ) )
					{
						this.State.Angle = 0.0f;
					}
					if ( ( fDiffX > 0.0f ) &&
						 ( this.State.Angle > 0.0f ) )
					{
						this.State.Angle = 0.0f;
					}

					// Square root of abs position diff.
					float kx = (float)Math.Sqrt(MathUtil.Abs(fDiffX));
					if ( fDiffX < 0.0f )
					{
						kx = -kx;
					}
					// Without a context the tilt is not advanced, only reset and clamped.
					if ( this.cards != null )
					{
						this.State.Angle += -kx * MathHelper.PiOver2 * AngleDragFactor * this.cards.Clock.FixedStepSeconds;
					}

					// Max angle is 1.0f (one radian).
					if ( this.State.Angle > MaxGroupAngle )
					{
						this.State.Angle = MaxGroupAngle;
					}
					else if ( this.State.Angle < -MaxGroupAngle )
					{
						this.State.Angle = -MaxGroupAngle;
					}
				}
			}
			
			// Set only after the tilt logic, which needs the old X to compute fDiffX.
			this.State.Pos = new Vector3(x, y, z);

			// From world coordinates to card group local coordinates.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				// Converts the saved positions back to offsets from the new Pos. The cards stay
				// where they were while the group moves under them, and SettleCards later pulls
				// them back into the layout.
				Card card = this.CardItems[i];
				card.FixedPos2 = new Vector3(card.SavePos2.X - this.State.Pos.X,
				   card.SavePos2.Y - this.State.Pos.Y,
				   card.SavePos2.Z - this.State.Pos.Z);
				card.UpdateTransform();
			}

			this.UpdateTransform();

			// Arms SettleCards for the following frames.
			this.hasAdvanced = true;
		}

		/// <summary>
		/// 
		/// </summary>
		public void SetSpreadParams(float angle, float spread, bool useNumCards)
		{
			// The angle factor scales the per-card angle step in ApplySpreadFan and the spread
			// factor scales its radius. useNumCards sizes the fan by NumCards instead of capacity.
			this.State.SpreadFanAngleMult = angle;
			this.State.SpreadFanSpreadMult = spread;
			this.State.SpreadUseNumCards = useNumCards;
		}

		public void SetSpreadVars(float[] vars)
		{
			// Requires exactly four values. Each negative value falls back to 1, so {2, -1, 0, 3}
			// stores 2, 1, 0, 3.
			if ( vars == null || vars.Length != 4 )
			{
				Log2.ReportIncorrectParameters(null);
				return;
			}

			if ( vars[0] >= 0 )
			{
				this.State.SpreadFanVar1 = vars[0];
			}
			else
			{
				this.State.SpreadFanVar1 = 1.0f;
			}

			if ( vars[1] >= 0 )
			{
				this.State.SpreadFanVar2 = vars[1];
			}
			else
			{
				this.State.SpreadFanVar2 = 1.0f;
			}

			if ( vars[2] >= 0 )
			{
				this.State.SpreadFanVar3 = vars[2];
			}
			else
			{
				this.State.SpreadFanVar3 = 1.0f;
			}

			if ( vars[3] >= 0 )
			{
				this.State.SpreadFanVar4 = vars[3];
			}
			else
			{
				this.State.SpreadFanVar4 = 1.0f;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="cards"></param>
		/// <param name="cardGroupName"></param>
		/// <param name="maxCards"></param>
		/// <param name="numCards"></param>
		/// <param name="setRand"></param>
		/// <param name="setPos"></param>
		/// <param name="posX"></param>
		/// <param name="posY"></param>
		/// <param name="posZ"></param>
		/// <param name="setAlign"></param>
		/// <param name="align"></param>
		/// <param name="numCardsForSpacing"></param>
		/// <param name="faceUpGapMult"></param>
		/// <param name="faceUpGapPieces"></param>
		/// <param name="backUpGapMult"></param>
		/// <param name="backUpGapPieces"></param>
		/// <param name="fillAFullDeckOrDecks"></param>
		/// <param name="userData1"></param>
		/// <param name="userData2"></param>
		/// <returns></returns>
		public bool FillGroup (
            Cards cards,
            string cardGroupName,
			short maxCards,
			short numCards,
			bool  setRand,
			bool  setPos,
			float posX,
			float posY,
			float posZ,
			bool  setAlign,
			AlignType align,
			short numCardsForSpacing,
			float faceUpGapMult,
			float faceUpGapPieces,
			float backUpGapMult,
			float backUpGapPieces,
			bool  fillAFullDeckOrDecks,
			short userData1,
			short userData2
		)
		{
			// Replaces the context unconditionally, even with null.
			this.cards = cards;

			// A null or empty name clears any existing name, and a discarded name is logged.
			if (StringExtensions.IsNotNullOrEmpty(cardGroupName))
			{
				this.name = cardGroupName;
			}
			else
			{
				if (StringExtensions.IsNotNullOrEmpty(this.name))
				{
					Log2.Error("Warning removing old name: " + this.name);
				}

				this.name = null;
			}

			if (maxCards <= 0)
			{
				Log2.Error("Invalid max cards num [" + this.State.MaxCards.ToString() + "]");
				return false;
			}

			// A negative numCards keeps the current count. The count is stored before SetMaxCards
			// so that its NumCards <= maxCards check sees the new value.
			if (numCards >= 0)
			{
				this.State.NumCards = numCards;
			}

			if (setAlign)
			{
				this.State.Align = align;
			}

			// Allocates a new array only when the size changes. A same-size array is reused, and
			// its cards are initialized again below.
			if (this.SetMaxCards(maxCards) == false)
			{
				return false;
			}

			for (short i = 0; i < this.CardItems.Length; i++)
			{
				this.CardItems[i].SetOwner(this.cards);
			}


			if (setPos)
			{
				this.State.Pos = new Vector3(posX, posY, posZ);
			}

			// Full-deck filling accepts only 52 or 104. Any other count fails before any card is
			// initialized, though the array has already been sized.
			if (fillAFullDeckOrDecks)
			{
				switch (numCards)
				{
					case 52:
					case 104:
						// Fill cards into this cardgroup, one by one, suit by suit.
						short c = 0;
						// Four suit passes per deck: 52 gives 4 passes and 104 gives 8, with suit
						// = i % 4 cycling twice. Each pass adds ranks 1 to 13.
						for (short i = 0; i < 4 * (numCards / 52); i++)
						{
							// Set suit.
							short suit = (short)(i % 4);
							for (short j = 1; j <= 13; j++)
							{
								// Set rank.
								short rank = j;
								// With a visible context, rank 1 is stored as 14 instead.
								if (this.cards != null && this.cards.IsVisible && rank == 1)
								{
									rank = 14;
								}
								sbyte deckNum = 0;
								// Cards 52 to 103 get deck number 1, so the two decks of a 104
								// fill can be told apart.
								if (c >= 52)
								{
									deckNum = 1;
								}
								if (this.CardItems[c].Initialize(
											 this.cards,
											 setRand,
											 (Cards.Suit)suit,
											 (Cards.Rank)rank,
											 deckNum,
											 posX,
											 posY,
											 posZ) == false)
								{
									// Error already reported.
									return false;
								}

								c++;
							}
						}

						// Counts the cards written. For 52 or 104, 4 * (numCards / 52) * 13 equals
						// numCards, so this guards against a mismatch.
						if (c != numCards)
						{
							Log2.ReportInternalError(null);
							return false;
						}
						break;
					default:
						Log2.Error("Invalid num cards to fill for deck");
						return false;
				}
			}
			else
			{
				// Without a deck fill, every slot up to capacity gets an unset suit and rank and
				// deck 0.
				for (short i = 0; i < (short)this.State.MaxCards; i++)
				{
					if (this.CardItems[i].Initialize(
								 this.cards,
								 setRand,
								 Cards.Suit.Unset,
								 Cards.Rank.Unset,
								 0, // Deck number.
								 posX,
								 posY,
								 posZ) == false)
					{
						// Error already reported.
						return false;
					}
				}
			}

			// Negative user data values keep the current ones.
			if (userData1 >= 0)
			{
				this.State.UserData1 = userData1;
			}
			if (userData2 >= 0)
			{
				this.State.UserData2 = userData2;
			}

			this.State.FaceUpGapMult   = faceUpGapMult;
			this.State.BackUpGapMult   = backUpGapMult;
			// Setup is marked done before ApplyGaps, which refuses to run otherwise.
			this.State.Setup = 1;
			if (setAlign)
			{
				// AlignGap.V0, the face-up step, comes from faceUpGapMult times the card size, or
				// from faceUpGapPieces as a raw distance. V1, the face-down step, comes from the
				// back-up pair in the same way. numCardsForSpacing becomes the stored spacing
				// count when positive.
				if (this.ApplyGaps(
							numCardsForSpacing,
							faceUpGapMult,
							faceUpGapPieces,
							backUpGapMult,
							backUpGapPieces,
							true) == false)
				{
					// Error already reported.
					return false;
				}
			}

			// With setPos, the laid-out positions and rotations become each card's original
			// placement. Groups that are not stacked also notify every card.
			for (short j = 0; j < (short)maxCards; j++)
			{
				if (setPos)
				{
					this.CardItems[j].OrigPos2 = this.CardItems[j].FixedPos2;
					this.CardItems[j].OrigRot2 = this.CardItems[j].Rot2;
				}
				if (this.State.Align != CardGroup.AlignType.Stacked)
				{
					this.CardItems[j].NotifyChanged();
				}
			}

			// Only used cards are linked again here; SetMaxCards already linked the whole array.
			for (short j = 0; j < numCards; j++)
			{
				this.CardItems[j].Group = this;
			}

			// Runs the layout again with no gap arguments and rebuilds Transform. The context's
			// Animation callback, if present, then receives this group.
			this.RefreshAndLayout(true);
			this.UpdateTransform();

			if (this.cards != null && this.cards.Animation != null)
			{
				this.cards.Animation(this);
			}

			return true;
		}

		/// <summary>
		/// Checks the integer inputs and calls FillGroup.
		/// </summary>
		public bool FillGroupChecked
		(
			Cards   cards,
			string  cardGroupName,
			int     maxCards,
			int     numCards,
			sbyte   faceUp,
			sbyte   setPos,
			float   posX,
			float   posY,
			float   posZ,
			sbyte   setGroupAlignVars,
			AlignType align,
			int     numCardsForSpacing,
			float   faceUpGapMult,
			float   faceUpGapPieces,
			float   backUpGapMult,
			float   backUpGapPieces,
			sbyte   fillAFullDeckOrDecks,
			int     userData1,
			int     userData2
		)
		{
			// Each sbyte flag must be 0 or 1, and each int must not exceed Int16.MaxValue before
			// narrowing. Negative counts and user data pass through, where FillGroup either keeps
			// the current value or rejects it.
			if (faceUp < 0 ||
					faceUp > 1)
			{
				Log2.Error("Bad faceUp value: " + faceUp.ToString());
				return false;
			}

			if (setPos < 0 ||
					setPos > 1)
			{
				Log2.Error("Bad setPos value: " + setPos.ToString());
				return false;
			}

			if (setGroupAlignVars < 0 ||
					setGroupAlignVars > 1)
			{
				Log2.Error("Bad setAlign value: " + setGroupAlignVars.ToString());
				return false;
			}

			if (fillAFullDeckOrDecks < 0 ||
					fillAFullDeckOrDecks > 1)
			{
				Log2.Error("Bad fillAFullDeckOrDecks value: " + fillAFullDeckOrDecks.ToString());
				return false;
			}

			if (maxCards > Int16.MaxValue)
			{
				Log2.Error("Bad maxCards value: " + maxCards.ToString());
				return false;
			}

			if (numCards > Int16.MaxValue)
			{
				Log2.Error("Bad numCards value: " + numCards.ToString());
				return false;
			}

			if (numCardsForSpacing > Int16.MaxValue)
			{
				Log2.Error("numCardsForSpacing value: " + numCardsForSpacing.ToString());
				return false;
			}

			if (userData1 > Int16.MaxValue)
			{
				Log2.Error("Bad userData1 value: " + userData1.ToString());
				return false;
			}

			if (userData2 > Int16.MaxValue)
			{
				Log2.Error("Bad userData2 value: " + userData2.ToString());
				return false;
			}

			// Return value.
			return this.FillGroup(
				cards,
				cardGroupName,
				(short)maxCards,
				(short)numCards,
				(faceUp > 0),
				(setPos > 0),
				posX,
				posY,
				posZ,
				(setGroupAlignVars > 0),
				align,
				(short)numCardsForSpacing,
				faceUpGapMult,
				faceUpGapPieces,
				backUpGapMult,
				backUpGapPieces,
				(fillAFullDeckOrDecks > 0),
				(short)userData1,
				(short)userData2
			);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="align"></param>
		/// <param name="numCardsForSpacing"></param>
		/// <param name="totalGapMult"></param>
		/// <param name="totalGapPieces"></param>
		/// <param name="backCardsGapMult"></param>
		/// <param name="backCardsGapPieces"></param>
		public void AlignCards
		(
			AlignType align,
			short     numCardsForSpacing,
			float     totalGapMult,
			float     totalGapPieces,
			float     backCardsGapMult,
			float     backCardsGapPieces
		)
		{
			this.State.Align = align;
			// Stores the gaps with setRand and ignores the result. LayoutCards then calls
			// ApplyGaps with zero gap arguments, which reuses the stored AlignGap or recomputes it
			// from FaceUpGapMult and BackUpGapMult.
			this.ApplyGaps(numCardsForSpacing, totalGapMult, totalGapPieces,
					backCardsGapMult, backCardsGapPieces, true);
			this.LayoutCards();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="startCount"></param>
		public void RefreshCards(short startCount = -1)
		{
			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			// The default of -1 means the current NumCards, so centered rows and fans are spaced
			// for the cards actually present.
			if ( startCount < 0 )
			{
				startCount = this.State.NumCards;
			}

			this.ApplyLayout(startCount, false, 0, 0, 0, 0, false);

			// Unlike FillGroup, the new placement always becomes the original one here.
			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				this.CardItems[i].OrigPos2 = this.CardItems[i].FixedPos2;
				this.CardItems[i].OrigRot2 = this.CardItems[i].Rot2;
				if ( this.State.Align != CardGroup.AlignType.Stacked )
				{
					this.CardItems[i].NotifyChanged();
				}
			}
		}

		/// <summary>
		/// Lays out the cards of the group according to its alignment.
		/// </summary>
		/// <param name="startCount"></param>
		/// <param name="setCardPos"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="upDown"></param>
		/// <param name="setCardRand"></param>
		public bool ApplyLayout (
			short   startCount    = 0,
			bool    setCardPos    = false,
			float   x             = 0,
			float   y             = 0,
			float   z             = 0,
			float   upDown        = 0,
			bool    setCardRand   = false
		)
		{
			// Not set up fails. Set up but empty succeeds with nothing moved. Set up with MaxCards
			// 0 or no array fails.
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards < 1 )
			{
				// Not setup
				return true;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return false;
			}

			bool b;

			// Without setCardPos, all gap arguments are zero, so ApplyGaps keeps the stored gaps
			// and only repositions the cards.
			if ( setCardPos )
			{
				b = this.ApplyGaps(startCount, x, y, z, upDown, setCardRand);
			}
			else
			{
				b = this.ApplyGaps(startCount, 0, 0, 0, 0, setCardRand);
			}

			return b;
		}

		public bool LayoutCards()
		{
			// Same as the default layout but with setRand true. ApplyGaps passes that flag only to
			// ApplySpreadFan.
			return this.ApplyLayout(0, false, 0, 0, 0, 0, true);
		}

        /// <summary>
        /// 
        /// </summary>
		public bool ApplyGaps
		(
			short   startCount,
			float   x,
			float   y,
			float   z,
			float   upDown,
			bool    setRand = false
		)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return false;
			}

			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return false;
			}

			// Two passes set the two AlignGap components: pass 0 from x (a card-size multiple) or
			// y (a raw distance), and pass 1 from z or upDown. Giving both values of a pair is an
			// error. For example, x = 0.25 with CardSize.X 2 in a horizontal row gives V0 = 0.5.
			for ( short approach = 0; approach < 2; approach++ )
			{
				float offsetOfAlign;
				if ( approach == 0 )
				{
					offsetOfAlign = x;
				}
				else
				{
					offsetOfAlign = z;
				}

				float offsetOfFaceUp;
				if ( approach == 0 )
				{
					offsetOfFaceUp = y;
				}
				else
				{
					offsetOfFaceUp = upDown;
				}

				if ( offsetOfAlign > 0.0f && offsetOfFaceUp > 0.0f )
				{
					Log2.Error("Specify only one gap parameter");
					return false;
				}

				// VertFromTop scales card height, and the horizontal and spread alignments scale
				// card width. Other alignments ignore a multiple, leaving that component
				// unchanged.
				if ( offsetOfAlign > 0.0f )
				{
					switch ( this.State.Align )
					{
						case CardGroup.AlignType.VertFromTop:
							this.State.AlignGap.SetComponent(approach, this.cards.CardSize.Y * offsetOfAlign);
							break;

						// Horizontal align types.
						case CardGroup.AlignType.HorzFromLeft:
						case CardGroup.AlignType.HorzFromRight:
						case CardGroup.AlignType.HorzFromCenter:
						case CardGroup.AlignType.HorzSpreadFan1:
						case CardGroup.AlignType.HorzSpreadFan2:
							this.State.AlignGap.SetComponent(approach, this.cards.CardSize.X * offsetOfAlign);
							break;
					}
				}
				else
				{
					if ( offsetOfFaceUp > 0.0f )
					{
						this.State.AlignGap.SetComponent(approach, offsetOfFaceUp);
					}
					else
					{
						// With neither value given and both stored multipliers positive, the
						// method calls itself once with them as x and z. That inner call takes the
						// multiple branch in both passes, so it does not recurse again.
						if ( this.State.FaceUpGapMult > 0.0f && this.State.BackUpGapMult > 0.0f )
						{
							// Uses local variables for spacing.
							return this.ApplyGaps(startCount, this.State.FaceUpGapMult, 0,
								this.State.BackUpGapMult, 0, setRand);
						}
					}
				}
			}

			// Only a positive startCount replaces the stored spacing count; 0 keeps the previous
			// one.
			if ( startCount > 0 )
			{
				this.State.NumCardsForAligning = startCount;
			}

			switch ( this.State.Align )
			{
				// Every slot sits on the group origin, raised by one card thickness per index; for
				// example, with CardSize.Z 0.01, card 3 is at z 0.03. Rotation is cleared.
				case CardGroup.AlignType.Stacked:
					for ( short i = 0; i < this.State.MaxCards; i++ )
					{
						Card card = this.CardItems[i];
						card.FixedPos2.X = 0.0f;
						card.FixedPos2.Y = 0.0f;
						card.FixedPos2.Z = this.cards.CardSize.Z * i;
						card.Rot2 = new Vector3(0.0f);
						card.UpdateTransform();
					}
					break;

				// Vertical align types.
				case CardGroup.AlignType.VertFromTop:
					// Cards run downward from the origin. After each card, y2 drops by V0 if the
					// card is face up or V1 if not, scaled by its YGapMult2 when nonzero. With V0
					// 0.3, V1 0.1 and cards down, down, up, they sit at 0, -0.1 and -0.2.
					float y2 = 0.0f;
					for ( short i2 = 0; i2 < this.State.MaxCards; i2++ )
					{
						Card card2 = this.CardItems[i2];
						card2.FixedPos2.X = 0.0f;
						card2.FixedPos2.Y = y2;
						card2.FixedPos2.Z = 0.0f;
						if ( card2.YGapMult2 != 0.0f )
						{
							if ( card2.FaceUp2 )
							{
								y2 -= this.State.AlignGap.V0 * card2.YGapMult2;
							}
							else
							{
								y2 -= this.State.AlignGap.V1 * card2.YGapMult2;
							}
						}
						else
						{
							if ( card2.FaceUp2 )
							{
								y2 -= this.State.AlignGap.V0;
							}
							else
							{
								y2 -= this.State.AlignGap.V1;
							}
						}
						card2.UpdateTransform();
					}
					// Squeezes the column if its last used card passes the y limit.
					this.ClampYLimit();
					break;

				// Horizontal align types.
				case CardGroup.AlignType.HorzFromLeft:
					// Steps right in the same way using XGapMult2. A card's ExtraSpacing2.X is
					// added after it, so only the following cards shift. ClampXLimit then squeezes
					// the row to the right limit.
					float x2 = 0.0f;
					for ( short i3 = 0; i3 < this.State.MaxCards; i3++ )
					{
						Card card3 = this.CardItems[i3];
						card3.FixedPos2.X = x2;
						card3.FixedPos2.Y = 0.0f;
						card3.FixedPos2.Z = 0.0f;
						if ( card3.XGapMult2 != 0.0f )
						{
							if ( card3.FaceUp2 )
							{
								x2 += this.State.AlignGap.V0 * card3.XGapMult2;
							}
							else
							{
								x2 += this.State.AlignGap.V1 * card3.XGapMult2;
							}
						}
						else
						{
							if ( card3.FaceUp2 )
							{
								x2 += this.State.AlignGap.V0;
							}
							else
							{
								x2 += this.State.AlignGap.V1;
							}
						}
						if ( card3.ExtraSpacing2.X != 0.0f )
						{
							x2 += card3.ExtraSpacing2.X;
						}
						card3.UpdateTransform();
					}
					this.ClampXLimit();
					break;

				// Centers a row sized for NumCardsForAligning cards. The width is one card, plus
				// V0 per further card, plus each used card's extra spacing. With CardSize.X 2, V0
				// 1 and 5 cards, the width is 6 and the cards sit at -2, -1, 0, 1, 2. Only V0 is
				// used, whatever the face.
				case CardGroup.AlignType.HorzFromCenter:
					if ( this.State.NumCardsForAligning < 0 )
					{
						Log2.Error("Invalid num cards for spacing");
						return false;
					}

					float totalWidth = this.cards.CardSize.X;

					if ( this.State.NumCardsForAligning > 1 )
					{
						totalWidth += (this.State.NumCardsForAligning - 1) * this.State.AlignGap.V0;
					}

					for ( short i = 0; i < this.State.NumCards; i++ )
					{
						if ( this.CardItems[i].ExtraSpacing2.X != 0.0f )
						{
							totalWidth += this.CardItems[i].ExtraSpacing2.X;
						}
					}

					float x3 = 0.0f - totalWidth / 2.0f + this.cards.CardSize.X * 0.5f;

					for ( short i = 0; i < this.State.MaxCards; i++ )
					{
						// Extra spacing accumulates into x3 before each card, so it shifts that
						// card and every later slot.
						if ( this.CardItems[i].ExtraSpacing2.X != 0.0f )
						{
							x3 += this.CardItems[i].ExtraSpacing2.X;
						}

						if ( i == 0 )
						{
							// First card positions are aligned to the center.
							// All others are aligned via the amount they change from first.
							this.CardItems[0].FixedPos2.X = x3;
						}
						else
						{
							this.CardItems[i].FixedPos2.X = x3 +
									this.State.AlignGap.V0 * (i);
						}
						this.CardItems[i].FixedPos2.Y = 0.0f;
						this.CardItems[i].FixedPos2.Z = 0.0f;
						this.CardItems[i].UpdateTransform();
					}
					break;

				// Mirrors HorzFromLeft, stepping left from the origin. ExtraSpacing2.X is added as
				// in HorzFromLeft, and ClampXLimitLeft then applies the left limit.
				case CardGroup.AlignType.HorzFromRight:
					float x4 = 0.0f;
					for ( short i4 = 0; i4 < this.State.MaxCards; i4++ )
					{
						Card card4 = this.CardItems[i4];
						card4.FixedPos2.X = x4;
						card4.FixedPos2.Y = 0.0f;
						card4.FixedPos2.Z = 0.0f;
						if ( card4.XGapMult2 != 0.0f )
						{
							if ( card4.FaceUp2 )
							{
								x4 -= this.State.AlignGap.V0 * card4.XGapMult2;
							}
							else
							{
								x4 -= this.State.AlignGap.V1 * card4.XGapMult2;
							}
						}
						else
						{
							if ( card4.FaceUp2 )
							{
								x4 -= this.State.AlignGap.V0;
							}
							else
							{
								x4 -= this.State.AlignGap.V1;
							}
						}
						if ( card4.ExtraSpacing2.X != 0.0f )
						{
							x4 += card4.ExtraSpacing2.X;
						}
						card4.UpdateTransform();
					}
					this.ClampXLimitLeft();
					break;

				case CardGroup.AlignType.HorzFanBottom:
				case CardGroup.AlignType.HorzFanTop:
				{
					// Calculates position of cards if the cards were always numToSpaceProperlyFor
					// cards.
					short numToSpaceProperlyFor = this.State.NumCardsForAligning;
					// Falls back to capacity when no spacing count is stored.
					if ( numToSpaceProperlyFor <= 0 )
					{
						numToSpaceProperlyFor = this.State.MaxCards;
						if ( numToSpaceProperlyFor <= 0 )
						{
							Log2.Error("Invalid num cards for spacing");
							return false;
						}
					}

					for ( short i = 0; i < this.State.MaxCards; i++ )
					{
						Card card = this.CardItems[i];

						// A single spaced card would divide by zero in fracOfLen, so it is placed
						// at the origin with no rotation.
						if ( numToSpaceProperlyFor == 1 )
						{
							// Doesn't work for only one card, so set manually.
							card.FixedPos2.X = 0.0f;
							card.FixedPos2.Y = 0.0f;
							card.FixedPos2.Z = 0.0f;
							card.Rot2 = new Vector3(0.0f);
						}
						else
						{
							// The actual fan function and angle is done here.
							float fnum = (float)i + 0.5f - numToSpaceProperlyFor / 2.0f;
							float fracOfLen = fnum / ((numToSpaceProperlyFor - 1) / 2.0f);

							// In radians.
							card.Rot2.X = 0.0f;
							card.Rot2.Y = 0.0f;
							card.Rot2.Z = 6.0f * numToSpaceProperlyFor * -fracOfLen * DegreesToRadians;
							if ( this.State.Align == CardGroup.AlignType.HorzFanTop )
							{
								card.Rot2.Z = -card.Rot2.Z;
							}

							// The arc radius grows with the card count. x follows the sine of the
							// angle and y drops by 1 - cos, so in HorzFanBottom the middle cards
							// stay highest. HorzFanTop mirrors the angle and both axes.
							float fanX = this.cards.CardSize.X * 0.4f *
									numToSpaceProperlyFor * (float)Math.Sin(card.Rot2.Z);
							float fanY = this.cards.CardSize.Y * 0.3f *
									numToSpaceProperlyFor * ((float)Math.Cos(card.Rot2.Z) - 1);

							if ( this.State.Align == CardGroup.AlignType.HorzFanBottom )
							{
								card.FixedPos2.X = -fanX;
							}
							else
							{
								card.FixedPos2.X = fanX;
							}

							if ( this.State.Align == CardGroup.AlignType.HorzFanBottom )
							{
								card.FixedPos2.Y = fanY;
							}
							else
							{
								card.FixedPos2.Y = -fanY;
							}

							card.FixedPos2.Z = 0.0f;
						}

						card.UpdateTransform();
					}
				}
				break;

				case CardGroup.AlignType.HorzSpreadFan1:
					if ( this.ApplySpreadFan(setRand) == false )
					{
						return false;
					}
					break;

				// None, VertFanLeft, VertFanRight and HorzSpreadFan2 have no case here and return
				// false without moving cards.
				default:
					return false;
			}

			// A final transform update for every slot, including those already updated in the
			// cases above.
			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				this.CardItems[i].UpdateTransform();
			}

			return true;
		}

        /// <summary>
        /// Updates the limit for how low cards can render in the y direction.
        /// Accomplishes this by squeezing the cards vertically if they exceed
        /// the limit value.
        /// </summary>
		public void ClampYLimit()
		{
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return;
			}

			// Find the Y limit.
			this.State.HasYLimit = false;
			if ( this.State.MaxRenderH != 0.0f )
			{
				// MaxRenderH has priority over MaxRenderY.
				this.State.YLimit = this.State.Pos.Y - this.State.MaxRenderH + this.cards.CardSize.Y;
			}
			else if ( this.State.MaxRenderYSet )
			{
				this.State.YLimit = this.State.MaxRenderY + this.cards.CardSize.Y;
			}
			else if ( this.cards.IsDirty3 )
			{
				this.State.YLimit = this.cards.Opacity + this.cards.CardSize.Y;
			}
			else
			{
				return;
			}
			this.State.HasYLimit = true;

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			if ( this.State.NumCards < 2 )
			{
				// Not enough cards to do anything.
				return;
			}

			// Nothing changes while the last used card is at or above the limit, or when there are
			// fewer than 2 cards.
			if ( this.CardItems[this.State.NumCards - 1].FixedPos2.Y +
						this.State.Pos.Y >= this.State.YLimit )
			{
				// Everything OK.
				return;
			}

			float fmaxRenderFactor = this.CardItems[this.State.NumCards - 1].FixedPos2.Y;
			// Assuming that align type is VertFromTop.
			if ( fmaxRenderFactor >= 0.0f )
			{
				// Nothing can be done.
				return;
			}
			// Scales every slot's local y so the last used card lands on the limit. For Pos.Y 10,
			// YLimit 4 and a last card at -8, the multiplier is 6/8 = 0.75 and that card moves to
			// -6. The scale never drops below 0.1.
			float multiplier = -(this.State.Pos.Y - this.State.YLimit) / fmaxRenderFactor;

			if ( multiplier <= 0.1f )
			{
				multiplier = 0.1f;
			}

			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				float newY = this.CardItems[i].FixedPos2.Y;
				newY *= multiplier;
				this.CardItems[i].FixedPos2.Y = newY;
				this.CardItems[i].UpdateTransform();
			}
		}
		
		/// <summary>
		/// Similar as ClampYLimit(), but for positive x value.
		/// </summary>
		public void ClampXLimit()
		{
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return;
			}

			// Find the X limit.
			this.State.HasXLimit = false;
			// Sources as in ClampYLimit: MaxRenderW to the right of Pos.X, then the absolute
			// MaxRenderX, then cards.Depth when cards.HasShadow is set. One card width is
			// subtracted.
			if ( this.State.MaxRenderW != 0.0f )
			{
				this.State.XLimit = this.State.Pos.X + this.State.MaxRenderW - this.cards.CardSize.X;
			}
			else if ( this.State.MaxRenderXSet )
			{
				this.State.XLimit = this.State.MaxRenderX - this.cards.CardSize.X;
			}
			else if ( this.cards.HasShadow )
			{
				this.State.XLimit = this.cards.Depth - this.cards.CardSize.X;
			}
			else
			{
				return;
			}
			this.State.HasXLimit = true;

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			if ( this.State.NumCards < 2 )
			{
				// Not enough cards to do anything.
				return;
			}

			if ( this.CardItems[this.State.NumCards - 1].FixedPos2.X +
						this.State.Pos.X <= this.State.XLimit )
			{
				// Everything OK.
				return;
			}

			float fmaxRenderFactor = this.CardItems[this.State.NumCards - 1].FixedPos2.X;
			// Assuming that align type is HorzFromLeft.
			if ( fmaxRenderFactor <= 0.0f )
			{
				// Nothing can be done.
				return;
			}
			// For Pos.X 0, XLimit 6 and a last card at 8, the multiplier is 0.75. Every slot, used
			// or not, is scaled.
			float multiplier = (this.State.XLimit - this.State.Pos.X) / fmaxRenderFactor;

			if ( multiplier <= 0.1f )
			{
				multiplier = 0.1f;
			}

			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				float newX = this.CardItems[i].FixedPos2.X;
				newX *= multiplier;
				this.CardItems[i].FixedPos2.X = newX;
				this.CardItems[i].UpdateTransform();
			}
		}

		/// <summary>
		/// Left-side counterpart for HorzFromRight. Its limit is computed locally and not stored in
		/// State.
		/// </summary>
		public void ClampXLimitLeft()
		{
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return;
			}

			if ( this.State.NumCards < 2 )
			{
				// Not enough cards to do anything.
				return;
			}

			// Find the X limit.
			float xlimit;
			if ( this.State.MaxRenderW != 0 )
			{
				xlimit = this.State.Pos.X - this.State.MaxRenderW - this.cards.CardSize.X;
			}
			else if ( this.State.MaxRenderXSet )
			{
				xlimit = this.State.MaxRenderX - this.cards.CardSize.X;
			}
			else if ( this.cards.HasShadow )
			{
				xlimit = -this.cards.Depth - this.cards.CardSize.X;
			}
			else
			{
				return;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return;
			}

			if ( this.CardItems[this.State.NumCards - 1].FixedPos2.X + this.State.Pos.X >= xlimit )
			{
				// Everything OK.
				return;
			}

			float fmaxRenderFactor = this.CardItems[this.State.NumCards - 1].FixedPos2.X;
			// Assuming that align type is HorzFromRight.
			if ( fmaxRenderFactor >= 0.0f )
			{
				// Nothing can be done.
				return;
			}
			// For Pos.X 0, a limit of -6 and a last card at -8, the multiplier is (-6)/(-8) =
			// 0.75.
			float multiplier = (xlimit - this.State.Pos.X) / fmaxRenderFactor;

			if ( multiplier <= 0.1f )
			{
				multiplier = 0.1f;
			}

			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				float newX = this.CardItems[i].FixedPos2.X;
				newX *= multiplier;
				this.CardItems[i].FixedPos2.X = newX;
				this.CardItems[i].UpdateTransform();
			}
		}

		/// <summary>
		/// Used for AlignType.HorzSpreadFan1, which is one of the ways cards can be
		/// spread out for dealing.
		/// </summary>
		/// <param name="setRand"></param>
		public bool ApplySpreadFan(bool setRand)
		{
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return false;
			}

			// AlignGap is not used here.

			if ( this.State.NumCardsForAligning < 0 )
			{
				Log2.Error("Invalid num cards for aligning");
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return false;
			}

			// The arc is sized for capacity by default, for the stored spacing count when
			// positive, or for NumCards when SpreadUseNumCards is set and cards exist.
			short numCardsToConsiderSpreading = this.State.MaxCards;

			if ( this.State.NumCardsForAligning > 0 )
			{
				numCardsToConsiderSpreading = this.State.NumCardsForAligning;
			}

			if ( this.State.SpreadUseNumCards && this.State.NumCards > 0 )
			{
				// Use NumCards instead, because of the "use" flag.
				numCardsToConsiderSpreading = this.State.NumCards;
			}

			// Degrees between neighbours: 150 divided by the count, capped at 5, both scaled by
			// SpreadFanAngleMult. 52 cards give about 2.9, while 20 would give 7.5 and are capped
			// at 5.
			float cmult = 150 * this.State.SpreadFanAngleMult / numCardsToConsiderSpreading;
			if ( cmult > (5 * this.State.SpreadFanAngleMult) )
			{
				cmult = 5 * this.State.SpreadFanAngleMult;
			}

			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				this.CardItems[i].FixedPos2.Y = 0.0f;

				// Angle of card with respect to center of the group.
				float fAngle = (float)(i - (numCardsToConsiderSpreading - 1) / 2.0f) * cmult * DegreesToRadians;

				// Now determine position.
				this.CardItems[i].FixedPos2.Y = 0.0f;
				// Each card sits on an ellipse: x = 2r sin(angle) and y = 1.5r (cos(angle) - 1),
				// with r = CardSize.Y * SpreadFanSpreadMult. A card at angle 0 is at the origin,
				// and outer cards sit lower and turn by -angle.
				float cfac = this.cards.CardSize.Y * 1 * this.State.SpreadFanSpreadMult;
				float fmult1 = 2.0f;
				float fmult2 = 1.5f;
				this.CardItems[i].FixedPos2.X = (float)Math.Sin(fAngle) * cfac * fmult1;
				this.CardItems[i].FixedPos2.Y = (float)Math.Cos(fAngle) * cfac * fmult2 - cfac * fmult2;

				// SpreadRandomAdjust2 nudges a card by 0.4 card widths in x and 0.2 card heights
				// in y per unit.
				if ( this.CardItems[i].SpreadRandomAdjust2.X != 0.0f )
				{
					this.CardItems[i].FixedPos2.X += (this.cards.CardSize.X *
							this.CardItems[i].SpreadRandomAdjust2.X * 0.4f);
				}

				if ( this.CardItems[i].SpreadRandomAdjust2.Y != 0.0f )
				{
					this.CardItems[i].FixedPos2.Y += (this.cards.CardSize.Y *
							this.CardItems[i].SpreadRandomAdjust2.Y * 0.2f);
				}

				this.CardItems[i].Rot2.X = 0.0f;
				this.CardItems[i].Rot2.Y = 0.0f;
				this.CardItems[i].Rot2.Z = -fAngle;

				this.CardItems[i].UpdateTransform();

				// Every slot is set to single-sided rendering.
				this.CardItems[i].RenderBothSides2 = false;
			}

			return true;
		}

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <returns></returns>
        public bool FailSpreadFan(bool setRand)
		{
			Log2.ReportNotImplemented(null);
			return false;
		}

		public float GetCardGap(Card card)
		{
			if ( this.cards == null )
			{
				return 0;
			}

			float verticalOffset = 0;

			// Reads a value from the context by alignment: Elevation while dragging for None,
			// Stacked and the vertical alignments; Weight when face up for the spread fans;
			// Height2 when enabled for the rest. Otherwise the result is 0.
			switch ( this.State.Align )
			{
				case CardGroup.AlignType.None:
				case CardGroup.AlignType.Stacked:
				case CardGroup.AlignType.VertFromTop:
				case CardGroup.AlignType.VertFanLeft:
				case CardGroup.AlignType.VertFanRight:
					if ( this.cards.IsDragging )
					{
						verticalOffset = this.cards.Elevation;
					}
					break;

				case CardGroup.AlignType.HorzSpreadFan1:
				case CardGroup.AlignType.HorzSpreadFan2:
					if ( this.cards.IsFaceUp )
					{
						verticalOffset = this.cards.Weight;
					}
					break;

				default:
					if ( this.cards.IsEnabled )
					{
						verticalOffset = this.cards.Height2;
					}
					break;
			}

			return verticalOffset;
		}

		/// <summary>
		/// Moves the cards a step towards their laid-out positions.
		/// Returns true while the group is still moving.
		/// </summary>
		public bool SettleCards()
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			// Runs only after ArrangeAt has armed it.
			if ( this.hasAdvanced == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 || this.State.MaxCards <= 0 )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return false;
			}

			// None and Stacked snap straight into the layout and stop at once.
			if ( this.State.Align == CardGroup.AlignType.None ||
				 this.State.Align == CardGroup.AlignType.Stacked )
			{
				this.ApplyGaps(0, 0.0f, 0.0f, 0.0f, 0.0f, true);
				this.hasAdvanced = false;
				return false;
			}

			// Store the individual card positions.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				// Records where each used card is now. The layout below then writes the targets
				// into FixedPos2 and Rot2, and each card moves from the saved spot toward its
				// target.
				Card card = this.CardItems[i];
				card.SavePos2 = card.FixedPos2;
				card.SaveRot2 = card.Rot2;
			}

			this.ApplyGaps(0, 0, 0, 0, 0, true);

			bool allCardsAtDestination = false;

			// Spread fans move each card's position and rotation independently. A card already
			// within 0.01 in position and 0.001 in angle stays at its saved values.
			// allCardsAtDestination is set while any card still moves, and the method then returns
			// true.
			if ( this.State.Align == CardGroup.AlignType.HorzSpreadFan1 )
			{
				for ( short i = 0; i < this.State.NumCards; i++ )
				{
					Card card = this.CardItems[i];

					Vector3 difference;
					difference.X = card.FixedPos2.X - card.SavePos2.X;
					difference.Y = card.FixedPos2.Y - card.SavePos2.Y;
					difference.Z = 0;

					Vector3 angleDifference;
					angleDifference.X = card.Rot2.X - card.SaveRot2.X;
					angleDifference.Y = card.Rot2.Y - card.SaveRot2.Y;
					angleDifference.Z = card.Rot2.Z - card.SaveRot2.Z;

                    // If we are close to the target, then arrive.
					if ( MathUtil.Abs(difference.X) < 0.01 &&
						 MathUtil.Abs(difference.Y) < 0.01 &&
						 MathUtil.Abs(angleDifference.X) < 0.001 &&
						 MathUtil.Abs(angleDifference.Y) < 0.001 &&
						 MathUtil.Abs(angleDifference.Z) < 0.001 )
					{
						card.FixedPos2.X = card.SavePos2.X;
						card.FixedPos2.Y = card.SavePos2.Y;
						card.Rot2.X = card.SaveRot2.X;
						card.Rot2.Y = card.SaveRot2.Y;
						card.Rot2.Z = card.SaveRot2.Z;
					}

					else if ( this.cards != null )
					{
                        const float GlobalSpeed = 0.9f;
						card.FixedPos2.X = card.SavePos2.X +
								difference.X * GlobalSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
						card.FixedPos2.Y = card.SavePos2.Y +
								difference.Y * GlobalSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;

                        const float AngleSpeed = 0.9f;
						card.Rot2.X = card.SaveRot2.X +
								angleDifference.X * AngleSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
						card.Rot2.Y = card.SaveRot2.Y +
								angleDifference.Y * AngleSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
						card.Rot2.Z = card.SaveRot2.Z +
								angleDifference.Z * AngleSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
						allCardsAtDestination = true;
					}

					card.UpdateTransform();
				}
			}
			else
			{
				// Card 0 eases toward its laid-out spot. Each later card compares its target with
				// where it would be if it kept its current spacing from the previous card's new
				// position, so the column trails its first card like a chain.
				for ( short i = 0; i < this.State.NumCards; i++ )
				{
					Card card = this.CardItems[i];

					Vector3 differenceBack;
					differenceBack.Z = 0;
					if ( i == 0 )
					{
						differenceBack.X = card.FixedPos2.X - card.SavePos2.X;
						differenceBack.Y = card.FixedPos2.Y - card.SavePos2.Y;
					}
					else
					{
						Card backCard = this.CardItems[i - 1];
						float backFromDiffX = card.SavePos2.X - backCard.SavePos2.X;
						float backFromDiffY = card.SavePos2.Y - backCard.SavePos2.Y;
						float backPositionalTargetX = backCard.FixedPos2.X + backFromDiffX;
						float backPositionalTargetY = backCard.FixedPos2.Y + backFromDiffY;
						differenceBack.X = card.FixedPos2.X - backPositionalTargetX;
						differenceBack.Y = card.FixedPos2.Y - backPositionalTargetY;
					}
					// If we are close to our target, just arrive.
					if ( MathUtil.Abs(differenceBack.X) < 0.01 &&
						 MathUtil.Abs(differenceBack.Y) < 0.01 )
					{
						card.FixedPos2.X = card.SavePos2.X;
						card.FixedPos2.Y = card.SavePos2.Y;
					}

                    // Determine position.
					else
					{
						allCardsAtDestination = true;

                        // Seek, but different speed for each card.
						float currentSpeed = (float)(this.State.MaxCards - i) / (float)this.State.MaxCards;
                        currentSpeed *= 0.8f; // Remove ultra-fast speed.
                        currentSpeed += 0.15f; // But not too slow either.
                        currentSpeed *= (float)this.State.MaxCards / (float)this.State.NumCards;
                        // Different tweak for first card.
                        if ( i == 0 )
                        {
                            currentSpeed *= 0.7f;
                        }
                        if ( i == this.State.NumCards - 1 )
                        {
                            currentSpeed *= 1.1f;
                        }


						if ( this.cards != null )
						{
							card.FixedPos2.X = card.SavePos2.X +
								differenceBack.X * currentSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
							card.FixedPos2.Y = card.SavePos2.Y +
								differenceBack.Y * currentSpeed *
								this.cards.Clock.FixedStepSeconds * MoveSpeedScale;
						}
					}

					card.UpdateTransform();
				}
			}

			// Still one more thing to do - one variable to advance.
			if ( this.State.Align == CardGroup.AlignType.VertFromTop )
			{
				if ( this.State.Angle > 0.0f )
				{
					if ( this.cards != null )
					{
						this.State.Angle -= this.State.Angle *
							AngleSettleRate * this.cards.Clock.FixedStepSeconds;
					}
					if ( this.State.Angle < 0.0f )
					{
						this.State.Angle = 0;
					}
					allCardsAtDestination = true;
				}
				else if ( this.State.Angle < 0.0f )
				{
					if ( this.cards != null )
					{
						this.State.Angle += (-this.State.Angle) *
							AngleSettleRate * this.cards.Clock.FixedStepSeconds;
					}
					if ( this.State.Angle > 0.0f )
					{
						this.State.Angle = 0;
					}
					allCardsAtDestination = true;
				}

				this.UpdateTransform();
			}

			// Disarms after a pass that moved nothing, so the next call returns false at once.
			if ( allCardsAtDestination == false )
			{
				this.hasAdvanced = false;
			}

			return this.hasAdvanced;
		}

        public void NotifyGroup()
        {
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return;
			}

            this.cards.DrawPile(this);
        }

        public bool IsFannedAlign()
        {
            // The three straight horizontal rows count as fanned along with the two arcs; the
            // spread fans do not.
            switch ( this.State.Align )
            {
                case CardGroup.AlignType.HorzFromLeft:
                case CardGroup.AlignType.HorzFromRight:
                case CardGroup.AlignType.HorzFromCenter:
                case CardGroup.AlignType.HorzFanBottom:
                case CardGroup.AlignType.HorzFanTop:
                return true;
            }

            return false;
        }

		public bool IsVerticalAlign()
		{
			switch ( this.State.Align )
			{
				case CardGroup.AlignType.VertFromTop:
				case CardGroup.AlignType.VertFanLeft:
				case CardGroup.AlignType.VertFanRight:
					return true;
			}

			return false;
		}

        public void SetMaxRenderYLimit(bool value, float maxGfxYLimit)
        {
			// Unlike SetMaxRenderY, there is no relayout. Clearing the flag keeps the old value.
			this.State.MaxRenderYSet = value;
            if (value)
            {
                this.State.MaxRenderY = maxGfxYLimit;
            }
        }

        public void SetMaxRenderXLimit(bool value, float maxGfxXLimit)
        {
			this.State.MaxRenderXSet = value;
            if (value)
            {
                this.State.MaxRenderX = maxGfxXLimit;
            }
        }

        /// <summary>
        /// Updates the stack height, optionally lays out the cards, and updates the transform.
        /// </summary>
        public void RefreshAndLayout(bool doLayout)
        {
            this.UpdateStackHeight();

            if ( doLayout )
            {
                // The layout result is ignored, so stack height and transform are updated even
                // when no layout happens.
                this.ApplyLayout(0, false, 0, 0, 0, 0, false);
            }

            this.UpdateTransform();
        }

        public void UpdateStackHeight()
        {
			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return;
			}

            // Total thickness of the used cards; 52 cards of 0.01 give 0.52.
            this.State.StackHeight = this.cards.CardSize.Z * this.State.NumCards;
        }

        public void SetCardsAndLayout(Cards cards)
        {
            // A null argument keeps the current context.
            if ( cards != null )
            {
                this.SetCards(cards);
            }

            this.RefreshAndLayout(true);
        }

        public void RebindCards()
        {
            if ( this.CardItems == null )
            {
                return;
            }

            // Relinks every array slot, not only the used ones, and skips the setup checks.
            for ( int i = 0; i < this.CardItems.Length; i++ )
            {
                this.CardItems[i].Group = this;
            }
        }

        /// <summary>
        /// Shuffles the cards of the group.
        /// </summary>
        public void ShuffleCards(bool useSeed, uint seed, bool keepRandomState)
        {
            if ( this.IsSetupDone() == false )
            {
                return;
            }

            if ( this.State.NumCards < 2 )
            {
                // Nothing to do.
                return;
            }

            if ( this.HasAllocatedCards() == false )
            {
                // No cards.
                return;
            }

            // keepRandomState continues the current random sequence. Otherwise the generator is
            // reseeded, using seed when a repeatable order is wanted.
            if ( keepRandomState == false )
            {
                if ( useSeed )
                {
                    RandomHelper.ReseedWith(seed);
                }
                else
                {
                    RandomHelper.Reseed();
                }
            }

            // Makes 70000 random swaps, each between a position in 1..NumCards-1 and a lower
            // position. With NumCards 2, every swap is between slots 1 and 0.
            for ( int i = 0; i < 70000; i++ )
            {
                // First, get random position inside card group for card 1.
                uint index1 = (uint)(RandomHelper.NextUInt() % (uint)(this.State.NumCards - 1) + 1);

                // Then get random position inside card group for card 0,
                // below card 1's location.
                uint index0;
                do
                {
                    // Rejection loop: draws from 0..NumCards-2 until the value is below index1.
                    // For example, index1 = 1 accepts only 0.
                    index0 = (uint)(RandomHelper.NextUInt() % (uint)(this.State.NumCards - 1));
                } while ( index0 >= index1 );

                // Swap the faces of card 0 and card 1 in place.
                Cards.Suit suit = this.CardItems[index0].Suit2;
                // Only suit, rank and face texture move between slots. The card objects, their
                // placement and their face-up state stay where they are.
                Cards.Rank rank = this.CardItems[index0].Rank2;
                short texNum = this.CardItems[index0].FaceTexModNum2;
                this.CardItems[index0].Suit2 = this.CardItems[index1].Suit2;
                this.CardItems[index0].Rank2 = this.CardItems[index1].Rank2;
                this.CardItems[index0].FaceTexModNum2 = this.CardItems[index1].FaceTexModNum2;
                this.CardItems[index1].Suit2 = suit;
                this.CardItems[index1].Rank2 = rank;
                this.CardItems[index1].FaceTexModNum2 = texNum;
            }
        }

		public void SetAllFaceUp(bool faceUp)
		{
			// Covers every slot up to capacity. GetMaxCardsChecked returns 0 without an array, so
			// an unallocated group only gets the relayout.
			for ( int i = 0; i < this.GetMaxCardsChecked(); i++ )
			{
				this.GetCardChecked(i, true).SetFaceUp(faceUp);
			}
			this.RefreshAndLayout(true);
		}        

        public short GetMaxCardsChecked()
        {
            if ( this.State.MaxCards > 0 )
            {
                if ( this.CardItems == null )
                {
                    Log2.Error("Not allocated.");
                    return 0;
                }
                else
                {
                    return this.State.MaxCards;
                }
            }

            return 0;
        }

        public bool HasCards()
        {
            return this.State.NumCards > 0;
        }

        public bool IsEmpty()
        {
            return this.State.NumCards <= 0;
        }

        public bool IsValidIndex(short cardNumInGroup)
        {
            // Valid means inside the used range, within capacity, and with an array present.
            if ( cardNumInGroup < 0 ||
                 cardNumInGroup >= this.State.NumCards )
            {
                return false;
            }

            if ( cardNumInGroup >= this.State.MaxCards )
            {
                return false;
            }

            if ( this.CardItems == null )
            {
                return false;
            }

            return true;
        }

        public Card GetCardSafe(short index)
        {
            // Lets the array access throw, then chooses a log message by cause. Returns null on
            // any failure.
            try
            {
                return this.CardItems[index];
            }
            catch ( Exception ex )
            {
                if ( index < 0 )
                {
                    Log2.Error("Invalid index: " + index.ToString());
                }
                else if ( index >= this.State.MaxCards )
                {
                    Log2.Error("Card " + index.ToString() + " does not exist (" + this.State.MaxCards.ToString());
                }
                else if ( index >= this.CardItems.Length )
                {
                    Log2.Error("Card " + index.ToString() + " does not exist, and " + this.State.MaxCards.ToString() +
                            " != " + this.CardItems.Length.ToString() + ".");
                }
                else if ( this.CardItems == null )
                {
                    Log2.Error("Cards are not allocated.");
                }
                else
                {
                    Log2.LogException(ex, null);
                }

                return null;
            }
        }

        public Card GetCardAt(int index)
        {
            // int-index variant of GetCardSafe with the same logging.
            try
            {
                return this.CardItems[index];
            }
            catch ( Exception ex )
            {
                if ( index < 0 )
                {
                    Log2.Error("Invalid index: " + index.ToString());
                }
                else if ( index >= this.State.MaxCards )
                {
                    Log2.Error("Card " + index.ToString() + " does not exist (" + this.State.MaxCards.ToString());
                }
                else if ( index >= this.CardItems.Length )
                {
                    Log2.Error("Card " + index.ToString() + " does not exist, and " + this.State.MaxCards.ToString() +
                            " != " + this.CardItems.Length.ToString() + ".");
                }
                else if ( this.CardItems == null )
                {
                    Log2.Error("Cards are not allocated.");
                }
                else
                {
                    Log2.LogException(ex, null);
                }
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="getEvenIfUnused"></param>
        /// <returns></returns>
        public Card GetCardChecked(int index, bool getEvenIfUnused)
        {
            // Capacity bounds are enforced. With getEvenIfUnused false, an index above NumCards
            // only logs a warning and still returns the slot.
            if ( index < 0 || index >= this.State.MaxCards )
            {
                Log2.Error("No card " + index.ToString() + " (max cards: " + this.State.MaxCards.ToString() + ")");
                return null;
            }
            else if ( this.HasAllocatedCards() == false )
            {
                Log2.Error("Cards are not allocated.");
                return null;
            }
            else
            {
                if ( getEvenIfUnused == false )
                {
                    if ( index < 0 || index >= this.State.NumCards )
                    {
                        Log2.NoteWarning("CardGroup::GetCard > No card " + index.ToString() + " (num cards: " + this.State.NumCards.ToString() + ").");
                    }
                }
                return this.CardItems[index];
            }
        }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="assertIfCAnt"></param>
		/// <returns></returns>
		public Card GetTopCard(bool assertIfCAnt = true)
        {
			if ( this.State.NumCards < 1 )
			{
				if ( assertIfCAnt )
				{
					Log2.Error("No top card exists.");
				}
				return null;
			}
			else if ( this.HasAllocatedCards() == false )
			{
				return null;
			}
			else
			{
				// The top card is the last used slot, NumCards - 1.
				return this.CardItems[this.State.NumCards - 1];
			}
        }

        /// <summary>
        /// Adds the stack thickness of the given number of cards to a gap.
        /// </summary>
        /// <param name="theGap"></param>
        /// <param name="originalCounter"></param>
        /// <returns></returns>
        public float ExtendGap(float theGap, short originalCounter)
        {
            if ( originalCounter < 2 )
            {
                return theGap;
            }

            if ( this.HasAllocatedCards() == false )
            {
                // No cards.
                return theGap;
            }

            if ( this.cards == null )
            {
                Log2.Error("No cards class");
                return theGap;
            }

            // Adds the thickness of all but one card; gap 0.5 with 5 cards and CardSize.Z 0.01
            // gives 0.54. Fewer than 2 cards return the gap unchanged.
            return theGap + ( originalCounter - 1 ) * this.cards.CardSize.Z;
        }

		/// <summary>
		/// Returns the x position of the top card, or of the group when it has none.
		/// </summary>
		/// <returns></returns>
		public float GetRightEdge()
		{
			if ( this.State.NumCards <= 0 )
			{
				return this.State.Pos.X;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return this.State.Pos.X;
			}

			// Uses the top card's local x plus Pos.X; the card's width is not added.
			return this.CardItems[this.State.NumCards - 1].FixedPos2.X + this.State.Pos.X;
		}

		/// <summary>
		/// Returns the y position of the top card, or of the group when it has none.
		/// </summary>
		/// <returns></returns>
		public float GetBottomEdge()
		{
			if ( this.State.NumCards <= 0 )
			{
				return this.State.Pos.Y;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return this.State.Pos.Y;
			}

			return this.CardItems[this.State.NumCards - 1].FixedPos2.Y + this.State.Pos.Y;
		}

		/// <summary>
		/// Returns the index of the topmost card at the position, or -1.
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public short FindCardAtPoint(in Vector2 pos)
		{
			if ( this.IsSetupDone() == false )
			{
				return -1;
			}

			if ( this.State.NumCards <= 0 )
			{
				// Nothing here.
				return -1;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return -1;
			}

			// Only the top card can be hit in a stack.
			if ( this.State.Align == CardGroup.AlignType.Stacked )
			{
				// Stacked groups test only the top card.
				short ncn = (short)(this.State.NumCards - 1);
				if ( this.CardItems[ncn].HitTestPosition(in pos) )
				{
					return ncn;
				}

				// No card clicked.
				return -1;
			}

			// Searches from the top index down, so overlapping cards resolve to the highest index.
			for ( short i = (short)(this.State.NumCards - 1); i >= 0; i-- )
			{
				if ( this.CardItems[i].HitTestPosition(in pos) )
				{
					return i;
				}
			}

			// No card clicked.
			return -1;
		}

		/// <summary>
		/// Returns the index of the topmost card at the position, or -1.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public short FindCardAtXY(float x, float y)
		{
			if ( this.IsSetupDone() == false )
			{
				return -1;
			}

			if ( this.State.NumCards <= 0 )
			{
				// Nothing here.
				return -1;
			}

			if ( this.HasAllocatedCards() == false )
			{
				// No cards.
				return -1;
			}

			if ( this.State.Align == CardGroup.AlignType.Stacked )
			{
				short ncn = (short)(this.State.NumCards - 1);
				if ( this.CardItems[ncn].HitTestPoint(x, y) )
				{
					return ncn;
				}

				// No card clicked.
				return -1;
			}

			// Same top-down search as FindCardAtPoint, using the x/y hit test.
			for ( short i = (short)(this.State.NumCards - 1); i >= 0; i-- )
			{
				if ( this.CardItems[i].HitTestPoint(x, y) )
				{
					return i;
				}
			}

			// No card clicked.
			return -1;
		}

		public bool HitTestArea
		(
				float       cpx,
				float       cpy,
				float       pnewx,
				float       pnewy,
				out float   newx,
				out float   newy,
				bool        getEvenIfUnused = false
		)
		{
			// Outputs stay zero unless a drop is accepted. On success, newx and newy take either
			// the group's coordinate or the proposed pnewx and pnewy.
			newx = 0.0f;
			newy = 0.0f;

			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.MaxCards <= 0 )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			if ( this.cards == null )
			{
				Log2.Error("No cards class");
				return false;
			}

			// upPLimit..downPLimit bound x and leftPLimit..rightPLimit bound y, each one padding
			// width from Pos.
			float upPLimit = this.State.Pos.X - this.cards.CardPadding.X;
			float downPLimit = this.State.Pos.X + this.cards.CardPadding.X;
			float leftPLimit = this.State.Pos.Y - this.cards.CardPadding.Y;
			float rightPLimit = this.State.Pos.Y + this.cards.CardPadding.Y;

			switch ( this.State.Align )
			{
				case CardGroup.AlignType.Stacked:
					if ( cpx >= upPLimit &&
						 cpx < downPLimit &&
						 cpy > leftPLimit &&
						 cpy <= rightPLimit )
					{
						newx = this.State.Pos.X;
						newy = this.State.Pos.Y;
						return true;
					}
					break;

				// A column accepts any y up to Pos.Y plus padding, provided it is above the stored
				// y limit plus padding when one exists. x snaps to the group.
				case CardGroup.AlignType.VertFromTop:
					if ( cpx >= upPLimit &&
						 cpx < downPLimit &&
						 cpy <= rightPLimit )
					{
						if ( ( this.State.HasYLimit == false ) ||
							 ( cpy > this.State.YLimit + this.cards.CardPadding.Y ) )
						{
							newx = this.State.Pos.X;
							newy = pnewy;
							return true;
						}
					}
					break;

				// A left-aligned row accepts x from Pos.X minus padding up to the stored x limit
				// minus padding when one exists. y snaps to the group.
				case CardGroup.AlignType.HorzFromLeft:
					if ( cpy >= leftPLimit &&
						 cpy < rightPLimit &&
						 cpx >= upPLimit )
					{
						if ( ( this.State.HasXLimit == false ) ||
							 ( cpx < this.State.XLimit - this.cards.CardPadding.X ) )
						{
							newy = this.State.Pos.Y;
							newx = pnewx;
							return true;
						}
					}
					break;

				// Accepts x between the first and last used cards' offsets, widened by padding.
				case CardGroup.AlignType.HorzFromCenter:
					if ( cpy >= leftPLimit &&
						 cpy < rightPLimit )
					{
						if ( this.State.NumCards < 1 )
						{
							// No cards.
							return false;
						}

						// NOTE: Does not take into account individual card
						// position (spacing) or rotation.
						if ( cpx < this.State.Pos.X + this.CardItems[0].FixedPos2.X - this.cards.CardPadding.X )
						{
							return false;
						}
						if ( cpx > this.State.Pos.X + this.CardItems[this.State.NumCards - 1].FixedPos2.X + this.cards.CardPadding.X )
						{
							return false;
						}

						newy = this.State.Pos.Y;
						newx = pnewx;
						return true;
					}
					break;

				case CardGroup.AlignType.HorzSpreadFan1:
					if ( getEvenIfUnused == false && this.State.NumCards > 1 )
					{
						Log2.Error("Needs updating for >1 cards.");
					}

					// NOTE: This is not precise, and doesn't take into account the fan angle.
					if ( cpx >= upPLimit &&
						 cpx < downPLimit &&
						 cpy > leftPLimit &&
						 cpy <= rightPLimit )
					{
						newx = this.State.Pos.X;
						newy = this.State.Pos.Y;
						return true;
					}
					break;

				case CardGroup.AlignType.HorzFromRight:
				case CardGroup.AlignType.HorzFanBottom:
				case CardGroup.AlignType.HorzFanTop:
				case CardGroup.AlignType.VertFanLeft:
				case CardGroup.AlignType.VertFanRight:
				case CardGroup.AlignType.HorzSpreadFan2:
					Log2.Error("Group alignment " + this.State.Align.ToString() + " not implemented yet");
					break;
			}

			return false;
		}

		/// <summary>
		/// Adds a card on top of the group.
		/// </summary>
		public bool AddCard(Card card, bool copyAllState, bool copyPlacement, bool doLayout)
		{
			if ( this.IsSetupDone() == false )
			{
				Log2.ReportNotSetup(null);
				return false;
			}

			if ( card == null )
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				Log2.Error("Cards are not allocated.");
				return false;
			}

			if ( this.State.NumCards >= this.State.MaxCards )
			{
				Log2.Error("Too many cards in group");
				return false;
			}

			// The card is copied into the next free slot rather than stored by reference. The
			// slot's old state is saved first so that, without copyAllState, Cards.CopyCardState
			// can bring it back.
			Card target = this.CardItems[this.State.NumCards];
			Card previous = new Card(target, true);
			target.CopyFrom(in card, true, true, true);
			if ( copyAllState == false )
			{
				Cards.CopyCardState(target, in previous);
			}

			// copyPlacement carries over the source's rotation, gap multipliers and extra spacing.
			// Otherwise the slot gets new random adjustments.
			if ( copyPlacement )
			{
				target.OrigRot2 = card.OrigRot2;
				target.Rot2 = card.Rot2;
				target.XGapMult2 = card.XGapMult2;
				target.YGapMult2 = card.YGapMult2;
				target.ExtraSpacing2.X = card.ExtraSpacing2.X;
				target.ExtraSpacing2.Y = card.ExtraSpacing2.Y;
			}
			else
			{
				target.UpdateRandomAdjust();
			}

			target.Group = this;
			this.State.NumCards++;

			// In a stack, the card that was previously on top has its ZAngleRandomAdjust2 zeroed.
			if ( this.State.Align == CardGroup.AlignType.Stacked && this.State.NumCards > 1 )
			{
				this.CardItems[this.State.NumCards - 2].ZAngleRandomAdjust2 = 0.0f;
				this.CardItems[this.State.NumCards - 2].UpdateTransform();
			}

			this.RefreshAndLayout(doLayout);
			return true;
		}

		public bool AddNewCard(bool faceUp, Cards.Suit suit, Cards.Rank rank, sbyte deckNum, bool doLayout)
		{
			// Builds a temporary card and copies it in through AddCard, without its state or
			// placement.
			Card card = new Card(this.cards, faceUp, suit, rank, deckNum);
			return this.AddCard(card, false, false, doLayout);
		}

		/// <summary>
		/// Inserts a card at the given index, moving the cards above it up.
		/// </summary>
		public bool InsertCard(Card card, short index, bool copyAllState, bool copyPlacement, bool doLayout)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( card == null )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			if ( this.State.NumCards >= this.State.MaxCards )
			{
				Log2.Error("Too many cards in group");
				return false;
			}

			// At or past NumCards, the insert becomes an append.
			if ( index >= this.State.NumCards )
			{
				return this.AddCard(card, copyAllState, copyPlacement, doLayout);
			}

			if ( this.State.NumCards > 0 )
			{
				// Shifts used cards up one slot, from the top down, replacing each slot above with
				// a new copy. The capacity check above guarantees room for the extra card.
				for ( short i = (short)(this.State.NumCards - 1); i >= index; i-- )
				{
					this.CardItems[i + 1] = new Card(this.CardItems[i], true);
				}
			}

			Card previous = new Card(this.CardItems[index], true);
			// The inserted card is a new Card built from card, unlike AddCard, which copies into
			// the existing slot object.
			this.CardItems[index] = new Card(card, false);
			if ( copyAllState == false )
			{
				Cards.CopyCardState(this.CardItems[index], in previous);
			}

			if ( copyPlacement )
			{
				this.CardItems[index].OrigRot2 = card.OrigRot2;
				this.CardItems[index].Rot2 = card.Rot2;
				this.CardItems[index].XGapMult2 = card.XGapMult2;
				this.CardItems[index].YGapMult2 = card.YGapMult2;
				this.CardItems[index].ExtraSpacing2.X = card.ExtraSpacing2.X;
				this.CardItems[index].ExtraSpacing2.Y = card.ExtraSpacing2.Y;
			}
			else
			{
				this.CardItems[index].UpdateRandomAdjust();
			}

			this.CardItems[index].Group = this;
			this.State.NumCards++;
			this.RefreshAndLayout(doLayout);
			return true;
		}

		public bool RemoveCardAt(short index, bool doLayout = true)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				Log2.Error("No cards in group");
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			if ( index < 0 || index >= this.State.NumCards || index >= this.State.MaxCards )
			{
				Log2.Error("Card num invalid " + index.ToString() + " [" + this.State.NumCards.ToString() + "]");
				return false;
			}

			if ( index == this.State.NumCards - 1 )
			{
				// RemoveTopCard always lays out, whatever doLayout is.
				return this.RemoveTopCard();
			}

			// Lower cards slide down one slot as new copies. The old top slot keeps its object,
			// which now lies above NumCards.
			for ( short i = (short)(index + 1); i < this.State.NumCards; i++ )
			{
				this.CardItems[i - 1] = new Card(this.CardItems[i], true);
			}

			this.State.NumCards--;
			this.RefreshAndLayout(doLayout);
			return true;
		}

		public bool RemoveCardMatching(Cards.Suit suit, Cards.Rank rank, byte deckNum, bool doLayout)
		{
			if ( this.IsSetupDone() == false )
			{
				Log2.Error("Card group not setup");
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				Log2.Error("No cards in group");
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			short found = -1;
			// The loop continues after a match, so the highest matching index is removed.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				if ( this.CardItems[i].IsExactCard(suit, rank, deckNum) )
				{
					found = i;
				}
			}

			if ( found < 0 )
			{
				Log2.Error("Card (" + suit.ToString() + " " + rank.ToString() + ": " + deckNum.ToString() + ") not found in group");
				return false;
			}

			return this.RemoveCardAt(found, doLayout);
		}

		public bool ClearAllCards()
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				return true;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			// Only rendering flags are reset. Card data stays in the slots, which become unused
			// once NumCards is 0.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				this.ResetCardRender(i);
			}

			this.State.NumCards = 0;
			this.RefreshAndLayout(true);
			return true;
		}

		public bool RemoveTopCard()
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				Log2.Error("No cards in group");
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			this.ResetCardRender(this.State.NumCards);
			// Card data stays in place; only the count drops.
			this.State.NumCards--;
			this.RefreshAndLayout(true);
			return true;
		}

		private void ResetCardRender(short index)
		{
			// Indexes outside 0..MaxCards-1 are ignored.
			if ( index >= 0 && index < this.State.MaxCards )
			{
				this.CardItems[index].RenderBothSides2 = false;
			}
		}

		public bool ContainsCard(Cards.Suit suit, Cards.Rank rank, byte deckNum)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				if ( this.CardItems[i].IsExactCard(suit, rank, deckNum) )
				{
					return true;
				}
			}

			return false;
		}

		public bool ContainsSuitRank(Cards.Suit suit, Cards.Rank rank)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				if ( this.CardItems[i].IsCard(suit, rank) )
				{
					return true;
				}
			}

			return false;
		}

		public bool ContainsSuit(Cards.Suit suit)
		{
			if ( this.IsSetupDone() == false )
			{
				return false;
			}

			if ( this.State.NumCards <= 0 )
			{
				return false;
			}

			if ( this.HasAllocatedCards() == false )
			{
				return false;
			}

			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				if ( this.CardItems[i].Suit2 == suit )
				{
					return true;
				}
			}

			return false;
		}

		public short FindCardIndex(Cards.Suit suit, Cards.Rank rank)
		{
			if ( this.IsSetupDone() == false )
			{
				Log2.ReportNotSetup(null);
				return -1;
			}

			if ( this.State.NumCards <= 0 )
			{
				Log2.ReportDoesNotExist(null);
				return -1;
			}

			if ( this.HasAllocatedCards() == false )
			{
				Log2.ReportNotSetup(null);
				return -1;
			}

			// Returns the lowest matching index, unlike RemoveCardMatching, which removes the
			// highest.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				if ( this.CardItems[i].IsCard(suit, rank) )
				{
					return i;
				}
			}

			Log2.ReportDoesNotExist(null);
			return -1;
		}

		/// <summary>
		/// Returns how many cards have to be stored, leaving out trailing unset cards
		/// that repeat the same compact value.
		/// </summary>
		private int GetCompactCardCount(bool compareLoosely)
		{
			if ( this.CardItems == null || this.CardItems.Length == 0 || this.State.MaxCards <= 0 )
			{
				return 0;
			}

			// Walks the whole array. Cards with a positive rank are always kept, and a run of
			// unset cards keeps only its first member until a card differs from it. Ranks 5, 9, 0,
			// 0, 0 with identical unset cards give 3, and LoadCompact refills the dropped two by
			// repeating the last stored card.
			int lastIndex = -1;
			Card.Compact? previous = null;
			for ( int i = 0; i < this.CardItems.Length; i++ )
			{
				if ( (int)this.CardItems[i].Rank2 > 0 )
				{
					lastIndex = i;
				}
				else if ( previous.HasValue == false )
				{
					lastIndex = i;
					previous = this.CardItems[i].ToCompact();
				}
				else if ( this.CardItems[i].MatchesCompact(previous.Value, compareLoosely) == false )
				{
					lastIndex = i;
					previous = this.CardItems[i].ToCompact();
				}
			}

			return lastIndex + 1;
		}

		public CardGroup.Compact ToCompact(bool compareLoosely = false)
		{
			// State is copied by value into VarsPartial. Pos and AlignGap, which protobuf skips,
			// go into their own fields.
			CardGroup.Compact compact = new CardGroup.Compact()
			{
				Name = this.name,
				VarsPartial = this.State,
				CardSpaceModelNum = this.SpaceModelNum,
				VarsPos = (SerializableVector3)this.State.Pos,
				VarsAlignGap = (SerializableArray2)this.State.AlignGap
			};

			if ( this.State.MaxCards < 0 )
			{
				Log2.Error("Problem in max cards: " + this.State.MaxCards.ToString());
				return null;
			}

			if ( this.CardItems == null )
			{
				// -1 marks "no array", as distinct from an empty one.
				compact.FullCardsArraySize = -1;
			}
			else
			{
				compact.FullCardsArraySize = this.State.MaxCards;
			}

			int count = this.GetCompactCardCount(compareLoosely);
			// With an array, only the trimmed prefix of cards is stored.
			if ( compact.FullCardsArraySize >= 0 )
			{
				compact.Cards = new Card.Compact[count];
				for ( int i = 0; i < count; i++ )
				{
					compact.Cards[i] = this.CardItems[i].ToCompact();
				}
			}

			return compact;
		}

		public bool FillCompact(ref CardGroup.Compact compact, bool compareLoosely = false)
		{
			if ( compact == null )
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			if ( this.State.MaxCards < 0 )
			{
				Log2.Error("Problem in max cards: " + this.State.MaxCards.ToString());
				return false;
			}

			compact.Name = this.name;
			compact.VarsPartial = this.State;
			compact.CardSpaceModelNum = this.SpaceModelNum;
			compact.VarsPos = (SerializableVector3)this.State.Pos;
			compact.VarsAlignGap = (SerializableArray2)this.State.AlignGap;

			if ( this.CardItems == null )
			{
				compact.FullCardsArraySize = -1;
			}
			else
			{
				compact.FullCardsArraySize = this.State.MaxCards;
			}

			int count = this.GetCompactCardCount(compareLoosely);
			if ( compact.FullCardsArraySize >= 0 )
			{
				// Reuses the caller's array when its length already matches the trimmed count.
				if ( compact.Cards == null || compact.Cards.Length != count )
				{
					compact.Cards = new Card.Compact[count];
				}
				for ( int i = 0; i < count; i++ )
				{
					compact.Cards[i] = this.CardItems[i].ToCompact();
				}
			}
			else
			{
				compact.Cards = null;
			}

			return true;
		}

		public bool LoadCompact(in CardGroup.Compact cgc)
		{
			if ( cgc == null )
			{
				Log2.ReportDoesNotExist(null);
				return false;
			}

			// These checks run before any field changes, so a rejected record leaves the group as
			// it was.
			if ( cgc.VarsPartial.NumCards < 0 )
			{
				Log2.Error("Invalid num cards in compact card group");
				return false;
			}

			int maxCards = cgc.VarsPartial.MaxCards;
			if ( maxCards < 0 )
			{
				Log2.Error("Invalid max cards in compact card group (" + maxCards.ToString() + ").");
				return false;
			}

			// With cards present, FullCardsArraySize must equal MaxCards and at least one card
			// must be stored.
			if ( maxCards > 0 && cgc.FullCardsArraySize != maxCards )
			{
				Log2.Error("Invalid full cards array size in compact card group (" + maxCards.ToString() + ", " +
						cgc.FullCardsArraySize.ToString() + ").");
				return false;
			}

			if ( maxCards > 0 )
			{
				if ( cgc.Cards == null || cgc.Cards.Length < 1 )
				{
					Log2.Error("Invalid cards array size in compact card group (" + maxCards.ToString() + ", " +
							( cgc.Cards == null ? "" : cgc.Cards.Length.ToString() ) + ").");
					return false;
				}
			}

			this.name = cgc.Name;
			this.State = cgc.VarsPartial;
			this.State.Pos = (Vector3)cgc.VarsPos;
			this.State.AlignGap = (Array2)cgc.VarsAlignGap;
			this.SpaceModelNum = cgc.CardSpaceModelNum;

			if ( this.State.MaxCards > 0 )
			{
				// SetMaxCards needs NumCards <= MaxCards, which the loaded State must already
				// satisfy.
				if ( this.SetMaxCards(this.State.MaxCards) == false )
				{
					return false;
				}

				// A full array loads one to one. A shorter one loads the stored prefix and repeats
				// the last stored card into the rest.
				if ( cgc.Cards.Length == this.State.MaxCards )
				{
					for ( int i = 0; i < this.State.MaxCards; i++ )
					{
						this.CardItems[i].LoadCompact(in cgc.Cards[i]);
					}
				}
				else if ( cgc.Cards.Length < this.State.MaxCards )
				{
					for ( int i = 0; i < cgc.Cards.Length; i++ )
					{
						this.CardItems[i].LoadCompact(in cgc.Cards[i]);
					}
					// The remaining cards repeat the last stored card.
					for ( int i = cgc.Cards.Length; i < this.State.MaxCards; i++ )
					{
						this.CardItems[i].LoadCompact(in cgc.Cards[cgc.Cards.Length - 1]);
					}
				}
				else
				{
					Log2.ReportInternalError(null);
				}
			}
			else
			{
				// An empty group restores an empty array for size 0 or no array for -1.
				this.State.MaxCards = 0;
				if ( cgc.FullCardsArraySize == 0 )
				{
					this.CardItems = new Card[0];
				}
				else if ( cgc.FullCardsArraySize == -1 )
				{
					this.CardItems = null;
				}
				else
				{
					Log2.Error("Invalid value in array size: " + cgc.FullCardsArraySize.ToString());
				}
			}

			// AssignCards also sets SpaceModelNum to -1 and SpaceModel to null.
			this.AssignCards(this.cards);
			this.UpdateTransform();
			return true;
		}

		public bool SetMaxCards(short maxCards)
		{
			if ( maxCards <= 0 )
			{
				Log2.Error("Invalid max cards num: " + maxCards.ToString());
				return false;
			}

			if ( this.State.NumCards > maxCards )
			{
				Log2.Error("Invalid num cards " + this.State.NumCards.ToString() + " (new max:" + maxCards.ToString() + ").");
				return false;
			}

			// Reallocates with new cards only on a size change; a same-size array keeps its cards.
			if ( this.CardItems == null || this.CardItems.Length != maxCards )
			{
				this.CardItems = new Card[maxCards];
				for ( int i = 0; i < this.CardItems.Length; i++ )
				{
					this.CardItems[i] = new Card(this.cards);
				}
			}

			this.State.MaxCards = maxCards;
			for ( short i = 0; i < this.State.MaxCards; i++ )
			{
				this.CardItems[i].Group = this;
			}

			return true;
		}

		public bool ResetMaxCards()
		{
			if ( this.State.NumCards > 0 )
			{
				Log2.Error(this.State.NumCards.ToString() + " exist.");
				return false;
			}

			if ( this.CardItems == null || this.CardItems.Length != 0 )
			{
				this.CardItems = new Card[0];
			}

			this.State.MaxCards = 0;
			return true;
		}

		public bool SetNumCards(short numCards)
		{
			if ( numCards < 0 )
			{
				Log2.Error("Bad numCards " + numCards.ToString() + ".");
				return false;
			}

			// A count above capacity is logged, and the array is grown with SetMaxCards before the
			// count is stored.
			if ( numCards > this.State.MaxCards )
			{
				Log2.Error(numCards.ToString() + " > max " + this.State.MaxCards.ToString());
				this.SetMaxCards(numCards);
			}

			this.State.NumCards = numCards;
			return true;
		}

		public void DebugDump(string prefix)
		{
			string text = "";
			// Lists only the used cards, separated by spaces.
			for ( short i = 0; i < this.State.NumCards; i++ )
			{
				Card card = this.CardItems[i];
				text += card.ShortName();
				if ( i < this.State.NumCards - 1 )
				{
					text += " ";
				}
			}

			Log2.InfoRaw(prefix + "[" + this.name + "(" + this.State.NumCards.ToString() + "): " + text);
			text = null;
		}

		public void ResetCounters()
		{
			if ( this.CardItems != null )
			{
				for ( int i = 0; i < this.CardItems.Length; i++ )
				{
					this.CardItems[i].Reset();
				}
			}

			// Counts go to 0 but the array is kept, so HasAllocatedCards reports false until
			// SetMaxCards runs.
			this.State.MaxCards = 0;
			this.State.NumCards = 0;
		}

		/// <summary>
		/// Copies another group into this one. copyData takes its name, state, space model and card
		/// array size; copyOpen copies the cards in use (below the source's NumCards) and copyClosed
		/// the unused slots above them. The copied cards stay owned by this group; setDirty notifies
		/// each copied card so it is repainted.
		/// </summary>
		public bool Copy(CardGroup source, bool copyData, bool copyOpen, bool copyClosed, bool setDirty)
		{
			if ( source == null )
			{
				Log2.ReportIncorrectParameters(null);
				return false;
			}

			if ( copyData )
			{
				this.name = source.name;
				this.State = source.State;
				this.Transform = source.Transform;
				this.SpaceModelNum = source.SpaceModelNum;
				this.SpaceModel = source.SpaceModel;
				// copyData sizes this array like the source's, creating new cards when the sizes
				// differ and reusing a matching array.
				int size = source.CardItems == null ? 0 : source.CardItems.Length;
				if ( size == 0 )
				{
					this.CardItems = null;
				}
				else if ( this.CardItems == null || this.CardItems.Length != size )
				{
					this.CardItems = new Card[size];
					for ( int i = 0; i < size; i++ )
					{
						this.CardItems[i] = new Card(this.cards);
					}
				}
			}

			if ( this.CardItems == null || source.CardItems == null )
			{
				return true;
			}

			// Copies up to the shorter array's length. Each slot is copied under copyOpen or
			// copyClosed, depending on whether it is below the source's NumCards.
			int count = Math.Min(this.CardItems.Length, source.CardItems.Length);
			for ( int i = 0; i < count; i++ )
			{
				if ( i < source.State.NumCards ? copyOpen : copyClosed )
				{
					this.CardItems[i].CopyFrom(source.CardItems[i], false, true, true);
					this.CardItems[i].Group = this;
					if ( setDirty )
					{
						this.CardItems[i].NotifyChanged();
					}
				}
			}

			return true;
		}

		public void ClearGroup(bool clearState = true)
		{
			if ( this.CardItems != null )
			{
				for ( int i = 0; i < this.CardItems.Length; i++ )
				{
					this.CardItems[i].Reset();
				}
			}

			// Resets State without touching the context. With clearState false, only Init's
			// defaults are applied over the current state.
			this.ResetState((Cards)null, false, false, clearState);
			this.hasAdvanced = false;
			this.SpaceModelNum = -1;
			this.State.CardSpaceType = Cards.CardSpaceType.None;
			this.SpaceModel = null;
		}
	}
}
