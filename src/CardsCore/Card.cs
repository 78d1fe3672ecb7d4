#define CARDS_CORE_ENABLED
#if CARDS_CORE_ENABLED

using Microsoft.Xna.Framework;
using Engine;
#if !CONSOLE
using Microsoft.Xna.Framework.Graphics;
#endif

using System.Reflection;
using ProtoBuf;




namespace CardsCore
{
  // This implementation is not entirely ideal due to the mutual recursion
  // between Cards and Card. I.e. they each need the other's definition.
  //
  [Obfuscation(ApplyToMembers = false)]
  public class Card
  {
    internal Cards Deck;
    public CardGroup Group;
    private Vector3 curWorldPos_;
    public Cards.Suit Suit2;
    public Cards.Rank Rank2;
    public sbyte DeckNum2;
    public bool FaceUp2;
    public bool RenderBothSides2;
    public Vector3 OrigPos2;
    public Vector3 FixedPos2;
    public Vector3 SavePos2;
    public Vector3 OrigRot2;
    public Vector3 Rot2;
    public Vector3 SaveRot2;
    public bool HasScale2;
    public Vector3 Scale2;
    public float XGapMult2;
    public float YGapMult2;
    public Vector2 SpreadRandomAdjust2;
    public float ZAngleRandomAdjust2;
    public Vector2 ExtraSpacing2;
    public short FaceTexModNum2;
    public bool Hide2;
    public bool Selected2;
    public sbyte RotateType2;
    public int UserData12;
    public int UserData22;
    public Matrix Transform;
    public void CopyFrom(in Card c, bool copy_group = false, bool copy_pos = true, bool copy_rot = true)
    {
      curWorldPos_ = c.curWorldPos_;
      Suit2 = c.Suit2;
      Rank2 = c.Rank2;
      DeckNum2 = c.DeckNum2;
      FaceUp2 = c.FaceUp2;
      RenderBothSides2 = c.RenderBothSides2;
      if (copy_pos)
      {
        OrigPos2 = c.OrigPos2;
        FixedPos2 = c.FixedPos2;
        SavePos2 = c.SavePos2;
      }
      if (copy_pos || copy_rot)
      {
        OrigRot2 = c.OrigRot2;
        Rot2 = c.Rot2;
        SaveRot2 = c.SaveRot2;
        XGapMult2 = c.XGapMult2;
        YGapMult2 = c.YGapMult2;
      }
      if (copy_rot)
      {
        SpreadRandomAdjust2 = c.SpreadRandomAdjust2;
        ZAngleRandomAdjust2 = c.ZAngleRandomAdjust2;
      }
      HasScale2 = c.HasScale2;
      Scale2 = c.Scale2;
      ExtraSpacing2 = c.ExtraSpacing2;
      FaceTexModNum2 = c.FaceTexModNum2;
      Hide2 = c.Hide2;
      Selected2 = c.Selected2;
      RotateType2 = c.RotateType2;
      UserData12 = c.UserData12;
      UserData22 = c.UserData22;
      if (copy_pos && copy_rot) Transform = c.Transform;
      else UpdateTransform();
      if (copy_group) Group = c.Group;
    }
    public void SetOwner(Cards cards) { this.Deck = cards; }

    public bool HasOwner() { return Deck != null; }

    public CardGroup GetGroup() { return Group; }

    public bool IsShowing() { return FaceUp2; }

    public void SetFaceUp(bool value = true)
    {
      FaceUp2 = value;
      UpdateTransform();
    }

    public bool IsFaceUp() { return FaceUp2; }

    public bool IsFaceDown() { return !FaceUp2; }

    public void TurnFaceUp()
    {
      FaceUp2 = true;
      UpdateTransform();
    }

    public void TurnFaceDown()
    {
      FaceUp2 = false;
      UpdateTransform();
    }
    public Cards.Suit GetSuit() { return Suit2; }
    public Cards.Rank GetRank() { return Rank2; }
    public Cards.Rank GetBaseRank() { return Rank2 == Cards.Rank.AceHigh ? Cards.Rank.AceLow : (int)Rank2 >= 10 ? Cards.Rank.Ten : Rank2; }

    public Cards.SuitColour GetColour()
    {
      switch (Suit2)
      {
        case Cards.Suit.Hearts:
        case Cards.Suit.Diamonds:
          return Cards.SuitColour.Red;

        case Cards.Suit.Spades:
        case Cards.Suit.Clubs:
          return Cards.SuitColour.Black;

        default:
          return Cards.SuitColour.Unset;
      }
    }
    public int GetRankIndex() { return (int)Rank2; }
    public int GetSuitIndex() { return (int)Suit2; }

    public sbyte GetDeckNum() { return DeckNum2; }
    public void SetDeckNum( sbyte deck_no) { DeckNum2 = deck_no; }
    public void SetSelected(bool value = true) { Selected2 = value; }
    public void ClearSelected() { Selected2 = false; }
    public bool IsSelected() { return Selected2; }
    public void SetUserData1(int value) { UserData12 = value; }
    public void SetUserData2(int value) { UserData22 = value; }
    public int GetUserData1() { return UserData12; }
    public int GetUserData2() { return UserData22; }

    public override string ToString() { return ShortName() + (FaceUp2 ? "+" : "-"); }

    public Card()
    {
      Deck = null;
      Reset();
    }

    public Card(Cards cards)
    {
      this.Deck = cards;
      Reset();
    }

    public Card(Cards cards, bool face_up, Cards.Suit suit, Cards.Rank rank, sbyte deck_num)
    {
      this.Deck = cards;
      Reset();
      Initialize(cards, face_up, suit, rank, deck_num, 0f, 0f, 0f);
    }

    public Card(Cards.Suit suit, Cards.Rank rank, sbyte deck_num = 0)
    {
      Deck = null;
      Reset();
      Initialize(null, true, suit, rank, deck_num, 0f, 0f, 0f);
    }

    public Card(Tiny c_tiny)
    {
      Deck = null;
      Reset();
      Initialize(null, true, (Cards.Suit)c_tiny.Suit, (Cards.Rank)c_tiny.Rank, c_tiny.DeckNum, 0f, 0f, 0f);
    }

    public Card(Basic c_basic)
    {
      Deck = null;
      Reset();
      Initialize(null, true, (Cards.Suit)c_basic.Suit, (Cards.Rank)c_basic.Rank, 0, 0f, 0f, 0f);
    }

    public Card(Card card, bool copy_group = false)
    {
      Deck = card.Deck;
      Reset();
      CopyFrom(card, copy_group, true, true);
    }

    ~Card() { }

    public void Reset()
    {
      curWorldPos_ = Vector3.Zero;
      Group = null;
      Suit2 = Cards.Suit.Unset;
      Rank2 = Cards.Rank.Unset;
      DeckNum2 = 0;
      FaceUp2 = false;
      RenderBothSides2 = false;
      FixedPos2 = Vector3.Zero;
      OrigPos2 = Vector3.Zero;
      SavePos2 = Vector3.Zero;
      OrigRot2 = Vector3.Zero;
      Rot2 = Vector3.Zero;
      SaveRot2 = Vector3.Zero;
      HasScale2 = false;
      Scale2 = Vector3.One;
      XGapMult2 = 0;
      YGapMult2 = 0;
      SpreadRandomAdjust2 = Vector2.Zero;
      ZAngleRandomAdjust2 = 0;
      ExtraSpacing2 = Vector2.Zero;
      FaceTexModNum2 = -1;
      Hide2 = false;
      Selected2 = false;
      RotateType2 = 0;
      UserData12 = 0;
      UserData22 = 0;
      UpdateTransform();
    }

    public bool Initialize(Cards cards, bool faceup, Cards.Suit suit, Cards.Rank rank, sbyte deck_num, float x, float y, float z)
    {
      this.Deck = cards;
      FaceUp2 = faceup;
      Suit2 = suit;
      Rank2 = rank;
      DeckNum2 = deck_num;
      UpdateFaceTexNum();
      FixedPos2 = new Vector3(x, y, z);
      OrigPos2 = new Vector3(x, y, z);
      OrigRot2 = new Vector3(0);
      Rot2 = new Vector3(0);
      XGapMult2 = 0;
      YGapMult2 = 0;
      SpreadRandomAdjust2 = Vector2.Zero;
      ZAngleRandomAdjust2 = 0;
      ExtraSpacing2 = Vector2.Zero;
      RotateType2 = 0;
      UpdateRandomAdjust();
      UpdateTransform();
      return true;
    }

    public void UpdateFaceTexNum()
    {
      if ((int)Rank2 > 0)
      {
        FaceTexModNum2 = Cards.ToRenderNum(Suit2, Rank2);
      }
      else
      {
        FaceTexModNum2 = -1;
      }
    }

    public void UpdateRandomAdjust()
    {
      if (Deck != null && Deck.IsFlipped && Deck.Speed > 0f && Deck.Speed < 1f)
      {
        YGapMult2 = App.DesktopHelper.RandomRangeFloat(0f, Deck.Speed, false);
        YGapMult2 = 1f - YGapMult2;
        if (App.DesktopHelper.RollChance(1))
        {
          YGapMult2 = 1f / YGapMult2;
        }
      }
      else
      {
        YGapMult2 = 0f;
      }
      if (Deck != null && Deck.IsHovered && Deck.Width > 0f && Deck.Width < 1f)
      {
        XGapMult2 = App.DesktopHelper.RandomRangeFloat(0f, Deck.Width, false);
        XGapMult2 = 1f - XGapMult2;
        if (App.DesktopHelper.RollChance(1))
        {
          XGapMult2 = 1f / XGapMult2;
        }
      }
      else
      {
        XGapMult2 = 0f;
      }
      if (Deck != null && Deck.IsHovered && Deck.Width > 0f && Deck.Width < 1f)
      {
        SpreadRandomAdjust2.X = App.DesktopHelper.RandomRangeFloat(0f, Deck.Width, true);
      }
      else
      {
        SpreadRandomAdjust2.X = 0f;
      }
      if (Deck != null && Deck.IsFlipped && Deck.Speed > 0f && Deck.Speed < 1f)
      {
        SpreadRandomAdjust2.Y = App.DesktopHelper.RandomRangeFloat(0f, Deck.Speed, true);
      }
      else
      {
        SpreadRandomAdjust2.Y = 0f;
      }
      ZAngleRandomAdjust2 = 0f;
      if (Group != null)
      {
        ZAngleRandomAdjust2 = App.DesktopHelper.RandomRangeFloat(0f, Group.GetCardGap(this), true);
      }
    }

    public bool SetFace(Cards.Suit suit, Cards.Rank rank)
    {
      if ((int)suit >= 0)
      {
        Suit2 = suit;
      }
      if ((int)rank >= 1)
      {
        Rank2 = rank;
      }
      if ((int)Rank2 > 0)
      {
        FaceTexModNum2 = Cards.ToRenderNum(Suit2, Rank2);
      }
      else
      {
        FaceTexModNum2 = -1;
      }

      return true;
    }

    public bool SetFaceFromIndex(int suit, int rank) { return SetFace((Cards.Suit)suit, (Cards.Rank)rank); }

    public void NotifyChanged()
    {
      if (Deck == null || Deck.Painter == null)
        return;
      Deck.Painter(this);
    }

    public void SetPosition(float x, float y, float z, bool use_orig_pos, bool actlim)
    {
      float xadj = FixedPos2.X - OrigPos2.X;
      float yadj = FixedPos2.Y - OrigPos2.Y;
      float zadj = FixedPos2.Z - OrigPos2.Z;
      OrigPos2.X = (float)x;
      OrigPos2.Y = (float)y;
      OrigPos2.Z = (float)z;
      if (use_orig_pos)
      {
        FixedPos2.X = OrigPos2.X + (float)xadj;
        FixedPos2.Y = OrigPos2.Y + (float)yadj;
        FixedPos2.Z = OrigPos2.Z + (float)zadj;
      }
      else
      {
        FixedPos2.X = OrigPos2.X;
        FixedPos2.Y = OrigPos2.Y;
        FixedPos2.Z = OrigPos2.Z;
      }

      if (actlim)
        NotifyChanged();

      UpdateTransform();
    }

    #pragma warning disable IDE1006 // Naming Styles
    private ref Vector3 get_FixedPos() { return ref FixedPos2; }
    #pragma warning restore IDE1006 // Naming Styles


    public void GetFixedPos(out Vector3 pos)
    {
      pos = default;
      pos = FixedPos2;
    }

    #pragma warning disable IDE1006 // Naming Styles
    private ref Vector3 get_Rot() { return ref Rot2; }
    #pragma warning restore IDE1006 // Naming Styles

    public void GetRotation(out Vector3 rot)
    {
      rot = default;
      rot = Rot2;
    }

    public void SetFixedPos(in Vector3 pos)
    {
      FixedPos2 = pos;
      UpdateTransform();
    }

    public void SetRot(in Vector3 rot)
    {
      Rot2 = rot;
      UpdateTransform();
    }

    public void SetPlacement(in Vector3? pos, in Vector3? rot)
    {
      if (pos.HasValue)
      {
        FixedPos2 = pos.Value;
      }
      else
      {
        FixedPos2 = new Vector3(0);
      }
      if (rot.HasValue)
      {
        Rot2 = rot.Value;
      }
      else
      {
        Rot2 = new Vector3(0);
      }
      HasScale2 = false;
      UpdateTransform();
    }

    public void SetPlacementScaled(in Vector3? pos, in Vector3? rot, in Vector3? scale)
    {
      if (pos.HasValue)
      {
        FixedPos2 = pos.Value;
      }
      else
      {
        FixedPos2 = new Vector3(0);
      }
      if (rot.HasValue)
      {
        Rot2 = rot.Value;
      }
      else
      {
        Rot2 = new Vector3(0);
      }
      if (scale.HasValue && (scale.Value.X != 1 || scale.Value.Y != 1 || scale.Value.Z != 1))
      {
        Scale2 = scale.Value;
        HasScale2 = true;
      }
      else
      {
        Scale2 = new Vector3(1);
        HasScale2 = false;
      }

      UpdateTransform();
    }

    public void UpdateTransform()
    {
      Transform = Matrix.CreateTranslation(FixedPos2);
      if (Rot2.X != 0)
      {
        Matrix rx = Matrix.CreateRotationX((float)Rot2.X);
        Transform = Matrix.Multiply(rx, Transform);
      }
      if (Rot2.Z != 0 || ZAngleRandomAdjust2 != 0)
      {
        Matrix rz = Matrix.CreateRotationZ((float)(Rot2.Z + ZAngleRandomAdjust2));
        Transform = Matrix.Multiply(rz, Transform);
      }
      if (Rot2.Y != 0)
      {
        Matrix ry = Matrix.CreateRotationY((float)Rot2.Y);
        Transform = Matrix.Multiply(ry, Transform);
      }
      if (HasScale2)
      {
        Matrix scale = Matrix.CreateScale(Scale2);
        Transform = Matrix.Multiply(scale, Transform);
      }
    }

    public bool HitTestPosition(in Vector2 pos)
    {
      if (Deck == null)
      {
        App.Log2.Error("No cards class");
        return false;
      }
      Vector3 pos_3d = Vector3.Zero;
      if (Group != null)
      {
        if (Group.IsSetupDone())
        {
          if (!Deck.ScreenToWorld(in pos, Group.State.Pos.Z + FixedPos2.Z, out pos_3d))
            return false;
        }
        else
        {
          App.Log2.Error("Parent Not Ok");
          if (!Deck.ScreenToWorld(in pos, FixedPos2.Z, out pos_3d))
            return false;
        }
      }
      else
      {
        if (!Deck.ScreenToWorld(in pos, FixedPos2.Z, out pos_3d))
          return false;
      }
      return HitTestPoint(pos_3d.X, pos_3d.Y);
    }

    public bool HitTestPoint(float x, float y)
    {
      if (Deck == null)
      {
        App.Log2.Error("No cards class");
        return false;
      }
      float card_x = FixedPos2.X;
      float card_y = FixedPos2.Y;
      if (Group != null)
      {
        card_x = card_x + (float)Group.State.Pos.X;
        card_y = card_y + (float)Group.State.Pos.Y;
      }

      if (Rot2.Z + (Group != null ? Group.State.Angle : 0f) == 0f)
      {
        if (x >= card_x - Deck.CardPadding.X && x < card_x + Deck.CardPadding.X && y >= card_y - Deck.CardPadding.Y && y < card_y + Deck.CardPadding.Y)
        {
          return true;
        }
        return false;
      }

      Vector2 tlc, trc, blc, brc;
      GetCorners( out tlc, out trc, out blc, out brc);
      float brx = trc.X - tlc.X;
      float bry = trc.Y - tlc.Y;
      float blx = blc.X - tlc.X;
      float bly = blc.Y - tlc.Y;
      if ((x - tlc.X) * brx + (y - tlc.Y) * bry < 0f)
      {
        return false;
      }
      if ((x - trc.X) * brx + (y - trc.Y) * bry > 0f)
      {
        return false;
      }
      if ((x - tlc.X) * blx + (y - tlc.Y) * bly < 0f)
      {
        return false;
      }
      if ((x - blc.X) * blx + (y - blc.Y) * bly > 0f)
      {
        return false;
      }
      return true;
    }

    public bool HitTestPoint(Vector2 pos) { return HitTestPoint(pos.X, pos.Y); }

    public bool GetBounds(out float xmin, out float ymin, out float xmax, out float ymax)
    {
      xmin = 0f;
      ymin = 0f;
      xmax = 0f;
      ymax = 0f;
      Vector2 tlc, trc, blc, brc;
      if (!GetCorners(out tlc, out trc, out blc, out brc))
      {
        return false;
      }
      if (tlc.X <= trc.X && tlc.X <= blc.X && tlc.X <= brc.X)
      {
        xmin = tlc.X;
      }
      else if (trc.X <= blc.X && trc.X <= brc.X)
      {
        xmin = trc.X;
      }
      else if (blc.X <= brc.X)
      {
        xmin = blc.X;
      }
      else
      {
        xmin = brc.X;
      }
      if (tlc.Y <= trc.Y && tlc.Y <= blc.Y && tlc.Y <= brc.Y)
      {
        ymin = tlc.Y;
      }
      else if (trc.Y <= blc.Y && trc.Y <= brc.Y)
      {
        ymin = trc.Y;
      }
      else if (blc.Y <= brc.Y)
      {
        ymin = blc.Y;
      }
      else
      {
        ymin = brc.Y;
      }
      if (tlc.X >= trc.X && tlc.X >= blc.X && tlc.X >= brc.X)
      {
        xmax = tlc.X;
      }
      else if (trc.X >= blc.X && trc.X >= brc.X)
      {
        xmax = trc.X;
      }
      else if (blc.X >= brc.X)
      {
        xmax = blc.X;
      }
      else
      {
        xmax = brc.X;
      }
      if (tlc.Y >= trc.Y && tlc.Y >= blc.Y && tlc.Y >= brc.Y)
      {
        ymax = tlc.Y;
      }
      else if (trc.Y >= blc.Y && trc.Y >= brc.Y)
      {
        ymax = trc.Y;
      }
      else if (blc.Y >= brc.Y)
      {
        ymax = blc.Y;
      }
      else
      {
        ymax = brc.Y;
      }

      return true;
    }

    public Vector2? GetCenter()
    {
      float xmin, ymin, xmax, ymax;
      if (!GetBounds(out xmin, out ymin, out xmax, out ymax))
        return null;
      return new Vector2(xmin + (xmax - xmin) / 2f, ymin + (ymax - ymin) / 2f);
    }

    public bool GetCorners(out Vector2 tlc, out Vector2 trc, out Vector2 blc, out Vector2 brc)
    {
      if (Deck == null)
      {
        tlc = default(Vector2);
        trc = default(Vector2);
        blc = default(Vector2);
        brc = default(Vector2);
        App.Log2.Error("No cards class");
        return false;
      }
      float front_x = FixedPos2.X;
      float front_y = FixedPos2.Y;
      if (Group != null)
      {
        front_x += Group.State.Pos.X;
        front_y += Group.State.Pos.Y;
      }
      float rot_z = Rot2.Z;
      if (Group != null)
      {
        rot_z += Group.State.Angle;
      }
      if (rot_z == 0f)
      {
        tlc = new Vector2(front_x - Deck.CardPadding.X, front_y + Deck.CardPadding.Y);
        blc = new Vector2(front_x + Deck.CardPadding.X, front_y + Deck.CardPadding.Y);
        trc = new Vector2(front_x - Deck.CardPadding.X, front_y - Deck.CardPadding.Y);
        brc = new Vector2(front_x + Deck.CardPadding.X, front_y - Deck.CardPadding.Y);
        return true;
      }
      float x = Deck.CardPadding.X;
      float y = Deck.CardPadding.Y;
      float hy = ((float)System.Math.Sqrt(x * x + y * y));
      float angle;
      if (x != 0f)
      {
        angle = ((float)System.Math.Atan(y / x));
      }
      else { angle = 0f; }
      tlc = new Vector2(front_x - (float)System.Math.Cos(0f - angle + rot_z) * hy, front_y - (float)System.Math.Sin(0f - angle + rot_z) * hy);
      blc = new Vector2(front_x + (float)System.Math.Cos(angle + rot_z) * hy, front_y + (float)System.Math.Sin(angle + rot_z) * hy);
      brc = new Vector2(front_x + (float)System.Math.Cos(0f - angle + rot_z) * hy, front_y + (float)System.Math.Sin(0f - angle + rot_z) * hy);
      trc = new Vector2(front_x - (float)System.Math.Cos(angle + rot_z) * hy, front_y - (float)System.Math.Sin(angle + rot_z) * hy);

      return true;
    }

    public Vector2[] GetCornerArray()
    {
      Vector2 tlc, trc, blc, brc;
      if (!GetCorners(out tlc, out trc, out blc, out brc))
        return null;
      return new Vector2[4] { tlc, blc, brc, trc };
    }

    public bool IsCard(Cards.Suit suit, Cards.Rank rank)
    {
      if (Suit2 == suit && Rank2 == rank)
      {
        return true;
      }
      return false;
    }

    public bool IsExactCard(Cards.Suit suit, Cards.Rank rank, byte deck_num)
    {
      if (Suit2 == suit && Rank2 == rank && DeckNum2 == deck_num)
      {
        return true;
      }
      return false;
    }

    public bool MatchesTiny(Tiny card)
    {
      if ((int)Suit2 == card.Suit && (int)Rank2 == card.Rank && DeckNum2 == card.DeckNum)
      {
        return true;
      }
      return false;
    }

    public bool MatchesBasic(Basic card)
    {
      if ((int)Suit2 == card.Suit && (int)Rank2 == card.Rank)
      {
        return true;
      }

      return false;
    }

    public bool MatchesCard(Card card)
    {
      if (card == null)
      {
        return false;
      }
      if (card.Suit2 == Suit2 && card.Rank2 == Rank2)
      {
        return true;
      }
      return false;
    }

    public int GetPipValue()
    {
      switch (Rank2)
      {
        case Cards.Rank.AceLow: return 1;
        case Cards.Rank.Two: return 2;
        case Cards.Rank.Three: return 3;
        case Cards.Rank.Four: return 4;
        case Cards.Rank.Five: return 5;
        case Cards.Rank.Six: return 6;
        case Cards.Rank.Seven: return 7;
        case Cards.Rank.Eight: return 8;
        case Cards.Rank.Nine: return 9;
        case Cards.Rank.Ten: return 10;
        case Cards.Rank.Jack: return 11;
        case Cards.Rank.Queen: return 12;
        case Cards.Rank.King: return 13;
        case Cards.Rank.AceHigh: return 1;
        case Cards.Rank.Unset: return 0;
        default: return 0;
      }
    }

    public int GetBlackjackValue()
    {
      switch (Rank2)
      {
        case Cards.Rank.AceLow: return 1;
        case Cards.Rank.Two: return 2;
        case Cards.Rank.Three: return 3;
        case Cards.Rank.Four: return 4;
        case Cards.Rank.Five: return 5;
        case Cards.Rank.Six: return 6;
        case Cards.Rank.Seven: return 7;
        case Cards.Rank.Eight: return 8;
        case Cards.Rank.Nine: return 9;
        case Cards.Rank.Ten: return 10;
        case Cards.Rank.Jack: return 10;
        case Cards.Rank.Queen: return 10;
        case Cards.Rank.King: return 10;
        case Cards.Rank.AceHigh: return 1;
        case Cards.Rank.Unset: return 0;
        default: return 0;
      }
    }

    public void GetAbsolutePos(out Vector3 pos)
    {
      if (Group != null)
      {
        pos = new Vector3 { X = Group.State.Pos.X + FixedPos2.X, Y = Group.State.Pos.Y + FixedPos2.Y, Z = Group.State.Pos.Z + FixedPos2.Z };
      }
      else
      {
        pos = default(Vector3);
        pos = FixedPos2;
      }
    }

    public Vector3 ComputeAbsolutePos()
    {
      if (Group != null)
      {
        curWorldPos_ = new Vector3 { X = Group.State.Pos.X + FixedPos2.X, Y = Group.State.Pos.Y + FixedPos2.Y, Z = Group.State.Pos.Z + FixedPos2.Z };
      }
      else
      {
        curWorldPos_ = default(Vector3);
        curWorldPos_ = FixedPos2;
      }
      return curWorldPos_;
    }

    #pragma warning disable IDE1006 // Naming Styles
    private ref Vector3 get_CurWorldPos() { return ref curWorldPos_; }
    #pragma warning restore IDE1006 // Naming Styles

    public void SetExtraSpacing(float x, float y)
    {
      ExtraSpacing2.X = x;
      ExtraSpacing2.Y = y;
    }
    public string ShortName()
    {
      string rank;
      switch (Rank2)
      {
        case Cards.Rank.AceLow: rank = "a"; break;
        case Cards.Rank.Two: rank = "2"; break;
        case Cards.Rank.Three: rank = "3"; break;
        case Cards.Rank.Four: rank = "4"; break;
        case Cards.Rank.Five: rank = "5"; break;
        case Cards.Rank.Six: rank = "6"; break;
        case Cards.Rank.Seven: rank = "7"; break;
        case Cards.Rank.Eight: rank = "8"; break;
        case Cards.Rank.Nine: rank = "9"; break;
        case Cards.Rank.Ten: rank = "T"; break;
        case Cards.Rank.Jack: rank = "J"; break;
        case Cards.Rank.Queen: rank = "Q"; break;
        case Cards.Rank.King: rank = "K"; break;
        case Cards.Rank.AceHigh: rank = "A"; break;
        case Cards.Rank.Unset: rank = "-"; break;
        default: rank = "?"; break;
      }

      string suit;
      switch (Suit2)
      {
        case Cards.Suit.Hearts: suit = "h"; break;
        case Cards.Suit.Spades: suit = "s"; break;
        case Cards.Suit.Diamonds: suit = "d"; break;
        case Cards.Suit.Clubs: suit = "c"; break;
        case Cards.Suit.Unset: suit = "-"; break;
        default: suit = "?"; break;
      }
      return rank + suit;
    } // ShortName

    public Compact ToCompact()
    {
      return new Compact
      {
        Suit = (sbyte)Suit2,
        Rank = (sbyte)Rank2,
        DeckNum = DeckNum2,
        FaceUp = FaceUp2,
        RenderBothSides = RenderBothSides2,
        OrigPos = (SerializableVector3)OrigPos2,
        FixedPos = (SerializableVector3)FixedPos2,
        SavePos = (SerializableVector3)SavePos2,
        OrigRot = (SerializableVector3)OrigRot2,
        Rot = (SerializableVector3)Rot2,
        SaveRot = (SerializableVector3)SaveRot2,
        HasScale = HasScale2,
        Scale = (SerializableVector3)Scale2,
        XGapMult = XGapMult2,
        YGapMult = YGapMult2,
        SpreadRandomAdjust = (SerializableVector2)SpreadRandomAdjust2,
        ZAngleRandomAdjust = ZAngleRandomAdjust2,
        ExtraSpacing = (SerializableVector2)ExtraSpacing2,
        FaceTexModNum = FaceTexModNum2,
        Hide = Hide2,
        Selected = Selected2,
        RotateType = RotateType2,
        UserData1 = UserData12,
        UserData2 = UserData22
      };
    }

    public void LoadCompact(in Compact cc)
    {
      SetFace((Cards.Suit)cc.Suit, (Cards.Rank)cc.Rank);
      SetDeckNum(cc.DeckNum);
      FaceUp2 = cc.FaceUp;
      RenderBothSides2 = cc.RenderBothSides;
      OrigPos2 = (Vector3)cc.OrigPos;
      FixedPos2 = (Vector3)cc.FixedPos;
      SavePos2 = (Vector3)cc.SavePos;
      OrigRot2 = (Vector3)cc.OrigRot;
      SaveRot2 = (Vector3)cc.SaveRot;
      Rot2 = (Vector3)cc.Rot;
      HasScale2 = cc.HasScale;
      Scale2 = (Vector3)cc.Scale;
      XGapMult2 = cc.XGapMult;
      YGapMult2 = cc.YGapMult;
      SpreadRandomAdjust2 = (Vector2)cc.SpreadRandomAdjust;
      ZAngleRandomAdjust2 = cc.ZAngleRandomAdjust;
      ExtraSpacing2 = (Vector2)cc.ExtraSpacing;
      FaceTexModNum2 = cc.FaceTexModNum;
      Hide2 = cc.Hide;
      Selected2 = cc.Selected;
      RotateType2 = cc.RotateType;
      UserData12 = cc.UserData1;
      UserData22 = cc.UserData2;
      UpdateTransform();
    }

    public bool MatchesCompact(Compact cc, bool ignore_pos = false)
    {
      if (cc.Suit != (sbyte)Suit2)
      {
        return false;
      }
      if (cc.Rank != (sbyte)Rank2)
      {
        return false;
      }
      if (cc.DeckNum != DeckNum2)
      {
        return false;
      }
      if (cc.FaceUp != FaceUp2)
      {
        return false;
      }
      if (cc.RenderBothSides != RenderBothSides2)
      {
        return false;
      }
      if (!ignore_pos)
      {
        if ((Vector3)cc.OrigPos != OrigPos2)
        {
          return false;
        }
        if ((Vector3)cc.FixedPos != FixedPos2)
        {
          return false;
        }
      }
      if ((Vector3)cc.SavePos != SavePos2)
      {
        return false;
      }
      if ((Vector3)cc.OrigRot != OrigRot2)
      {
        return false;
      }
      if ((Vector3)cc.Rot != Rot2)
      {
        return false;
      }
      if ((Vector3)cc.SaveRot != SaveRot2)
      {
        return false;
      }
      if (cc.HasScale != HasScale2)
      {
        return false;
      }
      if ((Vector3)cc.Scale != Scale2)
      {
        return false;
      }
      if (cc.XGapMult != XGapMult2)
      {
        return false;
      }
      if (cc.YGapMult != YGapMult2)
      {
        return false;
      }
      if ((Vector2)cc.SpreadRandomAdjust != SpreadRandomAdjust2)
      {
        return false;
      }
      if (cc.ZAngleRandomAdjust != ZAngleRandomAdjust2)
      {
        return false;
      }
      if ((Vector2)cc.ExtraSpacing != ExtraSpacing2)
      {
        return false;
      }
      if (cc.FaceTexModNum != FaceTexModNum2)
      {
        return false;
      }
      if (cc.Hide != Hide2)
      {
        return false;
      }
      if (cc.Selected != Selected2)
      {
        return false;
      }
      if (cc.RotateType != RotateType2)
      {
        return false;
      }
      if (cc.UserData1 != UserData12)
      {
        return false;
      }
      if (cc.UserData2 != UserData22)
      {
        return false;
      }

      return true;
    }

    [ProtoContract]
    [Obfuscation(ApplyToMembers = false)]
    public struct Tiny
    {
      public Tiny(Tiny c_tiny)
      {
        Suit = c_tiny.Suit;
        Rank = c_tiny.Rank;
        DeckNum = c_tiny.DeckNum;
      }

      [Obfuscation]
      [ProtoMember(1)] public sbyte Suit;
      [Obfuscation]
      [ProtoMember(2)] public sbyte Rank;
      [Obfuscation]
      [ProtoMember(3)] public sbyte DeckNum;
    }

    [ProtoContract]
    [Obfuscation]
    public struct Basic
    {
      [ProtoMember(1)] public sbyte Suit;
      [ProtoMember(2)] public sbyte Rank;
    }

    [ProtoContract]
    [Obfuscation]
    public struct Compact
    {
      [ProtoMember(1)] public sbyte Suit;
      [ProtoMember(2)] public sbyte Rank;
      [ProtoMember(3)] public sbyte DeckNum;
      [ProtoMember(4)] public bool FaceUp;
      [ProtoMember(5)] public bool RenderBothSides;
      [ProtoMember(6)] public SerializableVector3 OrigPos;
      [ProtoMember(7)] public SerializableVector3 FixedPos;
      [ProtoMember(8)] public SerializableVector3 SavePos;
      [ProtoMember(9)] public SerializableVector3 OrigRot;
      [ProtoMember(10)] public SerializableVector3 Rot;
      [ProtoMember(11)] public SerializableVector3 SaveRot;
      [ProtoMember(12)] public bool HasScale;
      [ProtoMember(13)] public SerializableVector3 Scale;
      [ProtoMember(14)] public float XGapMult;
      [ProtoMember(15)] public float YGapMult;
      [ProtoMember(16)] public SerializableVector2 SpreadRandomAdjust;
      [ProtoMember(17)] public float ZAngleRandomAdjust;
      [ProtoMember(18)] public SerializableVector2 ExtraSpacing;
      [ProtoMember(19)] public short FaceTexModNum;
      [ProtoMember(20)] public bool Hide;
      [ProtoMember(21)] public bool Selected;
      [ProtoMember(22)] public sbyte RotateType;
      [ProtoMember(23)] public int UserData1;
      [ProtoMember(24)] public int UserData2;
    }

    [ProtoContract]
    [Obfuscation]
    public struct FacedBasic
    {
      [ProtoMember(1)] public sbyte Suit;
      [ProtoMember(2)] public sbyte Rank;
      [ProtoMember(3)] public bool FaceUp;
    }

    public Tiny ToTiny()
    {
      return new Tiny
      {
        Suit = (sbyte)Suit2,
        Rank = (sbyte)Rank2,
        DeckNum = (sbyte)DeckNum2
      };
    }

    public void LoadTiny(in Tiny ct)
    {
      SetFace((Cards.Suit)ct.Suit, (Cards.Rank)ct.Rank);
      SetDeckNum(ct.DeckNum);
    }

    public Basic ToBasic()
    {
      return new Basic
      {
        Suit = (sbyte)Suit2,
        Rank = (sbyte)Rank2
      };
    }

    public void LoadBasic(in Basic cb)
    {
      SetFace((Cards.Suit)cb.Suit, (Cards.Rank)cb.Rank);
    }

    public FacedBasic ToFacedBasic()
    {
      return new FacedBasic
      {
        Suit = (sbyte)Suit2,
        Rank = (sbyte)Rank2,
        FaceUp = FaceUp2
      };
    }

    public void LoadFacedBasic(in FacedBasic cfb)
    {
      SetFace((Cards.Suit)cfb.Suit, (Cards.Rank)cfb.Rank);
      SetFaceUp(cfb.FaceUp);
    }

    public void Detach()
    {
      Group = null;
      ComputeAbsolutePos();
    }
  }
}

#endif
