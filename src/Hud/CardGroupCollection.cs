using System;
using App;
using CardsCore;
using System.Collections.Generic;
using System.Collections;

namespace Hud
{
    /// <summary>
    /// A collection of CardGroups that can stores a limited number
    /// of sub-CardGroups ("virtual groups").
    /// </summary>
    /// <remarks>
    /// The sub-card groups are useful for temporary storage when
    /// an operation requires collecting cards, particularly when
    /// you need to examine multiple collections of cards.
    /// The same set is used when referring to it, but CardGroup[]
    /// will be created as a static array such that the elements
    /// are permanent and you can start adding to any of them when
    /// needed, ignoring the limit as necessary
    /// (e.g. to store an extra group of cards temporarily).
    /// </remarks>
    public class CardGroupCollection : IEnumerable<CardGroup>
    {
        #region Fields

        private Cards mCards;

        /// <summary>
        /// A virtual collection of groups.
        /// </summary>
        internal readonly CardGroup[] groups;

        /// <summary>
        /// The size of the static array, i.e. the maximum number of groups.
        /// </summary>
        public readonly int MaxGroups;

        /// <summary>
        /// The current number of virtual groups.
        /// </summary>
        public int FilledCount;

        #endregion
        #region Constructor

        /// <param name="n">The number of virtual groups available.</param>
        public CardGroupCollection( int n, Cards cards = null )
        {
            // There is always at least one group, so a zero or negative size is logged and raised
            // to 1.
            if( n < 1 )
            {
                Log2.ReportIncorrectParameters( null );
                n = 1;
            }

            mCards = cards;
            MaxGroups = n;
            // The array length never changes, and Count is only an active prefix of it; slots past
            // Count are still real groups and keep their contents.
            groups = new CardGroup[MaxGroups];
            for( int i = 0; i < groups.Length; i++ )
                groups[i] = new CardGroup( mCards, this, null );
            FilledCount = 0;
        }

        #endregion
        #region Parsing

        public void  SetCards( Cards cards )
        {
            mCards = cards;
            foreach( CardGroup g in groups )
                g.SetCards( mCards );
        }

        #endregion
        #region Group control

        /// <summary>
        /// The current number of active groups, which is always 0 or greater.
        /// See SetCount() to control the number of active groups.
        /// </summary>
        public int Count
        { get { return FilledCount; } }

        public int Capacity
        { get { return MaxGroups; } }

        public void SetCount( int n )
        {
            // Out-of-range values are logged and ignored, leaving FilledCount unchanged.
            if( n < 0  ||  n > MaxGroups )
            {
                Log2.ReportIncorrectParameters( null );
                return;
            }
            
            FilledCount = n;
        }

        /// <summary>
        /// The group at index i (see the indexer), for callers that use a method.
        /// </summary>
        public CardGroup GetGroup( int i )
        { return this[i]; }

        /// <summary>
        /// The current number of active groups (see Count), for callers that use a method.
        /// </summary>
        public int GetCount()
        { return FilledCount; }

        /// <summary>
        /// The maximum number of groups (see Capacity), for callers that use a method.
        /// </summary>
        public int GetCapacity()
        { return MaxGroups; }

        /// <summary>
        /// Empties every group (see Reset) and then makes the first n of them active.
        /// </summary>
        public void ResetToCount( int n )
        {
            Reset();
            SetCount( n );
        }

        public CardGroup this[int i]
        {
            get
            {
                // The index is checked against MaxGroups, not Count, so inactive groups are also
                // reachable.
                if( i < 0  ||  i >= MaxGroups )
                {
                    Log2.Error( "Bad index: " + i + " (" + MaxGroups + ")." );
                    return null;
                }

                return groups[i];
            }
            set
            {
                if( i < 0  ||  i >= MaxGroups )
                {
                    Log2.Error( "Bad index: " + i + " (" + MaxGroups + ")." );
                    return;
                }

                groups[i] = value;
            }
        }


        #endregion
        #region Parsing

        /// <summary>
        /// Returns an enumerator that iterates through the entire object.
        /// Only the currently active groups are returned (the first
        /// "Count" number of entries).
        /// </summary>
        public IEnumerator<CardGroup> GetEnumerator()
        {
            // For now we'll cut corners and just use an array
            for( int i = 0; i < FilledCount; i++ )
                yield return groups[i];
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
        #region Copying

        /// <summary>
        /// Copies the contents of another collection.
        /// </summary>
        public bool CopyFrom( CardGroupCollection coll, bool copySize,
                                    bool copyData = true,
                                    bool copyOpen = true,
                                    bool copyClosed = true,
                                    bool setDirty = true )
        {
            if( coll == null )
            {
                Log2.Error( "No coll." );
                return false;
            }

            // Groups are copied slot by slot, so both collections must have the same capacity.
            if( coll.Capacity != this.Capacity )
            {
                Log2.Error( "We have " + this.Capacity + " max groups, not " 
                                        + coll.Capacity + "." );
                return false;
            }

            // Skip some steps if nothing in either collection (special case)
            if( copySize  &&  this.Count == 0  &&  coll.Count == 0 )
                return true;

            if( copySize )
            {
                // The count is set before the loops so that this.Count splits active slots from
                // inactive ones.
                this.SetCount( coll.Count );

                // We should be copying the size -- the full group (size
                // and cards and all). But that's a lot of overhead when
                // most cards are likely unused, so we're going to make
                // some optimizations for already empty containers.
                // I.e. this is a time/space tradeoff.

                // Copy cards first
                for( int i = 0; i < this.Count; i++ )
                    this.groups[i].Copy( coll.groups[i], copyData,
                                                copyOpen, copyClosed, setDirty );

                // Inactive slots are copied only when the source slot holds cards or its NumCards
                // or MaxCards differs from ours. For example, with capacity 4 and count 2, slots 2
                // and 3 are skipped when both sides are empty with equal sizes.
                for( int i = this.Count; i < this.Capacity; i++ )
                    if( coll.groups[i].State.NumCards > 0
                            ||  coll.groups[i].State.NumCards != groups[i].State.NumCards
                            ||  coll.groups[i].State.MaxCards != groups[i].State.MaxCards )
                        this.groups[i].Copy( coll.groups[i], copyData,
                                                copyOpen, copyClosed, setDirty );
            }
            else
            {
                // Without copySize every slot up to Capacity is copied, including inactive ones.
                for( int i = 0; i < this.Capacity; i++ )
                    this.groups[i].Copy( coll.groups[i], copyData,
                                                copyOpen, copyClosed, setDirty );
            }

            // The count is always taken from coll, even when copySize is false.
            this.SetCount( coll.Count );

            return true;
        }

        #endregion
        #region Higher-Level Functions

        public void RefreshGroups()
        {
            // Only counters are reset here; the cards stay in the groups, unlike Reset.
            foreach( CardGroup g in groups )
                g.ResetCounters();
        }

        public void Reset()
        {
            foreach( CardGroup g in groups )
                g.ClearGroup( true );
            // Every slot is cleared, not just the first Count, so nothing stays in inactive
            // groups.
            FilledCount = 0;
        }

        public override string ToString()
        {
            // The constructor forces MaxGroups to at least 1, so "Empty" is never returned.
            if( MaxGroups == 0 )
                return "Empty";
            return FilledCount + " of " + MaxGroups;
        }

        #endregion
    }
}
