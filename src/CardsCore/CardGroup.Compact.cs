using System.Reflection;
using ProtoBuf;
using Engine;
using Microsoft.Xna.Framework;

namespace CardsCore
{
    public partial class CardGroup
	{
		/// <summary>
		/// Stored form of a group. Vars holds most fields, and the position and gap go in types the
		/// serializer can write.
		/// </summary>
		[Obfuscation]
		[ProtoContract]
		public class Compact
		{
			[ProtoMember(1)]
			public string Name;
			[ProtoMember(2)]
			public Vars VarsPartial;

			[ProtoMember(3)]
			public SerializableVector3 VarsPos;
			[ProtoMember(4)]
			public SerializableArray2 VarsAlignGap;

			// Card space model number.
			[ProtoMember(5)]
			public short CardSpaceModelNum;

			[ProtoMember(6)]
			public int FullCardsArraySize; // Max cards, or -1 if there is no card array.

			/// <summary>
			/// This may be shorter than FullCardsArraySize, with the last entry standing for the
			/// rest.
			/// </summary>
			[ProtoMember(7)]
			public Card.Compact[] Cards;
		}
	}
}
