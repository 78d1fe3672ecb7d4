/*
 * Keeps a resizable array of CardGroup objects, each built with the current Cards reference and
 * this list as its owner. CreateGroups replaces the whole array, while Resize keeps existing
 * groups and builds only the new slots. SetCards pushes a new Cards reference to every current
 * group, and groups made later read it from mCards.
 */
using System;
using CardsCore;

namespace Hud
{
    /// <summary>
    /// A collection of CardGroups that can store a variable number of
    /// card groups.
    /// </summary>
    /// <remarks>
    /// The creator is responsible for setting the valid index ranges so we
    /// don't wind up with null card groups.
    /// </remarks>
    public class CardGroupList
    {
        #region Fields

        private Cards mCards;

        internal CardGroup[] groups;

        #endregion
        #region Constructor

        public CardGroupList( Cards cards = null, int num = 0 )
        {
            mCards = cards;
            // A negative count becomes zero, so the array exists even for bad input.
            CreateGroups( num >= 0 ? num:0 );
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

        public void CreateGroups( int num )
        {
            groups = new CardGroup[num >= 0 ? num:0];
            for( int i = 0; i < groups.Length; i++ )
                groups[i] = new CardGroup( mCards, this, null );
        }

        public int GroupCount
        { get { return groups.Length; } }

        public CardGroup this[int i]
        {
            get
            {
                // Unlike GetGroup, this has no range check, so a bad index throws
                // IndexOutOfRangeException instead of returning null.
                return groups[i];
            }
            set
            {
                groups[i] = value;
            }
        }

        public CardGroup GetGroup( int i )
        {
            if( i >= 0  &&  i < groups.Length )
                return groups[i];
            return null;
        }

        public void Resize( int num )
        {
            if( num == groups.Length )
                return;

            int oldNum = groups.Length;
            // Shrinking drops the trailing groups without clearing them. Growing leaves the new
            // slots null until the loop below fills them, e.g. 3 to 5 builds groups at indexes 3
            // and 4.
            Array.Resize( ref groups, num >= 0 ? num:0 );
            
            if( groups.Length > oldNum )
            {
                for( int i = oldNum; i < groups.Length; i++ )
                    groups[i] = new CardGroup( mCards, this, null );
            }
        }

        public void ResetGroups()
        {
            foreach( CardGroup g in groups )
                g.ClearGroup( true );
        }

        public void ResizeAndReset( int num )
        {
            this.Resize( num );
            this.ResetGroups();
        }

        public void Clear()
        {
            this.ResetGroups();
            // The groups are cleared before the array is dropped, leaving GroupCount at zero.
            groups = new CardGroup[0];
        }

        #endregion
    }
}
