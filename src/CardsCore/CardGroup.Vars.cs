/*
 * Holds the per-group state record and the alignment enum. Vars carries the setup flag, card
 * counts, alignment, gap multipliers, render limits, spread-fan tuning and three user data slots,
 * and is serialized with protobuf. Pos and AlignGap are excluded from that contract, so the
 * compact record stores them separately. Init sets defaults where a zeroed struct would be wrong.
 */
using System.Reflection;
using ProtoBuf;
using Engine;
using Microsoft.Xna.Framework;

namespace CardsCore
{
    public partial class CardGroup
	{
		[Obfuscation]
		[ProtoContract]
		public struct Vars
		{
			[ProtoMember(1)]
			public byte Setup;
			[ProtoMember(2)]
			public short MaxCards;
			[ProtoMember(3)]
			public short NumCards;
			[ProtoMember(4)]
			public short AnimSetGroupNum;

			/// <summary>
			/// Skipped by protobuf; ToCompact writes it to VarsPos and LoadCompact reads it back,
			/// so it survives only through the compact record.
			/// </summary>
			[ProtoIgnore]
			public Vector3 Pos;

			[ProtoMember(5)]
			public float StackHeight;
			[ProtoMember(6)]
			public AlignType Align;

			[ProtoMember(7)]
			public float Angle;

			[ProtoMember(8)]
			public float SpreadFanAngleMult;

			[ProtoMember(9)]
			public float SpreadFanSpreadMult;

			[ProtoMember(10)]
			public bool SpreadUseNumCards;
			/// <summary>
			/// Also skipped by protobuf and carried through VarsAlignGap instead.
			/// </summary>
			[ProtoIgnore]
			public Array2 AlignGap;
			[ProtoMember(11)]
			public short NumCardsForAligning;
			[ProtoMember(12)]
			public bool RenderSpaceIfEmpty;
			[ProtoMember(13)]
			public Cards.CardSpaceType CardSpaceType;
			[ProtoMember(14)]
			public short UserData1;
			[ProtoMember(15)]
			public short UserData2;
			[ProtoMember(16)]
			public short UserData3;
			[ProtoMember(17)]
			public bool RotateReverse;
			[ProtoMember(18)]
			public float FaceUpGapMult;
			[ProtoMember(19)]
			public float BackUpGapMult;
			[ProtoMember(20)]
			public bool HasXLimit;
			[ProtoMember(21)]
			public float XLimit;
			[ProtoMember(22)]
			public bool HasYLimit;
			[ProtoMember(23)]
			public float YLimit;
			[ProtoMember(24)]
			public bool MaxRenderYSet;
			[ProtoMember(25)]
			public float MaxRenderY;
			[ProtoMember(26)]
			public float MaxRenderH;
			[ProtoMember(27)]
			public bool MaxRenderXSet;
			[ProtoMember(28)]
			public float MaxRenderX;
			[ProtoMember(29)]
			public float MaxRenderW;
			// Unchanged by FillGroup.
			[ProtoMember(30)]
			public float SpreadFanVar1;
			[ProtoMember(31)]
			public float SpreadFanVar2;
			[ProtoMember(32)]
			public float SpreadFanVar3;
			[ProtoMember(33)]
			public float SpreadFanVar4;

			/// <summary>
			/// Only the listed fields change, so everything else keeps its value. ResetState builds
			/// a new Vars first when it wants a full clear. The multipliers start at 1 rather than
			/// 0, and AnimSetGroupNum starts at -1.
			/// </summary>
			public void Init()
			{
				this.AnimSetGroupNum = -1;
				this.SpreadFanAngleMult = 1.0f;
				this.SpreadFanSpreadMult = 1.0f;
				this.SpreadFanVar1 = 1.0f;
				this.SpreadFanVar2 = 1.0f;
				this.SpreadFanVar3 = 1.0f;
				this.SpreadFanVar4 = 1.0f;
				this.CardSpaceType = Cards.CardSpaceType.None;
			}
		}

		/// <summary>
		/// Defines the direction and manner in which the cards of a group are positioned.
		/// </summary>
		[Obfuscation]
		public enum AlignType
		{
			None,        // 0
			Stacked,     // 1
			VertFromTop, // 2
			HorzFromLeft, // 3
			HorzFromRight, // 4
			HorzFromCenter, // 5
			HorzFanBottom, // 6
			HorzFanTop, // 7
			VertFanLeft,  // 8
			VertFanRight, // 9
			HorzSpreadFan1, // 10
			HorzSpreadFan2, // 11
		}
	}
}
