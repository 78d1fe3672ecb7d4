using System.Reflection;
using ProtoBuf;



namespace CardsCore
{
	[ProtoContract]
	[Obfuscation(ApplyToMembers=false)]
	public class CardFacedBasicGroup
	{
		[ProtoMember(1)]
		[Obfuscation]
		public Card.FacedBasic[] Cards;

		public CardFacedBasicGroup(int d)
		{
			Cards = new Card.FacedBasic[d];
		}

		/// <summary>
		/// For protobuf-net, which builds the group empty and then reads the cards into it.
		/// </summary>
		private CardFacedBasicGroup() : this(0)
		{
		}


		public CardFacedBasicGroup(CardFacedBasicGroup d)
		{
			// A null source is logged as incorrect parameters, one without an array as not set up;
			// both leave an empty set.
			if(d == null || d.Cards == null)
			{
				if(d == null)
					App.Log2.ReportIncorrectParameters(null);
				else
					App.Log2.ReportNotSetup(null);
				
				Cards = new Card.FacedBasic[0];
				return;
			}
			
			Cards = new Card.FacedBasic[d.Cards.Length];
			for(int i = 0; i < d.Cards.Length; i++)
			{
				Cards[i] = d.Cards[i];
			}
		}


		public void CopyFrom(CardFacedBasicGroup d)
		{
			if(d == null || d.Cards == null)
			{
				if(d == null)
					App.Log2.ReportIncorrectParameters(null);
				else
					App.Log2.ReportNotSetup(null);
				
				Cards = new Card.FacedBasic[0];
				return;
			}
			
			// The existing array is reused when lengths match, so only a size change allocates.
			if(Cards.Length != d.Cards.Length)
				Cards = new Card.FacedBasic[d.Cards.Length];
			for(int i = 0; i < d.Cards.Length; i++)
			{
				Cards[i] = d.Cards[i];
			}
		}

		
		
		[Obfuscation]
		public int Length
		{
			get
			{
				return (Cards.Length);
			}
		}
		/// <summary>
		/// Returns a reference into the array, so callers can change an entry in place; an index
		/// outside 0 to Length-1 throws.
		/// </summary>
		public ref Card.FacedBasic this[int i]
		{
			get
			{
				return ref Cards[i];
			}
		}
		
		
		
		

		/// <summary>
		/// The entry at index i, by reference like the indexer, so callers can change it in place.
		/// </summary>
		public ref Card.FacedBasic GetCard(int i)
		{
			return ref Cards[i];
		}

		public void Resize(int size)
		{
			// Every previous entry is dropped, not kept: all slots start at their default value,
			// even when size equals the old length.
			Cards = new Card.FacedBasic[size];
		}
		

		public void Clear()
		{
			Cards = new Card.FacedBasic[0];
		}
		
	}
}
