namespace Hud
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using App;
    
    /// <summary>
    /// Lists contents of a directory.
    /// 
    /// To get a list of files in a dir:
    /// 
    ///     1) OpenDir2( path, filter )
    ///         specify path and optional filter
    ///     
    ///     2) PrepareToGetFilenames() 
    ///         Fills list of sub-dirs and filenames. Call this to start the getting of filenames in dir.
    ///     
    ///     3) Get filename from list one at a time using 
    ///         GetNextFilename - iterate through all filenames
    ///     
    ///     4) EndGetFilenames() and CloseDir()
    /// </summary>
    public class DirectoryLister
    {
        private string path;

        // Entries in dir - both sub dirs and files - NOT fully qualified paths, only stores names.
        private List<string> entries;

        // Position in list iterating through (when GetNextFilename() called)
        private int position;
        //
        // Number of entries returned so far
        private int matchCount;
        //
        // Optional function to call for further (dynamic) filtering
        private EntryFilter filter;

        // If true also add the parent directory entry ("..") to the directory list - Only valid for file dialogs.
        private bool includeParentLink;

        /// <summary>
        /// 0 = not opened, 1 = opened, 2 = iterating after PrepareToGetFilenames; the public
        /// methods check this order.
        /// </summary>
        private sbyte state;

        public DirectoryLister()
        {
            path = null;
            entries = null;
            position = 0;
            matchCount = 0;
            filter = null;
            includeParentLink = false;
            state = 0;
        }

        ~DirectoryLister()
        {
        }

        // Need to set to true for File Load dialog, false for file save dialog.
        public void SetIncludeParentLink( bool aa )
        {
            includeParentLink = aa;
        }        

        public delegate bool EntryFilter( int p0, string p1, string p2 );

        public bool OpenDir2( string aa, EntryFilter ab = null, bool ac = true )
        {
            state = 0;
            if( aa == null || StringExtensions.IsNullOrEmpty( aa ) )
            {
                Log2.Error( "Invalid Path Passed In" );
                return false;
            }            

            // ac false skips the existence check, so a missing folder only fails later in
            // ReadEntries.
            if( ac && !DataFile.DirectoryExists( aa, false ) )
            {
                Log2.Error( "Directory does not exist: " + aa );
                return false;
            }

            path = aa;
            // Backslashes become forward slashes, and trailing separators are trimmed except on a
            // one-character path, so "/" stays the root.
            if( path.Contains( "\\" ) )
            {
                path = path.Replace( '\\', '/' );
            }
            if( path.Length > 1 )
            {
                path = path.TrimEnd( '\\' ).TrimEnd( '/' );
            }            
            filter = ab;
            
            entries = null;
            position = 0;
            matchCount = 0;
            state = 1;
            return true;
        }

        private List<string> ReadEntries()
        {
            if( StringExtensions.IsNullOrEmpty( path ) )
            {
                Log2.Error( "No path." );
                return null;
            }

            try
            {                
                string path = this.path;
                // A bare drive path such as "C:" gets a slash added so it lists the drive root and
                // not the current folder on that drive.
                if( this.path.Length == 2 && this.path[ 1 ] == ':' )
                {
                    path += "/";
                }
                string[] d1 = Directory.GetDirectories( path );
                if( d1 == null )
                {
                    Log2.Warn( "No dirs returned." );
                    return new List<string>();
                }

                string[] d2 = Directory.GetFiles( path );
                if( d2 == null )
                {
                    Log2.Warn( "No files returned." );
                    return new List<string>();
                }
                // The file system's own order differs by platform; names are listed sorted.
                Array.Sort( d2, StringComparer.Ordinal );
                
                List<string> results = new List<string>();                
                // ".." is added for every folder except the root and a drive root; a path with ':'
                // is treated as a drive root when it is 3 characters or fewer.
                if( StringExtensions.IsNotNullOrEmpty( path ) && ! path.Equals( "\\" ) && ! path.Equals( "/" ) )
                {
                    if( !path.Contains( ":" ) || path.Length > 3 )
                    {
                        results.Add( ".." );
                    }                    
                }                

                // The returned entries start with the path as given, so removing its length plus
                // one separator leaves only the entry name.
                int prefixLength = path.Length;
                foreach( string entry in d1 )
                {
                    if( entry.StartsWith( path ) )
                    {
                        string dirB = entry.Substring( prefixLength );
                        if( dirB.StartsWith( "\\" ) || dirB.StartsWith( "/" ) )
                        {
                            dirB = dirB.Substring( 1 );
                        }
                        // Names starting with '$' are hidden; files also hide .lnk shortcuts and
                        // .DS_Store.
                        if( StringExtensions.IsNotNullOrEmpty( dirB ) && !dirB.StartsWith( "$" ) )
                        {
                            results.Add( dirB );
                        }
                    }
                }

                foreach( string entry in d2 )
                {
                    if( entry.StartsWith( path ) )
                    {
                        string dirB = entry.Substring( prefixLength );
                        if( dirB.StartsWith( "\\" ) || dirB.StartsWith( "/" ) )
                        {
                            dirB = dirB.Substring( 1 );
                        }
                        if( StringExtensions.IsNotNullOrEmpty( dirB ) && ! dirB.EndsWith(".lnk") && ! StringExtensions.EqualsNullSafe(dirB, ".DS_Store") && ! dirB.StartsWith("$") )
                        {
                            results.Add( dirB );
                        }
                    }
                }
                
                return results;
            }
            catch( Exception e )
            {
                Log2.LogException( e, null );
                return null;
            }
        }

        /// <summary>
        /// Returns the number of subdirs and filenames (accepted by the filter) in directory.
        /// </summary>
        /// <returns></returns>
        public int CountFilteredEntries()
        {
            if( state == 0 )
            {
                Log2.Error( "Directory not opened - call DirList::OpenDir() first." );
                return 0;
            }

            if( state == 2 )
            {
                Log2.Error( "Error - get filenames in progress" );
                return 0;
            }

            // The folder is read again on each call, so the count can differ from a later
            // iteration if the folder changes.
            List<string> vec = this.ReadEntries();
            if( vec == null )
            {
                return 0;
            }
            
            int counted = 0;
            for( int i = 0; i < vec.Count; ++i )
            {
                // Skip adding parent dir (for save dialog)
                if( vec[ i ].Equals( ".." ) && ! includeParentLink )
                {
                    continue;
                }

                // No callback with no filtering
                if( filter == null )
                {
                    ++counted;
                    continue;
                }
                
                // Only count if the filter accepts it
                if( !( filter( counted, vec[ i ], path ) ) )
                {
                    continue;
                }
                ++counted;
            }            
            return counted;
        }
        
        
        // Calling this will setup a list containing all subdirs and filenames.
        //
        /// <returns>
        /// true	- Success
        /// false	- error
        /// </returns>
        public bool PrepareToGetFilenames()
        {
            if( state == 0 || path == null )
            {
                Log2.Error( "Directory not opened - call DirList::OpenDir() first." );
                return false;
            }

            if( state == 2 )
            {
                Log2.Error( "Error - get filenames in progress" );
                return false;
            }

            entries = this.ReadEntries();
            if( entries == null )
            {
                return false;
            }

            position = 0;
            matchCount = 0;
            state = 2;            
            return true;
        }

        // Get next filename in dir - use after PrepareToGetFilenames() has been called.
        //
        // Returns:
        //	The next name (relative to the opened dir) in the list, or null when the end of the list is reached.
        public string GetNextFilename()
        {
            // Returns "" rather than null on misuse; ListEntries stops on either because it tests
            // for null or empty.
            if( state != 2 || path == null || entries == null )
            {
                Log2.Error( "Call DirList::PrepareToGetFilenamesInDir() first." );
                return "";
            }

            if( position >= entries.Count )
            {
                return null;
            }

            for( ; position < entries.Count; ++position )
            {
                // Skip adding parent dir (for save dialog)
                if( entries[ position ].Equals( ".." ) && !includeParentLink )
                {
                    continue;
                }

                // No filtering callback - return next filename
                if( filter == null )
                {
                    // position is advanced before returning, so the next call resumes after this
                    // entry.
                    position++;
                    matchCount++;
                    return entries[ position - 1 ];
                }

                // Get the next filename - callback didn't approve it.
                if( !(filter( matchCount, entries[ position ], path ) ) )
                {
                    continue;
                }

                // Another valid result
                position++;
                matchCount++;
                return entries[ position - 1 ];
            }
            return null;
        }        
        
        /// <summary>
        /// Returns the full filename - with the current path added.
        /// Must be called after OpenDir2().
        /// </summary>
        /// <param name="aa"></param>
        /// <returns></returns>
        public string GetFullPath( string aa )
        {
            if( state == 0 || path == null )
            {
                Log2.ReportNotSetup( null );
                return "";
            }

            if( aa == null || StringExtensions.IsNullOrEmpty( aa ) )
            {
                Log2.Error( "No filename" );
                return "";
            }            
            // Avoids a double slash when the opened path is the root.
            if( StringExtensions.EqualsNullSafe( path, "/" ) )
            {
                return path + aa;
            }
            return path + "/" + aa;
        }
        
        
        public void EndGetFilenames()
        {
            if( state != 2 || path == null )
            {
                Log2.Error( "Not getting files in dir" );
                return;
            }
            state = 1;
        }

        public void CloseDir()
        {            
            state = 0;
            entries = null;
            position = 0;
            matchCount = 0;
            filter = null;
        }        

        /// <summary>
        /// Returns names in the folder whose ending matches "." plus one of the extensions in ab;
        /// null or empty ab returns everything. ac gets an error message, or null on success.
        /// </summary>
        public static List<string> ListEntries( string aa, string[] ab, out string ac )
        {
            bool MatchesExtension( int p0, string p1, string p2 )
            {
                if( p1 == null )
                {
                    return false;
                }
                // Folders and ".." are kept only if they also end with a listed extension, because
                // the filter is applied to every entry.
                for( int i = 0; i < ab.Length; ++i )
                {
                    if( StringExtensions.IsNotNullOrEmpty( ab[ i ] ) && p1.EndsWith( "." + ab[ i ] ) )
                    {
                        return true;
                    }
                }
                return false;
            }
            DirectoryLister dirList = new DirectoryLister();
            bool isSuccess = false;
            if( ab == null || ab.Length == 0 )
            {
                isSuccess = dirList.OpenDir2( aa );
            }
            else
            {
                isSuccess = dirList.OpenDir2( aa, new EntryFilter( MatchesExtension ) );
            }
            if( !isSuccess )
            {
                ac = "The directory does not exist.";
                return null;
            }
            if( !dirList.PrepareToGetFilenames() )
            {
                ac = "A problem occurred trying to access the directory.";
                dirList.CloseDir();
                return null;
            }

            List<string> results = new List<string>();
            string sA;
            // Ends at the first null or empty name; ReadEntries only returns non-empty names.
            while( StringExtensions.IsNotNullOrEmpty( sA = dirList.GetNextFilename() ) )
            {
                results.Add( sA );
            }
            dirList.EndGetFilenames();
            dirList.CloseDir();
            ac = null;
            return results;
        }
        
        public static List<string> ListSubdirectories( string aa, out string ab )
        {
            DirectoryLister dirList = new DirectoryLister();
            if( ! dirList.OpenDir2( aa ) )
            {
                ab = "The directory does not exist.";
                return null;
            }
            if( ! dirList.PrepareToGetFilenames() )
            {
                ab = "A problem occurred trying to access the directory.";
                dirList.CloseDir();
                return null;
            }

            List<string> results = new List<string>();
            string sA;
            while( StringExtensions.IsNotNullOrEmpty( sA = dirList.GetNextFilename() ) )
            {
                // We only want to include dirs
                if( DataFile.DirectoryExists( aa + "/" + sA, false ) )
                {
                    results.Add( sA );
                }
            }
            dirList.EndGetFilenames();
            dirList.CloseDir();
            ab = null;
            return results;
        }

        /// <summary>
        /// A utility function to log a list of all files and/or subdirs in a directory
        /// </summary>
        public static void PrintDirectoryTree( string aa, string[] ab, bool ac = false, string ad = null, bool ae = false, bool af = false )
        {
            // Optional: Right at the start, underline the whole result with ------------ 
            string underline = null;            
            if( af )
            {
                underline = ad;
                for( int i = 0; i < 60; i++ )
                {
                    underline += "-";
                }
            }
            
            // Optional: Starting description line with Path: and Extension(s):
            if( ae )
            {
                // Right at the start, underline the whole result with ------------ 
                if( af )
                {
                    Log2.InfoRaw( underline );                    
                }

                Log2.InfoRaw( ad + "Path: " + aa );
                if( ab != null )
                {
                    foreach( string extension in ab )
                    {
                        if( StringExtensions.IsNotNullOrEmpty( extension ) )
                        {
                            Log2.InfoRaw( ad + "Extension: " + extension );
                        }
                    }
                }

                if( af )
                {
                    // And finishing underline with --------
                    Log2.InfoRaw( underline );
                }
            }
            else if( af )
            {
                // And finishing underline with --------
                Log2.InfoRaw( underline );
            }

            string sA;
            List<string> results = ListEntries( aa, ab, out sA );
            if( StringExtensions.IsNotNullOrEmpty( sA ) )
            {
                Log2.InfoRaw( ad + "Error: " + sA );
            }
            if( results != null )
            {
                foreach( string entry in results )
                {
                    Log2.InfoRaw( ad + entry );
                    // Do sub dirs if requested
                    if( ac )
                    {
                        string subPath = aa + "/" + entry;
                        if( DataFile.DirectoryExists( subPath, false ) )
                        {
                            // Each level puts "--> " in front of the prefix. With ac true, ".."
                            // can be recursed into when it passes the extension filter, for
                            // example when no extensions are given.
                            PrintDirectoryTree( subPath, ab, true, "--> " + ad, ae, af );
                        }
                    }
                }
            }            

            // And finishing underline with --------
            if( af )
            {
                Log2.InfoRaw( underline );                
            }            
        }
    }
}
