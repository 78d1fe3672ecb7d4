/*
 * Holds one value in a mutable reference object that can be read, replaced, printed or converted
 * back to the value's own type. The Engine namespace adds non-generic subclasses of that holder,
 * one per primitive, colour and string type, each with a default argument. UnitStatus groups a
 * UnitState struct with a UnitStateKind enum, and the struct's ToString picks which fields to
 * print according to Mode.
 */
using Microsoft.Xna.Framework;
using Engine;

namespace App {
  /// <summary>
  /// Every reference to one holder instance sees a value stored through SetValue.
  /// </summary>
  public class ValueHolder<T0> {
    private T0 value;
  
    public ValueHolder(T0 value) {
      this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public T0 GetValue() => value;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(T0 value) {
      this.value = value;
    }
 
    /// <summary>
    /// A null value, which StringHolder gets by default, raises NullReferenceException here.
    /// </summary>
    public override string ToString() => value.ToString();
    /// <summary>
    /// Lets a holder stand in for its value, so int x = new IntHolder(5) gives 5; a null holder
    /// throws here.
    /// </summary>
    public static implicit operator T0(ValueHolder<T0> holder) => holder.value;
  }
}

namespace Engine {
  [System.Reflection.Obfuscation]
  public class BoolHolder : App.ValueHolder<bool> {
    /// <summary>
    /// Each subclass only fixes the type argument and gives the constructor a default, here false.
    /// </summary>
    public BoolHolder(bool value = false) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class SByteHolder : App.ValueHolder<sbyte> {
    public SByteHolder(sbyte value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class ByteHolder : App.ValueHolder<byte> {
    public ByteHolder(byte value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class IntHolder : App.ValueHolder<int> {
    public IntHolder(int value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class UIntHolder : App.ValueHolder<uint> {
    public UIntHolder(uint value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class ShortHolder : App.ValueHolder<short> {
    public ShortHolder(short value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class UShortHolder : App.ValueHolder<ushort> {
    public UShortHolder(ushort value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class LongHolder : App.ValueHolder<long> {
    public LongHolder(long value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class ULongHolder : App.ValueHolder<ulong> {
    public ULongHolder(ulong value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class FloatHolder : App.ValueHolder<float> {
    public FloatHolder(float value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class DoubleHolder : App.ValueHolder<double> {
    public DoubleHolder(double value = 0) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class ColourRGBHolder : App.ValueHolder<ColourRGB> {
    /// <summary>
    /// The default is the zero-initialised struct.
    /// </summary>
    public ColourRGBHolder(ColourRGB value = new ColourRGB()) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class ColourRGBAHolder : App.ValueHolder<ColourRGBA> {
    public ColourRGBAHolder(ColourRGBA value = new ColourRGBA()) : base(value) {; }
  }

  [System.Reflection.Obfuscation]
  public class StringHolder : App.ValueHolder<string> {
    /// <summary>
    /// The default is null.
    /// </summary>
    public StringHolder(string value = null) : base(value) {; }
  }
}

namespace App {
  public class UnitStatus {
    public struct UnitState {
      public UnitStateKind Mode;
      public Vector2 Position;
      public sbyte Bearing;
      public bool IsDocked;
      public VirtualKey Keyring;
      public float Speed;

      /// <summary>
      /// s starts as "Mode: ", and each case appends to it except default, which replaces it with
      /// the bare mode name.
      /// </summary>
      public override string ToString() {
        string s = Mode.ToString() + ": ";

        switch (Mode) {
          default:
            s = Mode.ToString();
            break;
          case (UnitStateKind.Speed):
            // N2 gives two decimals with group separators, so 1234.5 prints as "1,234.50" under an
            // en-US culture.
            s += Speed.ToString("N2");
            break;
          case (UnitStateKind.Position):
            s = s + "Pos: " + Position.ToString();
            break;
          case (UnitStateKind.Complete):
            s = s + "B: " + Bearing.ToString() + ", D:" + BoolExtensions.ToUpDown(IsDocked) + ", P:" + Position.ToString();
            break;
          case (UnitStateKind.Keyed):
          case (UnitStateKind.Recorded):
            // Keyed and Recorded print IsDocked under the label "R" as yes or no.
            s = s + "K:" + Keyring.ToString() + ", R: " + BoolExtensions.ToYesNo(IsDocked);
            break;
          case (UnitStateKind.Firing):
          case (UnitStateKind.Pursuing):
          case (UnitStateKind.Patrolling):
          case (UnitStateKind.Guarding):
          case (UnitStateKind.Resting):
            // These five modes print Bearing under the label "F", followed by Position.
            s = s + "F: " + Bearing.ToString() + ", P: " + Position.ToString();
            break;
        }
        return s;
      }
    }
    /// <summary>
    /// Members number from 0 in order, so a default UnitState has Mode Position.
    /// </summary>
    public enum UnitStateKind : int {
      Position,
      Complete,
      Speed,
      Keyed,
      Recorded,
      Firing,
      Pursuing,
      Patrolling,
      Guarding,
      Resting,
    }

  }
}
