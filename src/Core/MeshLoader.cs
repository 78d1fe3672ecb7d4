/*
 * Reads a brace-structured text model line by line and turns each mesh block into flat per-face
 * arrays on the matching XModel part. LoadModel makes two passes: the first counts lines
 * containing "Mesh " to size model.parts, and the second feeds every line to ParseLine, whose
 * parseState switch walks through the vertex, face, normal, material-list, material and
 * texture-coordinate sections. When a mesh is complete, ParseLine calls FinishPart, which applies
 * pending frame matrices, option rotations, axis flips and scaling to the shared Vertices, Normals
 * and TexCoords arrays, and BuildPartArrays then copies them into the part. ParseLine returns 2 at
 * that point, so LoadModel can colour the part, move to the next one and call ResetPart. Top-level
 * material blocks gather name and texture-file pairs in materialTextures, mesh material references
 * look them up, and after parsing LoadModel loads one texture per part from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using Microsoft.Xna.Framework;

using App;
using Engine;
using Hud;

#pragma warning disable 109

namespace Core
{
   /// <summary>
   /// Holds all parse state for one load at a time. Only one part is in progress at once: every
   /// counter reset by ResetPart belongs to that part. level, the frame-matrix lists and
   /// materialTextures span the whole model.
   /// </summary>
   public class MeshLoader
   {
      //==============================================================================================================
      // PRIVATE MEMBERS

      private bool isSetup;
      /// <summary>
      /// The section the next line is expected to belong to. 0 waits at top level, 1-10 read
      /// vertices, faces and normals, 11-18 read a material list and its inline materials, and
      /// 19-21 read texture information and coordinates. 30-31 read a top-level material's texture
      /// file and 40-41 read a frame matrix; any other value falls to the default case.
      /// </summary>
      private sbyte parseState;
      /// <summary>
      /// Current brace depth: raised for each line containing { and lowered for each line
      /// containing }. A line such as "{ name }" does both, so its net effect is zero. It is not
      /// cleared between parts, since parts sit inside enclosing blocks, and it indexes the
      /// frame-matrix lists.
      /// </summary>
      private int level;
      /// <summary>
      /// Parallel to frameMatrices: entry i is true while a matrix read at depth i+1 is waiting to
      /// be applied to a part. FinishPart clears the last one or two entries after using them.
      /// </summary>
      private List<bool> frameMatrixSet;
      /// <summary>
      /// One matrix per brace depth reached so far. ParseLine adds an identity matrix the first
      /// time a depth is reached, so index level-1 always exists; entries are overwritten but never
      /// removed during a load.
      /// </summary>
      private List<Matrix> frameMatrices;
      /// <summary>
      /// 0 until the current part's material count is read, 1 after that count (state 11), and 2
      /// once an inline Material block is met (state 14). State 10 treats a nonzero value as proof
      /// that the material list is done.
      /// </summary>
      private sbyte materialListState;
      /// <summary>
      /// Index into meshMaterials of the inline material being filled by states 14-18. State 18
      /// advances it and returns to state 14 until every entry has been read.
      /// </summary>
      private int currentMaterial;
      private XModel.LoadOptions loadOptions;
      /// <summary>
      /// Limits the default-case error to one log line per part; ResetPart clears it.
      /// </summary>
      private bool unexpectedStateReported;
      /// <summary>
      /// Set only when every texture coordinate of the current part has been read in state 21.
      /// FinishPart uses it to decide whether to flip coordinates, and BuildPartArrays uses it to
      /// decide whether to copy them.
      /// </summary>
      private bool modelTextured;
      /// <summary>
      /// True unless the scale given to LoadModel is exactly (1,1,1), so FinishPart can skip the
      /// multiply loop for unscaled models.
      /// </summary>
      private bool applyScale;
      /// <summary>
      /// Next slot in Vertices during state 2, reused as the next slot in TexCoords during state
      /// 21. Both arrays have the same length, which state 20 enforces.
      /// </summary>
      private int vertexIndex;
      /// <summary>
      /// Count of normals read for the current part. Besides indexing Normals in state 7, it is
      /// used by state 19: a value above zero there means normals are already in, so the part can
      /// be finished.
      /// </summary>
      private int normalIndex;
      /// <summary>
      /// Next slot in Faces during state 4; state 8 resets it, and state 9 reuses it for
      /// NormalFaces. Both loops stop at Faces.Length.
      /// </summary>
      private int faceIndex;
      /// <summary>
      /// Number of per-face material indices announced by the material list, read in state 12 and
      /// compared with materialIndexRead in state 13.
      /// </summary>
      private int materialIndexCount;
      /// <summary>
      /// First material index read from the per-face list, or -1 before one is read. Every face of
      /// a part is coloured from this single material. LoadModel falls back to 0 when the value is
      /// outside meshMaterials.
      /// </summary>
      private int meshMaterialIndex;
      /// <summary>
      /// Per-face material indices consumed so far in state 13.
      /// </summary>
      private int materialIndexRead;
      /// <summary>
      /// Per-axis factor applied to vertex positions as the last step of FinishPart; normals are
      /// not scaled.
      /// </summary>
      private Vector3 scale;
      private List<MeshMaterial> materials;
      /// <summary>
      /// Inline materials of the current mesh's material list. The array is sized by the count in
      /// state 11 and filled by states 14-18. LoadModel reads the entry at meshMaterialIndex to
      /// colour an untextured part, and ResetPart drops the array unless part data is kept.
      /// </summary>
      private MeshMaterial[] meshMaterials;
      /// <summary>
      /// Target of the load. Its parts array is sized from the first pass, and ClearPart resets
      /// entries on it.
      /// </summary>
      private XModel model;
      /// <summary>
      /// The part being filled, which is model.parts[partIndex], or null once the last part is
      /// done. ParseLine reads and writes its TextureIndex, and BuildPartArrays writes its arrays.
      /// </summary>
      private XModel.ModelPart currentPart;
      /// <summary>
      /// Index of the part in progress. LoadModel advances it after each finished part, and
      /// ClearPart uses it to pick the part to reset.
      /// </summary>
      private int partIndex;
      /// <summary>
      /// Material-name and texture-file pairs gathered across the whole model. A top-level Material
      /// block adds a named entry in state 0 and gets its file in state 31. A TextureFilename
      /// inside a mesh's inline material adds an unnamed entry in state 19. A part's TextureIndex
      /// points into this list.
      /// </summary>
      private List<MaterialTexture> materialTextures;
      /// <summary>
      /// When true (the default), ResetPart drops meshMaterials and, for a new part, the mesh
      /// arrays. When false, ResetPart only resets counters and state, so that data carries over to
      /// the next part.
      /// </summary>
      private bool clearPartData;
      /// <summary>
      /// Optional hook called with the part index after each part is finished. Returning false
      /// makes LoadModel stop and return false.
      /// </summary>
      private XModel.PartFilter partCallback;
      /// <summary>
      /// Text output opened by LoadModel when display-list export is on. LoadModel, FinishPart and
      /// the destructor write to it or close it.
      /// </summary>
      private DataFile exportFile;
      private bool exportDisplayLists;
      private bool debugOutput;
      private bool verboseLog;
      /// <summary>
      /// Counts parsed lines for the verbose log only; ParseLine does not increment it while
      /// verbose logging is off.
      /// </summary>
      private uint lineCount;

      //==============================================================================================================
      // PUBLIC MEMBERS

      public Vector3[] Vertices;
      /// <summary>
      /// Normals of the current part, normalised as they are read in state 7 and again after a
      /// frame transform. They are indexed through NormalFaces, not by vertex.
      /// </summary>
      public Vector3[] Normals;
      /// <summary>
      /// Vertex-index faces of the current part, each with three or four indices checked against
      /// Vertices when parsed. An entry whose line was rejected keeps VertexCount 0, which
      /// BuildPartArrays later refuses.
      /// </summary>
      public MeshFace[] Faces;
      /// <summary>
      /// One normal-index face per entry of Faces at the same position: face n takes its positions
      /// from Faces[n] and its normals from NormalFaces[n].
      /// </summary>
      public MeshFace[] NormalFaces;
      /// <summary>
      /// Per-vertex texture coordinates, the same length as Vertices and looked up with the same
      /// vertex indices as the positions.
      /// </summary>
      public Vector2[] TexCoords;
      /// <summary>
      /// Last texture file name captured by state 19 or state 31.
      /// </summary>
      public string TextureFile;

      private MeshFace emptyFace;

      //==============================================================================================================
      // CONSTRUCTOR, DESTRUCTOR

      public void SetPartCallback( XModel.PartFilter callback )
      {
         this.partCallback = callback;
      }

      public void EnableVerboseLog()
      {
         // Verbose logging stays on until the end of the next successful LoadModel, which switches
         // it off again.
         this.verboseLog = true;
      }

      public void EnableDisplayListExport()
      {
         // Makes the next LoadModel delete and recreate its export target and write display-list
         // text for each part into it.
         this.exportDisplayLists = true;
      }

      public void EnableDebugOutput()
      {
         // Sends the same display-list text to the log, including per-corner lines written by
         // BuildPartArrays.
         this.debugOutput = true;
      }

      /// <summary>
      /// A run of digits followed by one of ';', '|' or ',' making up the whole line; for example,
      /// "24;" gives 24. No sign is accepted, so counts and indices parsed through it are never
      /// negative.
      /// </summary>
      private Regex intRegex = new Regex( @"^(\d+)[;|,]$" );
      /// <summary>
      /// Captures everything before a final ';'; for example, "12.5;" captures "12.5", and
      /// float.TryParse then decides whether it is a number.
      /// </summary>
      private Regex floatRegex = new Regex( @"^(.+);$" );
      /// <summary>
      /// Three comma-separated digit runs closed by ';' and one of ',', '|' or ';'. Face lines are
      /// matched after their leading "3;" is cut off, so "3;0,1,2;," is tested as "0,1,2;,".
      /// </summary>
      private Regex threeIntRegex = new Regex( @"^(\d+),(\d+),(\d+);[,|;]$" );
      /// <summary>
      /// Four digit runs, each followed by ';', then one of ',', '|' or ';'. It is applied to quad
      /// face lines after their leading "4;" is removed.
      /// </summary>
      private Regex fourIntRegex = new Regex( @"^(\d+);(\d+);(\d+);(\d+);[,|;]$" );
      /// <summary>
      /// Two values, each followed by ';', then a closing ',', '|' or ';'; for example,
      /// "0.25;0.75;," gives u 0.25 and v 0.75.
      /// </summary>
      private Regex twoFloatRegex = new Regex( @"^(.+);(.+);[,|;]$" );
      /// <summary>
      /// For example, "1.5;-2;0.25;," gives 1.5, -2 and 0.25. Used for vertices, normals and
      /// emissive colours.
      /// </summary>
      private Regex threeFloatRegex = new Regex( @"^(.+);(.+);(.+);[,|;]$" );
      /// <summary>
      /// Used for face colours and the specular line; for example, "1;0.5;0.5;1;;" gives 1, 0.5,
      /// 0.5 and 1.
      /// </summary>
      private Regex fourFloatRegex = new Regex( @"^(.+);(.+);(.+);(.+);[,|;]$" );

      private Vector3 emptyVector3 = Vector3.Zero;

      private Vector2 emptyVector2 = Vector2.Zero;
      private Vector2 defaultTexCoord = new Vector2( 0.9999f, 0.9999f );

      //--------------------------------------------------------------------------------------------------------------

      internal MeshLoader()
      {
         // Setup all members to zero or null.
         this.isSetup = false;
         this.Vertices = null;
         this.Normals = null;
         this.Faces = null;
         this.NormalFaces = null;
         this.TexCoords = null;
         this.TextureFile = null;
         this.parseState = 0;
         this.level = 0;
         this.frameMatrixSet = null;
         this.frameMatrices = null;
         this.materialListState = 0;
         this.currentMaterial = 0;
         this.loadOptions = default( XModel.LoadOptions );
         this.unexpectedStateReported = false;
         this.modelTextured = false;
         this.applyScale = false;
         this.vertexIndex = 0;
         this.normalIndex = 0;
         this.faceIndex = 0;
         this.materialIndexCount = 0;
         // -1 marks that no per-face material index has been read yet.
         this.meshMaterialIndex = -1;
         this.materialIndexRead = 0;
         this.materials = null;
         this.meshMaterials = null;
         this.model = null;
         this.currentPart = null;
         this.partIndex = 0;
         // Part data is cleared between parts unless SetKeepMaterialsPerPart(false) is called.
         this.clearPartData = true;
         this.partCallback = null;
         this.verboseLog = false;
         this.lineCount = 0;
         this.exportDisplayLists = false;
         this.debugOutput = false;
      }

      ~MeshLoader()
      {
         // Runs on finalisation. It drops the arrays and closes an export target still open, which
         // can happen when LoadModel returned early after creating it.
         this.Release();

         if ( this.exportFile != null && this.exportFile.IsOpen() )
         {
            this.exportFile.Close();
         }
      }

      //==============================================================================================================
      // FUNCTIONS

      public bool Initialize()
      {
         // Check any data in use.
         if ( this.Vertices != null ||
              this.Normals != null ||
              this.Faces != null ||
              this.NormalFaces != null ||
              this.TexCoords != null ||
              this.frameMatrixSet != null ||
              this.frameMatrices != null ||
              this.materials != null ||
              this.meshMaterials != null )
         {
            // Arrays still set from an earlier load are logged and released. The method goes on
            // either way and always returns true.
            Log2.Error( "Memory not freed ok" );
            this.Release();
         }

         this.Vertices = null;
         this.Normals = null;
         this.Faces = null;
         this.NormalFaces = null;
         this.TexCoords = null;

         // These lists must exist before ParseLine runs, because ParseLine appends to them
         // whenever brace depth passes their length.
         this.frameMatrixSet = new List<bool>();
         this.frameMatrices = new List<Matrix>();

         this.materials = new List<MeshMaterial>();
         this.meshMaterials = null;

         this.isSetup = true;

         return true;
      }

      public void Release()
      {
         // Only drops this loader's references; arrays already copied into XModel parts are not
         // affected.
         this.Vertices = null;
         this.Normals = null;
         this.Faces = null;
         this.NormalFaces = null;
         this.TexCoords = null;

         this.frameMatrixSet = null;
         this.frameMatrices = null;

         this.materials = null;
         this.meshMaterials = null;

         this.isSetup = false;
      }

      /// <summary>
      /// Loads every mesh of fileName into model.parts. It returns false on a parse error, when the
      /// part callback asks to stop, or when a texture fails to load. scale and options shape the
      /// geometry in FinishPart, textureFlag and alphaMode are passed to each texture load, and
      /// nameResolver may replace each part's texture path.
      /// </summary>
      public bool LoadModel( XModel model, string fileName, string path, Vector3 scale, XModel.LoadOptions options, bool textureFlag, ManagedTexture.TextureAlphaMode alphaMode, XModel.NameResolver nameResolver )
      {
         if ( !this.Initialize() )
         {
            Log2.ReportNoMemory( null );
            return false;
         }

         if ( model == null || StringExtensions.IsNullOrEmpty( fileName ) )
         {
            Log2.ReportInternalError( null );
            return false;
         }

         this.model = model;

         if ( this.exportDisplayLists )
         {
            string exportPath = "/Projects/XFP.Inc";
            // Starts a fresh export target before any part text is written.
            DataFile.DeleteFile( exportPath, true );

            this.exportFile = new DataFile();
            this.exportFile.Create( exportPath, false );
         }

         if ( this.verboseLog )
         {
            Log2.InfoRaw( "##########################################################" );

            if ( StringExtensions.IsNotNullOrEmpty( path ) )
            {
               Log2.InfoRaw( "###  PARSING MODEL     Path: <" + path + ">" );
            }
            else
            {
               Log2.InfoRaw( "###  PARSING MODEL" );
            }

            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "###" );
         }

         this.lineCount = 0;
         this.partIndex = 0;

         this.loadOptions = options;

         this.partIndex = 0;
         // A new list per load: TextureIndex values stored on parts point into it, so the texture
         // pass below must read this same list.
         this.materialTextures = new List<MaterialTexture>();

         DataFile reader = new DataFile();

         // The model is opened twice, and both passes read it from the start.
         if ( !reader.OpenForTextRead( fileName, true ) )
         {
            Log2.Error( "Could not open file <" + fileName + ">" );
            return false;
         }

         int meshCount = 0;
         string line;
         sbyte result;

         // First pass: count lines containing "Mesh " (with the space) to size the parts array
         // before parsing. "MeshNormals", "MeshMaterialList" and "MeshTextureCoords" don't count,
         // because a letter follows "Mesh". A count of 0 is rejected before the second open.
         while ( ( line = reader.ReadLine2() ) != null )
         {
            string cleaned = this.CleanLine( line );

            if ( StringExtensions.IsNotNullOrEmpty( cleaned ) && cleaned.Contains( "Mesh " ) )
            {
               meshCount++;
            }
         }

         reader.Close();

         if ( meshCount == 0 )
         {
            Log2.Error( "Could not find any meshes in model" );
            return false;
         }

         if ( !reader.OpenForTextRead( fileName, true ) )
         {
            Log2.Error( "Could not open file a second time <" + fileName + ">" );
            return false;
         }

         // One fresh part per counted mesh. Parts are filled in the order they appear, so part n
         // belongs to the n-th "Mesh " line.
         this.model.parts = new XModel.ModelPart[meshCount];

         for ( int partNum = 0; partNum < meshCount; partNum++ )
         {
            this.model.parts[partNum] = new XModel.ModelPart();
         }

         this.currentPart = model.parts[this.partIndex];

         this.scale = scale;
         // Exact comparison: (1,1,1) turns scaling off, while (2,1,1) or even (1.0001,1,1) turns
         // it on.
         this.applyScale = ( scale.X == 1f && scale.Y == 1f && scale.Z == 1f ) ? ( false ) : ( true );

         if ( this.exportDisplayLists )
         {
            // Writes the opening of a display-list listing sized to the part count, then the start
            // of the first list. Each finished part later closes its list and opens the next.
            this.exportFile.WriteLine2( "	// generate all display lists for this model" );
            this.exportFile.WriteLine2( "	m_display_list_id = glGenLists(" + model.parts.Length.ToString() + ");" );
            this.exportFile.WriteLine2( "" );
            this.exportFile.WriteLine2( "	// init the first display list" );
            this.exportFile.WriteLine2( "	glNewList(_display_list_id, _COMPILE);" );
            this.exportFile.WriteLine2( "" );
            this.exportFile.WriteLine2( "" );
         }

         if ( this.debugOutput )
         {
            Log2.InfoRaw( "    // generate all display lists for this model" );
            Log2.InfoRaw( "    mDisplayListId = glGenLists(" + model.parts.Length.ToString() + ");" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "    // init the first display list" );
            Log2.InfoRaw( "    glNewList(_displayListId, _COMPILE);" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "" );
         }

         // Clears part state before the first line. level starts at 0 and then runs across the
         // whole model.
         this.ResetPart( true );
         this.level = 0;
         result = 0;
         bool parseFailed = false;

         do
         {
            // Second pass: ParseLine returns 0 on error, 1 to continue and 2 when a part has just
            // been finished. End of input gives 0 without marking failure. An exception thrown
            // while parsing is logged and counted as a parse error, and either kind of 0 ends the
            // loop.
            string nextLine = reader.ReadLine2();

            if ( nextLine != null )
            {
               result = 1;
            }
            else
            {
               result = 0;
            }

            if ( result > 0 )
            {
               try
               {
                  result = this.ParseLine( nextLine );
               }
               catch ( Exception ex )
               {
                  Log2.LogException( ex, null );
                  result = 0;
               }

               if ( result == 0 )
               {
                  parseFailed = true;
               }
            }

            if ( result == 2 )
            {
               // A part with a TextureIndex of 0 or more gets a reset colour set with shininess
               // 127 and black emissive. Other parts take their colour from the first material
               // their faces referenced.
               if ( this.currentPart.TextureIndex >= 0 )
               {
                  this.currentPart.colour.Ambient.Reset();
                  this.currentPart.colour.Diffuse.Reset();
                  this.currentPart.colour.Specular.Reset();
                  this.currentPart.colour.Shininess = 127.0f;
                  this.currentPart.colour.Emissive.SetBlack();
               }
               else if ( this.meshMaterials != null && this.meshMaterials.Length != 0 )
               {
                  // An index outside meshMaterials is logged and replaced with 0; for example,
                  // index 3 with two materials colours the part from material 0.
                  if ( this.meshMaterialIndex < 0 || this.meshMaterialIndex >= this.meshMaterials.Length )
                  {
                     Log2.Error( "_meshMaterialsIndex = " + this.meshMaterialIndex.ToString() + " (" + this.meshMaterials.Length.ToString() + ")" );
                     this.meshMaterialIndex = 0;
                  }

                  // Ambient and diffuse both take the face colour; specular and emissive get alpha
                  // 1.
                  this.currentPart.colour.Ambient = this.meshMaterials[this.meshMaterialIndex].FaceColour;
                  this.currentPart.colour.Diffuse = this.meshMaterials[this.meshMaterialIndex].FaceColour;
                  this.currentPart.colour.Specular.Set( this.meshMaterials[this.meshMaterialIndex].SpecularColour, 1f );
                  this.currentPart.colour.Shininess = this.meshMaterials[this.meshMaterialIndex].Shininess;
                  this.currentPart.colour.Emissive.Set( this.meshMaterials[this.meshMaterialIndex].EmissiveColour, 1f );

                  if ( this.verboseLog )
                  {
                     Log2.InfoRaw( "Material:  " + this.meshMaterials[this.meshMaterialIndex].ToString() );
                  }
               }
               else
               {
                  Log2.Error( "No mesh materials" );
               }

               if ( this.verboseLog )
               {
                  Log2.InfoRaw( "###" );
                  Log2.InfoRaw( "###  END PART " + this.partIndex.ToString() + "  ##########################################" );
                  Log2.InfoRaw( "###" );
               }

               if ( this.partCallback != null )
               {
                  bool keepGoing = this.partCallback( this.partIndex );

                  if ( !keepGoing )
                  {
                     reader.Close();
                     return false;
                  }
               }

               // After the last part, partIndex equals model.parts.Length. Going past that means
               // more parts were finished than "Mesh " lines were counted.
               this.partIndex++;

               if ( this.partIndex > model.parts.Length )
               {
                  Log2.ReportInternalError( null );
                  reader.Close();
                  return false;
               }

               // After the last part, currentPart becomes null and ResetPart(false) keeps the mesh
               // arrays. The final part's Vertices, Normals and TexCoords therefore stay readable
               // after the load.
               if ( model.parts != null && this.partIndex < model.parts.Length )
               {
                  this.currentPart = model.parts[this.partIndex];
                  this.ResetPart( true );
               }
               else
               {
                  this.currentPart = null;
                  this.ResetPart( false );
               }

               if ( this.exportDisplayLists )
               {
                  // Closes the current display list and opens the next one, numbered by the new
                  // partIndex.
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "	// end current list" );
                  this.exportFile.WriteLine2( "	glEndList();" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "	// init the next display list" );
                  this.exportFile.WriteLine2( "	glNewList(_display_list_id+" + this.partIndex.ToString() + ", _COMPILE);" );
                  this.exportFile.WriteLine2( "" );
                  this.exportFile.WriteLine2( "" );
               }

               if ( this.debugOutput )
               {
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "    // end current list" );
                  Log2.InfoRaw( "    glEndList();" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "    // init the next display list" );
                  Log2.InfoRaw( "    glNewList(_displayListId+" + this.partIndex.ToString() + ", _COMPILE);" );
                  Log2.InfoRaw( "" );
                  Log2.InfoRaw( "" );
               }
            }
         }
         while ( result > 0 );

         reader.Close();

         // A parse error stops here, before any texture is loaded; parts finished before the error
         // keep their arrays.
         if ( parseFailed )
         {
            return false;
         }

         if ( this.verboseLog )
         {
            Log2.InfoRaw( "###" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "###  END MODEL  ##########################################" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "###" );
         }

         // After parse step, load textures.
         if ( model.parts == null || model.parts.Length == 0 )
         {
            Log2.Error( "No parts." );
            return false;
         }

         // Texture pass over every part whose TextureIndex falls inside materialTextures. The
         // resolver is asked first, and a null answer means not resolved. The path is then path +
         // "/" + file, so "models" and "crate.png" give "models/crate.png", or just the file when
         // path is empty. A resolved empty string removes the part's texture and sets TextureIndex
         // to -1.
         for ( int partNum = 0; partNum < model.parts.Length; partNum++ )
         {
            XModel.ModelPart part = model.parts[partNum];

            if ( part.TextureIndex >= 0 && part.TextureIndex < this.materialTextures.Count )
            {
               bool nameResolved = false;
               string texturePath = "";

               if ( nameResolver != null )
               {
                  string resolvedName = nameResolver( model, partNum, path, this.materialTextures[part.TextureIndex].TextureFile );

                  if ( resolvedName != null )
                  {
                     nameResolved = true;
                     texturePath = resolvedName;
                  }
               }

               if ( !nameResolved )
               {
                  if ( StringExtensions.IsNotNullOrEmpty( path ) )
                  {
                     texturePath = path + "/" + this.materialTextures[part.TextureIndex].TextureFile;
                  }
                  else
                  {
                     texturePath = this.materialTextures[part.TextureIndex].TextureFile;
                  }
               }

               if ( nameResolved && StringExtensions.IsNullOrEmpty( texturePath ) )
               {
                  if ( part.texture != null )
                  {
                     part.texture.ReleaseTexture();
                     part.texture = null;
                  }

                  part.TextureIndex = -1;
               }
               else if ( StringExtensions.IsNotNullOrEmpty( texturePath ) )
               {
                  if ( part.texture == null )
                  {
                     part.texture = new ManagedTexture( this.model.game, null, false );
                  }

                  // A failed texture load aborts the whole load, so later parts get no texture.
                  if ( !part.texture.LoadImage( texturePath, textureFlag, alphaMode ) )
                  {
                     Log2.Error( "Could not load texture <" + texturePath + "> for part " + partNum.ToString() + " of model" );
                     part.texture = null;
                     return false;
                  }
               }
               else
               {
                  // Reached when no resolver answered and the stored texture name is empty; the
                  // part keeps its TextureIndex but has no texture.
                  part.texture = null;
               }
            }
         }

         if ( this.verboseLog )
         {
            Log2.InfoRaw( "###" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "###  END TEXTURES  #######################################" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "###" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( "##########################################################" );
            Log2.InfoRaw( " " );

            // Verbose logging covers one successful load; it must be enabled again for the next
            // one.
            this.verboseLog = false;
         }

         if ( this.exportDisplayLists )
         {
            // Closes the last display list and the export target.
            this.exportFile.WriteLine2( "" );
            this.exportFile.WriteLine2( "	// end current list" );
            this.exportFile.WriteLine2( "	glEndList();" );
            this.exportFile.WriteLine2( "" );
            this.exportFile.Close();
         }

         if ( this.debugOutput )
         {
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "    // end current list" );
            Log2.InfoRaw( "    glEndList();" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "" );
         }

         return true;
      }

      /// <summary>
      /// Sets clearPartData directly. true, the default, makes ResetPart drop material and mesh
      /// data between parts; false keeps it.
      /// </summary>
      public void SetKeepMaterialsPerPart( bool value )
      {
         this.clearPartData = value;
      }

      /// <summary>
      /// Returns the parser to state 0 for the next part and zeroes every per-part counter. When
      /// clearPartData is true it also drops meshMaterials, and with clearMesh it drops the mesh
      /// arrays too. level and the frame-matrix lists are left alone, since brace depth runs across
      /// the whole model.
      /// </summary>
      public void ResetPart( bool clearMesh )
      {
         this.parseState = 0;
         this.materialListState = 0;

         this.currentMaterial = 0;
         this.unexpectedStateReported = false;

         this.vertexIndex = 0;
         this.normalIndex = 0;
         this.faceIndex = 0;

         this.materialIndexRead = 0;
         this.modelTextured = false;

         if ( !this.clearPartData )
         {
            return;
         }

         this.meshMaterials = null;

         if ( clearMesh )
         {
            this.Vertices = null;
            this.Normals = null;
            this.TexCoords = null;

            this.Faces = null;
            this.NormalFaces = null;
         }
      }

      /// <summary>
      /// Normalises one raw line: leading tabs and spaces are removed, remaining tabs become
      /// spaces, and trailing carriage returns and line feeds are cut. For example, two tabs, then
      /// "1.0;2.0;3.0;," and a carriage return becomes "1.0;2.0;3.0;,". Null or empty input gives
      /// null, a line of only tabs and spaces gives "", and trailing spaces are kept.
      /// </summary>
      public string CleanLine( string line )
      {
         if ( StringExtensions.IsNullOrEmpty( line ) )
         {
            return null;
         }

         string cleaned = line.TrimStart( new char[] {'\t', ' '} );

         if ( StringExtensions.IsNullOrEmpty( cleaned ) )
         {
            return "";
         }

         cleaned = cleaned.Replace( "\t", " " );

         cleaned = cleaned.TrimEnd( new char[] { '\n', '\r' } );

         return cleaned;
      }

      /// <summary>
      /// Consumes one line and advances parseState. It returns 0 to abort the load, 1 to continue,
      /// and 2 when the line completed a part and FinishPart has filled currentPart. Brace depth is
      /// updated before the switch, so a block's opening line is already counted when its state
      /// handles it. Blank lines return 1 without touching level or state.
      /// </summary>
      public sbyte ParseLine( string line )
      {
         if ( line == null )
         {
            return 0;
         }

         if ( this.verboseLog )
         {
            this.lineCount++;
         }

         string text = this.CleanLine( line );

         if ( StringExtensions.IsNullOrEmpty( text ) )
         {
            return 1;
         }

         if ( this.verboseLog && this.lineCount > 0 && this.parseState > 0 )
         {
            Log2.InfoRaw( "### LC: " + this.lineCount.ToString() + "  ST: " + this.parseState.ToString() + "  LE: " + this.level.ToString() + "     " + text );
         }

         if ( text.Contains( "{" ) )
         {
            this.level++;

            // Grows the lists so that index level-1 exists for the depth just entered. A depth
            // reached before reuses its existing slot.
            if ( this.frameMatrices.Count < this.level )
            {
               this.frameMatrices.Add( Matrix.Identity );
            }

            if ( this.frameMatrixSet.Count < this.level )
            {
               this.frameMatrixSet.Add( false );
            }
         }

         if ( text.Contains( "}" ) )
         {
            this.level--;

            // An unbalanced closing brace is logged, and parsing continues with the negative
            // depth.
            if ( this.level < 0 )
            {
               Log2.Error( "Level: " + this.level.ToString() );
            }
         }

         switch ( this.parseState )
         {
            case 0:

               // At top level, "Mesh " starts vertex reading. A "Material name {" line records a
               // named materialTextures entry and moves to state 30 to look for its texture file.
               // FrameTransformMatrix is only checked when neither of those matched.
               if ( text.StartsWith( "Mesh " ) )
               {
                  this.parseState = 1;
               }

               if ( text.StartsWith( "Material " ) )
               {
                  Regex materialRegex = new Regex( @"Material (.+) \{" );
                  Match materialMatch = materialRegex.Match( text );

                  if ( materialMatch.Success )
                  {
                     // The texture file is filled in later by state 31, which replaces whatever
                     // entry is last in the list.
                     this.materialTextures.Add( new MaterialTexture() { MaterialName = materialMatch.Groups[1].Value } );
                  }

                  this.parseState = 30;
               }

               if ( this.parseState == 0 && text.StartsWith( "FrameTransformMatrix {" ) )
               {
                  this.parseState = 40;
               }

               break;

            case 1:

               // Vertex count line, for example "8;". Lines that don't match are logged and
               // skipped without changing state, and a count of 0 aborts the load.
               if ( this.TryParseInt( text, out int vertexCount, true ) )
               {
                  if ( vertexCount <= 0 )
                  {
                     Log2.Error( "No vertices" );
                     return 0;
                  }

                  this.Vertices = new Vector3[vertexCount];
                  this.vertexIndex = 0;
                  this.parseState = 2;
               }

               break;

            case 2:

               // One vertex per line, for example "1.5;-2;0.25;,". Once Vertices is full, the face
               // count is expected.
               if ( this.TryParseFloat3( text, out float vertexX, out float vertexY, out float vertexZ, true ) )
               {
                  this.Vertices[this.vertexIndex].X = vertexX;
                  this.Vertices[this.vertexIndex].Y = vertexY;
                  this.Vertices[this.vertexIndex].Z = vertexZ;

                  if ( ++this.vertexIndex >= this.Vertices.Length )
                  {
                     this.parseState = 3;
                  }
               }

               break;

            case 3:

               // Face count line, handled like the vertex count; 0 aborts the load.
               if ( this.TryParseInt( text, out int faceCount, true ) )
               {
                  if ( faceCount <= 0 )
                  {
                     Log2.Error( "No faces" );
                     return 0;
                  }

                  this.Faces = new MeshFace[faceCount];
                  this.faceIndex = 0;
                  this.parseState = 4;
               }

               break;

            case 4:

               // Each face line starts with its corner count: "3;" for a triangle or "4;" for a
               // quad, followed by the indices. A line that fails to parse, or indices outside
               // Vertices, are logged and leave the face at VertexCount 0. Any other corner count
               // aborts the load at once.
               if ( text.Length > 2 && text[0] == '3' && text[1] == ';' )
               {
                  if ( this.TryParseInt3( text.Substring( 2 ), out int v0, out int v1, out int v2, true ) )
                  {
                     if ( ( v0 >= 0 && v0 < this.Vertices.Length ) && ( v1 >= 0 && v1 < this.Vertices.Length ) && ( v2 >= 0 && v2 < this.Vertices.Length ) )
                     {
                        this.Faces[this.faceIndex].VertexCount = 3;

                        this.Faces[this.faceIndex].Vertex0 = v0;
                        this.Faces[this.faceIndex].Vertex1 = v1;
                        this.Faces[this.faceIndex].Vertex2 = v2;
                     }
                     else
                     {
                        Log2.Error( "Bad face vertices: " + text );
                     }
                  }
               }
               else if ( text.Length > 2 && text[0] == '4' && text[1] == ';' )
               {
                  if ( this.TryParseInt4( text.Substring( 2 ), out int v0, out int v1, out int v2, out int v3, true ) )
                  {
                     if ( ( v0 >= 0 && v0 < this.Vertices.Length ) && ( v1 >= 0 && v1 < this.Vertices.Length ) && ( v2 >= 0 && v2 < this.Vertices.Length ) && ( v3 >= 0 && v3 < this.Vertices.Length ) )
                     {
                        this.Faces[this.faceIndex].VertexCount = 4;

                        this.Faces[this.faceIndex].Vertex0 = v0;
                        this.Faces[this.faceIndex].Vertex1 = v1;
                        this.Faces[this.faceIndex].Vertex2 = v2;
                        this.Faces[this.faceIndex].Vertex3 = v3;
                     }
                     else
                     {
                        Log2.Error( "Bad face vertices: " + text );
                     }
                  }
               }
               else
               {
                  Log2.Error( "<" + text[0].ToString() + "> point faces not supported" );
                  return 0;
               }

               // faceIndex advances for every face line, parsed or not, so the count given by the
               // model decides when the face list ends.
               if ( ++this.faceIndex >= this.Faces.Length )
               {
                  this.parseState = 5;
               }

               break;

            case 5:

               // After the faces, either the normals or the material list can come next.
               if ( text.Contains( "MeshNormals " ) )
               {
                  this.parseState = 6;
               }

               if ( text.Contains( "MeshMaterialList " ) )
               {
                  this.parseState = 11;
               }

               break;

            case 6:

               if ( this.TryParseInt( text, out int normalCount, true ) )
               {
                  if ( normalCount <= 0 )
                  {
                     Log2.Error( "No normals" );
                     return 0;
                  }

                  this.Normals = new Vector3[normalCount];
                  this.normalIndex = 0;
                  this.parseState = 7;
               }

               break;

            case 7:

               if ( this.TryParseFloat3( text, out float normalX, out float normalY, out float normalZ, true ) )
               {
                  this.Normals[this.normalIndex].X = normalX;
                  this.Normals[this.normalIndex].Y = normalY;
                  this.Normals[this.normalIndex].Z = normalZ;

                  // Normals are normalised as they are read, so later steps can assume unit
                  // length.
                  this.Normals[this.normalIndex].Normalize();

                  if ( ++this.normalIndex >= this.Normals.Length )
                  {
                     this.parseState = 8;
                  }
               }

               break;

            case 8:

               if ( this.TryParseInt( text, out int normalFaceCount, true ) )
               {
                  // The normal faces must line up one to one with Faces, because BuildPartArrays
                  // reads NormalFaces[n] alongside Faces[n].
                  if ( normalFaceCount != this.Faces.Length )
                  {
                     Log2.Error( "Num normal faces (" + normalFaceCount.ToString() + ") != num faces (" + this.Faces.Length.ToString() + ")." );
                     return 0;
                  }

                  this.NormalFaces = new MeshFace[normalFaceCount];
                  this.faceIndex = 0;
                  this.parseState = 9;
               }

               break;

            case 9:

               if ( text.Length > 2 && text[0] == '3' && text[1] == ';' )
               {
                  if ( this.TryParseInt3( text.Substring( 2 ), out int n0, out int n1, out int n2, true ) )
                  {
                     if ( ( n0 >= 0 && n0 < this.Normals.Length ) && ( n1 >= 0 && n1 < this.Normals.Length ) && ( n2 >= 0 && n2 < this.Normals.Length ) )
                     {
                        this.NormalFaces[this.faceIndex].VertexCount = 3;

                        this.NormalFaces[this.faceIndex].Vertex0 = n0;
                        this.NormalFaces[this.faceIndex].Vertex1 = n1;
                        this.NormalFaces[this.faceIndex].Vertex2 = n2;
                     }
                     else
                     {
                        Log2.Error( "Bad normal face vertices: " + text );
                     }
                  }
               }
               else if ( text.Length > 2 && text[0] == '4' && text[1] == ';' )
               {
                  if ( this.TryParseInt4( text.Substring( 2 ), out int n0, out int n1, out int n2, out int n3, true ) )
                  {
                     if ( ( n0 >= 0 && n0 < this.Normals.Length ) && ( n1 >= 0 && n1 < this.Normals.Length ) && ( n2 >= 0 && n2 < this.Normals.Length ) && ( n3 >= 0 && n3 < this.Normals.Length ) )
                     {
                        this.NormalFaces[this.faceIndex].VertexCount = 4;

                        this.NormalFaces[this.faceIndex].Vertex0 = n0;
                        this.NormalFaces[this.faceIndex].Vertex1 = n1;
                        this.NormalFaces[this.faceIndex].Vertex2 = n2;
                        this.NormalFaces[this.faceIndex].Vertex3 = n3;
                     }
                     else
                     {
                        Log2.Error( "Bad normal face vertices: " + text );
                     }
                  }
               }
               else
               {
                  Log2.Error( "<" + text[0].ToString() + "> point normal faces not supported" );
                  return 0;
               }

               // Stops at Faces.Length, which equals NormalFaces.Length after the check in state
               // 8.
               if ( ++this.faceIndex >= this.Faces.Length )
               {
                  this.parseState = 10;
               }

               break;

            case 10:

               // State 10 comes after the normals. If the material list was read earlier, a part
               // with a negative TextureIndex is finished on whatever line arrives next, while a
               // part with a texture waits for MeshTextureCoords. Otherwise the material list
               // still has to come, and its header moves to state 11.
               if ( this.materialListState > 0 )
               {
                  if ( this.currentPart.TextureIndex < 0 )
                  {
                     if ( !this.FinishPart() )
                     {
                        return 0;
                     }

                     return 2;
                  }

                  if ( text.Contains( "MeshTextureCoords " ) )
                  {
                     this.parseState = 20;
                  }
               }
               else if ( text.Contains( "MeshMaterialList " ) )
               {
                  this.parseState++;
               }

               break;

            case 11:

               // Material count line; it sizes meshMaterials, and 0 aborts the load.
               if ( this.TryParseInt( text, out int materialCount, true ) )
               {
                  if ( materialCount <= 0 )
                  {
                     Log2.Error( "No mesh materials" );
                     return 0;
                  }

                  this.currentMaterial = 0;

                  this.meshMaterials = new MeshMaterial[materialCount];
                  this.materialListState = 1;
                  this.parseState++;
               }

               break;

            case 12:

               // Number of per-face material indices that follow. meshMaterialIndex is reset to -1
               // so that state 13 takes the first index it reads.
               if ( this.TryParseInt( text, out int indexCount, true ) )
               {
                  this.materialIndexCount = indexCount;

                  this.materialIndexRead = 0;
                  this.meshMaterialIndex = -1;

                  this.parseState++;
               }

               break;

            case 13:

               if ( this.TryParseInt( text, out int materialNum, true ) )
               {
                  // Only the first index is kept; for example, indices 0, 0, 1 keep 0 and log a
                  // warning for the 1.
                  if ( this.meshMaterialIndex < 0 )
                  {
                     this.meshMaterialIndex = materialNum;
                  }
                  else if ( materialNum != this.meshMaterialIndex )
                  {
                     Log2.Error( "Warning more than one material defined in a mesh - not supported yet. (" + materialNum.ToString() + ", " + this.meshMaterialIndex.ToString() + ")." );
                  }

                  this.materialIndexRead++;

                  // After the last index, state 14 handles each material entry in turn.
                  if ( this.materialIndexRead >= this.materialIndexCount )
                  {
                     if ( text.StartsWith( "Material " ) )
                     {
                        this.parseState = 15;
                     }
                     else
                     {
                        this.parseState = 14;
                     }
                  }
               }

               break;

            case 14:

               // An inline "Material name {" block: its name is stored here and states 15-18 read
               // its colours. materialListState 2 records that inline materials were found.
               if ( text.StartsWith( "Material " ) )
               {
                  this.parseState = 15;
                  this.materialListState = 2;

                  if ( this.meshMaterials == null || this.meshMaterials.Length == 0 )
                  {
                     Log2.Error( "No mesh materials" );
                     return 0;
                  }

                  if ( this.currentMaterial < 0 || this.currentMaterial >= this.meshMaterials.Length )
                  {
                     Log2.Error( "Invalid cur material num (" + this.currentMaterial.ToString() + ", " + this.meshMaterials.Length.ToString() + ")" );
                     return 0;
                  }

                  // The header must end in " {" with nothing after it; for example, "Material red
                  // {" gives red.
                  Regex definitionRegex = new Regex( @"^Material (.+) {$" );
                  Match definitionMatch = definitionRegex.Match( text );

                  if ( definitionMatch.Success )
                  {
                     this.meshMaterials[this.currentMaterial].MaterialName = definitionMatch.Groups[1].Value;
                     this.meshMaterials[this.currentMaterial].MaterialIndex = this.currentMaterial;
                  }
                  else
                  {
                     Log2.Error( "Bad mesh material definition: " + text );
                     return 0;
                  }
               }
               else
               {
                  if ( this.meshMaterials == null || this.meshMaterials.Length == 0 )
                  {
                     Log2.Error( "No mesh materials" );
                     return 0;
                  }

                  if ( this.currentMaterial < 0 || this.currentMaterial >= this.meshMaterials.Length )
                  {
                     Log2.Error( "Invalid cur material num (" + this.currentMaterial.ToString() + ", " + this.meshMaterials.Length.ToString() + ")" );
                     return 0;
                  }

                  // Otherwise the line must be a reference of the form "{ name }" naming a
                  // top-level material.
                  Regex referenceRegex = new Regex( @"^{ (.+) }$" );
                  Match referenceMatch = referenceRegex.Match( text );

                  if ( referenceMatch.Success )
                  {
                     this.meshMaterials[this.currentMaterial].MaterialName = referenceMatch.Groups[1].Value;
                     this.meshMaterials[this.currentMaterial].MaterialIndex = this.currentMaterial;
                  }
                  else
                  {
                     Log2.Error( "Bad mesh material definition 2: " + text );
                     return 0;
                  }

                  if ( StringExtensions.IsNotNullOrEmpty( this.meshMaterials[this.currentMaterial].MaterialName ) )
                  {
                     this.currentPart.TextureIndex = -1;

                     // Looks for the top-level material with the same name. The loop doesn't stop
                     // at a match, so with duplicate names the last one wins. A match with an
                     // empty texture file sets TextureIndex back to -1, leaving the part
                     // untextured.
                     for ( int textureNum = 0; textureNum < this.materialTextures.Count; textureNum++ )
                     {
                        if ( StringExtensions.EqualsNullSafe( this.meshMaterials[this.currentMaterial].MaterialName, this.materialTextures[textureNum].MaterialName ) )
                        {
                           this.currentPart.TextureIndex = textureNum;
                        }
                     }

                     if ( this.currentPart.TextureIndex == -1 )
                     {
                        Log2.Error( "Could not find _material <" + this.meshMaterials[this.currentMaterial].MaterialName + "> in file" );
                     }
                     else if ( StringExtensions.IsNullOrEmpty( this.materialTextures[this.currentPart.TextureIndex].TextureFile ) )
                     {
                        this.currentPart.TextureIndex = -1;
                     }

                     // A reference has no colour lines, so parsing goes straight to state 19.
                     this.parseState = 19;
                  }
               }

               break;

            case 15:

               // Face colour as four values, red, green, blue and alpha.
               if ( this.TryParseFloat4( text, out float faceRed, out float faceGreen, out float faceBlue, out float faceAlpha, true ) )
               {
                  this.meshMaterials[this.currentMaterial].FaceColour = new ColourRGBA( faceRed, faceGreen, faceBlue, faceAlpha );
                  this.parseState++;
               }

               break;

            case 16:

               // Shininess line, for example "20.0;".
               if ( this.TryParseFloat( text, out float shininess, true ) )
               {
                  this.meshMaterials[this.currentMaterial].Shininess = shininess;
                  this.parseState++;
               }

               break;

            case 17:

               // The specular line is read as four values, and the first three are kept.
               if ( this.TryParseFloat4( text, out float specularRed, out float specularGreen, out float specularBlue, out float specularAlpha, true ) )
               {
                  this.meshMaterials[this.currentMaterial].SpecularColour = new ColourRGB( specularRed, specularGreen, specularBlue );
                  this.parseState++;
               }

               break;

            case 18:

               if ( this.TryParseFloat3( text, out float emissiveRed, out float emissiveGreen, out float emissiveBlue, true ) )
               {
                  this.meshMaterials[this.currentMaterial].EmissiveColour = new ColourRGB( emissiveRed, emissiveGreen, emissiveBlue );

                  // Moves to the next inline material, if any; state 14 expects its header.
                  this.currentMaterial++;

                  if ( this.currentMaterial >= this.meshMaterials.Length )
                  {
                     this.parseState++;
                  }
                  else
                  {
                     this.parseState = 14;
                  }
               }

               break;

            case 19:

               // State 19 follows the material section. A MeshNormals header here means the
               // normals come after the materials, so parsing goes back to state 6; state 10 will
               // then find materialListState already set.
               if ( text.StartsWith( "MeshNormals " ) )
               {
                  this.parseState = 6;
               }
               else if ( this.currentPart.TextureIndex >= 0 )
               {
                  if ( text.StartsWith( "MeshTextureCoords " ) )
                  {
                     this.parseState++;
                  }
               }
               else
               {
                  // A part without a texture may carry its own TextureFilename inside an inline
                  // material. The file is added as an unnamed materialTextures entry and the part
                  // points at it, so from then on state 19 waits for MeshTextureCoords.
                  if ( text.StartsWith( "TextureFilename " ) && text.Contains( "\"" ) )
                  {
                     // The file name is the text between the quotes, for example TextureFilename
                     // "wood.png"; gives wood.png.
                     Regex fileNameRegex = new Regex( @"TextureFilename ""(.+)"";" );
                     Match fileNameMatch = fileNameRegex.Match( text );

                     if ( fileNameMatch.Success )
                     {
                        this.TextureFile = fileNameMatch.Groups[1].Value;

                        this.materialTextures.Add( new MaterialTexture() { TextureFile = this.TextureFile } );

                        this.currentPart.TextureIndex = this.materialTextures.Count - 1;

                        return 1;
                     }
                     else
                     {
                        Log2.Error( "Bad tex filename: " + text );
                        return 0;
                     }
                  }
                  else if ( this.normalIndex > 0 )
                  {
                     if ( !this.FinishPart() )
                     {
                        return 0;
                     }

                     return 2;
                  }
               }

               break;

            case 20:

               if ( this.TryParseInt( text, out int texCoordCount, true ) )
               {
                  // Texture coordinates are stored per vertex, so their count must equal the
                  // vertex count.
                  if ( texCoordCount != this.Vertices.Length )
                  {
                     Log2.Error( "Invalid num. text coordinates (" + texCoordCount.ToString() + " not " + this.Vertices.Length.ToString() + ")." );
                     return 0;
                  }

                  this.TexCoords = new Vector2[texCoordCount];

                  this.vertexIndex = 0;
                  this.parseState++;
               }

               break;

            case 21:

               if ( this.TryParseFloat2( text, out float texU, out float texV, true ) )
               {
                  this.TexCoords[this.vertexIndex].X = texU;
                  this.TexCoords[this.vertexIndex].Y = texV;

                  this.vertexIndex++;

                  if ( this.vertexIndex >= this.Vertices.Length )
                  {
                     // modelTextured is cleared by ResetPart, so only this part is treated as
                     // textured, including its coordinate lookups.
                     this.modelTextured = true;

                     if ( !this.FinishPart() )
                     {
                        return 0;
                     }

                     return 2;
                  }
               }

               break;

            case 30:

               // Inside a top-level material, the material's colour lines are skipped. A
               // TextureFilename line moves to state 31 to read the quoted file. A closing brace
               // with no texture returns to state 0 and leaves the entry without a file.
               if ( text.Contains( "TextureFilename" ) )
               {
                  this.parseState++;
               }

               if ( text.Contains( "}" ) )
               {
                  this.parseState = 0;
               }

               break;

            case 31:

               // The quoted name on this line completes the newest materialTextures entry, which
               // must already have a name from state 0.
               if ( this.materialTextures != null && this.materialTextures.Count > 0 )
               {
                  Regex quotedRegex = new Regex( @"""(.+)""" );
                  Match quotedMatch = quotedRegex.Match( text );

                  if ( quotedMatch.Success )
                  {
                     this.TextureFile = quotedMatch.Groups[1].Value;

                     string materialName = this.materialTextures[this.materialTextures.Count - 1].MaterialName;

                     if ( StringExtensions.IsNullOrEmpty( materialName ) )
                     {
                        Log2.Error( "No material name set." );
                        return 0;
                     }

                     this.materialTextures[this.materialTextures.Count - 1] = new MaterialTexture() { MaterialName = materialName, TextureFile = this.TextureFile };
                     this.parseState = 0;
                  }
                  else
                  {
                     Log2.Error( "Bad name: " + text );
                     return 0;
                  }
               }
               else
               {
                  Log2.Error( "No materials exist." );
                  return 0;
               }

               break;

            case 40:

               // Only the line ending in ";;" carries the sixteen values, and other lines in the
               // block are skipped. The matrix goes to slot level-1, the depth of the
               // FrameTransformMatrix block itself. For example, "Frame A {" followed by
               // "FrameTransformMatrix {" gives depth 2 and slot 1.
               if ( text.Contains( ";;" ) )
               {
                  Regex matrixRegex = new Regex( @"(.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+), (.+);;" );
                  Match matrixMatch = matrixRegex.Match( text );

                  if ( matrixMatch.Success )
                  {
                     int matrixLevel = this.level - 1;

                     // The slot must also be below XModel.DefaultCapacity.
                     if ( matrixLevel < 0 || matrixLevel >= XModel.DefaultCapacity )
                     {
                        Log2.Error( "Invalid level (" + this.level.ToString() + ") for frame transform" );
                        return 0;
                     }

                     float[] values = new float[16];

                     for ( int valueNum = 0; valueNum < 16; valueNum++ )
                     {
                        if ( !float.TryParse( matrixMatch.Groups[valueNum + 1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out values[valueNum] ) )
                        {
                           Log2.Error( "Bad num " + valueNum.ToString() + " in matrix line: " + text );
                           return 0;
                        }
                     }

                     Log2.ReportNeedsUpdating( null );

                     // The XNA Matrix constructor takes its values in M11 to M44 order, so the
                     // sixteen values fill the matrix row by row.
                     this.frameMatrices[matrixLevel] = new Matrix( values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8], values[9], values[10], values[11], values[12], values[13], values[14], values[15] );
                     this.frameMatrixSet[matrixLevel] = true;

                     this.parseState++;
                  }
                  else
                  {
                     Log2.Error( "Bad matrix line: " + text );
                     return 0;
                  }
               }

               break;

            case 41:

               // Waits for the matrix block's closing brace before returning to top level.
               if ( text.Contains( "}" ) )
               {
                  this.parseState = 0;
               }

               break;

            default:

               // A state with no case logs once per part and otherwise ignores lines.
               if ( !this.unexpectedStateReported )
               {
                  Log2.Error( "Unexpected parse state: " + this.parseState.ToString() );
                  this.unexpectedStateReported = true;
               }

               break;
         }

         return 1;
      }

      //--------------------------------------------------------------------------------------------------------------

      private bool TryParseInt( string line, out int value, bool logErrors = false )
      {
         // value is 0 when the line doesn't match. The regex checks the shape of the line, and
         // int.TryParse with the invariant culture produces the value, so a digit run too long for
         // an int, such as "99999999999;", fails here rather than overflowing.
         value = 0;

         Match match = this.intRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No int in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseFloat( string line, out float value, bool logErrors = false )
      {
         // float.TryParse with NumberStyles.Float and the invariant culture accepts a sign, a '.'
         // decimal point and an exponent such as "1e-3", whatever the machine's locale.
         value = 0;

         Match match = this.floatRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No float in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseInt3( string line, out int value1, out int value2, out int value3, bool logErrors = false )
      {
         // Outputs start at 0. If a later group fails, the earlier ones keep their parsed values,
         // so callers use them only when true is returned.
         value1 = 0;
         value2 = 0;
         value3 = 0;

         Match match = this.threeIntRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No 3 ints in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value1 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 1 in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[2].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value2 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 2 in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[3].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value3 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 3 in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseInt4( string line, out int value1, out int value2, out int value3, out int value4, bool logErrors = false )
      {
         // Same steps as TryParseInt3, with a fourth group taken from fourIntRegex.
         value1 = 0;
         value2 = 0;
         value3 = 0;
         value4 = 0;

         Match match = this.fourIntRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No 4 ints in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[1].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value1 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 1 in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[2].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value2 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 2 in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[3].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value3 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 3 in line: " + line );
            }

            return false;
         }

         if ( !int.TryParse( match.Groups[4].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value4 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad int 4 in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseFloat2( string line, out float value1, out float value2, bool logErrors = false )
      {
         // Used for texture coordinates; both values are parsed as invariant-culture floats.
         value1 = 0;
         value2 = 0;

         Match match = this.twoFloatRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No 2 floats in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value1 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 1 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value2 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 2 in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseFloat3( string line, out float value1, out float value2, out float value3, bool logErrors = false )
      {
         // Used for positions, normals and emissive colours, with the same group-by-group parsing
         // as the integer versions.
         value1 = 0;
         value2 = 0;
         value3 = 0;

         Match match = this.threeFloatRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No 3 floats in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value1 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 1 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value2 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 2 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[3].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value3 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 3 in line: " + line );
            }

            return false;
         }

         return true;
      }

      private bool TryParseFloat4( string line, out float value1, out float value2, out float value3, out float value4, bool logErrors = false )
      {
         // Used for face colours and the specular line; all four groups must parse.
         value1 = 0;
         value2 = 0;
         value3 = 0;
         value4 = 0;

         Match match = this.fourFloatRegex.Match( line );

         if ( !match.Success )
         {
            if ( logErrors )
            {
               Log2.Error( "No 4 floats in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value1 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 1 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value2 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 2 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[3].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value3 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 3 in line: " + line );
            }

            return false;
         }

         if ( !float.TryParse( match.Groups[4].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value4 ) )
         {
            if ( logErrors )
            {
               Log2.Error( "Bad float 4 in line: " + line );
            }

            return false;
         }

         return true;
      }

      /// <summary>
      /// Brings the current part's raw arrays into final form, then copies them into currentPart
      /// through BuildPartArrays. The steps run in a fixed order: pending frame matrices, option
      /// rotations, axis negations, Y/Z swaps, texture flips, then scaling. Because scaling comes
      /// last, it multiplies the already rotated coordinates along the final axes. Returns false
      /// only when BuildPartArrays does.
      /// </summary>
      private bool FinishPart()
      {
         uint index;

         bool hasFrameMatrix = false;
         Matrix frameMatrix = Matrix.Identity;

         // Combines every pending frame matrix from depth 0 up to the current depth as M(deeper) ×
         // ... × M(0). With the row-vector Vector3.Transform, this applies the deepest frame's
         // matrix first and its parents after it. For example, matrices set in slots 0 and 1 give
         // M1 × M0.
         for ( int levelNum = 0; levelNum < this.level; levelNum++ )
         {
            if ( this.frameMatrixSet[levelNum] )
            {
               if ( this.verboseLog )
               {
                  Log2.InfoRaw( "###" );
                  Log2.InfoRaw( "###   Applying frame matrix level " + levelNum.ToString() + " to part." );
                  Log2.InfoRaw( "###" );
               }

               hasFrameMatrix = true;
               frameMatrix = Matrix.Multiply( this.frameMatrices[levelNum], frameMatrix );
            }
         }

         if ( hasFrameMatrix )
         {
            // Transform verts and normals to non-local coord system.
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index] = Vector3.Transform( this.Vertices[index], frameMatrix );
            }

            for ( index = 0; index < this.Normals.Length; index++ )
            {
               // The transformed normal is written back without translation and then
               // renormalised below.
               this.Normals[index] = Vector3.TransformNormal( this.Normals[index], frameMatrix );

               this.Normals[index].Normalize();
            }

            // Mark matrices as now spent.
            if ( this.level > 0 )
            {
               // Clears the two slots nearest the current depth so those matrices are not applied
               // to a later part; shallower slots stay set. For example, finishing at depth 3
               // clears slots 2 and 1.
               this.frameMatrixSet[this.level - 1] = false;
            }

            if ( this.level > 1 )
            {
               this.frameMatrixSet[this.level - 2] = false;
            }
         }

         Matrix rotation = Matrix.Identity;
         bool hasRotation = false;

         // Apply model axes orientation changes (in correct post for rotations order).
         if ( !this.loadOptions.useBounds )
         {
            // offset components are used as rotation angles in radians, as the XNA CreateRotation
            // methods expect. Without useBounds they compose as X, then Y, then Z, since row
            // vectors apply left to right. With useBounds the order is Z, Y, X.
            if ( this.loadOptions.offset.X != 0f )
            {
               Matrix rotationX = Matrix.CreateRotationX( this.loadOptions.offset.X );

               rotation = Matrix.Multiply( rotation, rotationX );

               hasRotation = true;
            }

            if ( this.loadOptions.offset.Y != 0f )
            {
               Matrix rotationY = Matrix.CreateRotationY( this.loadOptions.offset.Y );

               rotation = Matrix.Multiply( rotation, rotationY );

               hasRotation = true;
            }

            if ( this.loadOptions.offset.Z != 0f )
            {
               Matrix rotationZ = Matrix.CreateRotationZ( this.loadOptions.offset.Z );

               rotation = Matrix.Multiply( rotation, rotationZ );

               hasRotation = true;
            }
         }
         else
         {
            if ( this.loadOptions.offset.Z != 0f )
            {
               Matrix rotationZ = Matrix.CreateRotationZ( this.loadOptions.offset.Z );

               rotation = Matrix.Multiply( rotation, rotationZ );

               hasRotation = true;
            }

            if ( this.loadOptions.offset.Y != 0f )
            {
               Matrix rotationY = Matrix.CreateRotationY( this.loadOptions.offset.Y );

               rotation = Matrix.Multiply( rotation, rotationY );

               hasRotation = true;
            }

            if ( this.loadOptions.offset.X != 0f )
            {
               Matrix rotationX = Matrix.CreateRotationX( this.loadOptions.offset.X );

               rotation = Matrix.Multiply( rotation, rotationX );

               hasRotation = true;
            }
         }

         if ( hasRotation )
         {
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index] = Vector3.Transform( this.Vertices[index], rotation );
            }

            // Pure rotations keep length, so unlike the frame step these normals are not
            // renormalised.
            for ( index = 0; index < this.Normals.Length; index++ )
            {
               // The rotated normal is assigned back into the normals array.
               this.Normals[index] = Vector3.TransformNormal( this.Normals[index], rotation );
            }
         }

         // Invert x-axis of normals.
         if ( this.loadOptions.minBounds.X )
         {
            // The minBounds components switch off and on negation of normal axes, and the
            // maxBounds components do the same for vertex axes. For example, with minBounds.X set,
            // normal (0.6, 0.8, 0) becomes (-0.6, 0.8, 0).
            for ( index = 0; index < this.Normals.Length; index++ )
            {
               this.Normals[index].X = -this.Normals[index].X;
            }
         }

         // Invert y-axis of normals.
         if ( this.loadOptions.minBounds.Y )
         {
            for ( index = 0; index < this.Normals.Length; index++ )
            {
               this.Normals[index].Y = -this.Normals[index].Y;
            }
         }

         // Invert z-axis of normals.
         if ( this.loadOptions.minBounds.Z )
         {
            for ( index = 0; index < this.Normals.Length; index++ )
            {
               this.Normals[index].Z = -this.Normals[index].Z;
            }
         }

         // Invert x-axis of vertices.
         if ( this.loadOptions.maxBounds.X )
         {
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index].X = -this.Vertices[index].X;
            }
         }

         // Invert y-axis of vertices.
         if ( this.loadOptions.maxBounds.Y )
         {
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index].Y = -this.Vertices[index].Y;
            }
         }

         // Invert z-axis of vertices.
         if ( this.loadOptions.maxBounds.Z )
         {
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index].Z = -this.Vertices[index].Z;
            }
         }

         // Swap z & y axis vertices.
         if ( this.loadOptions.flipX )
         {
            // flipX swaps Y and Z of the positions and flipY does the same for the normals. They
            // are independent, so setting only one leaves positions and normals in different axis
            // orders.
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               float swap = this.Vertices[index].Z;

               this.Vertices[index].Z = this.Vertices[index].Y;
               this.Vertices[index].Y = swap;
            }
         }

         // Swap z & y axis normals.
         if ( this.loadOptions.flipY )
         {
            for ( index = 0; index < this.Normals.Length; index++ )
            {
               float swap = this.Normals[index].Z;

               this.Normals[index].Z = this.Normals[index].Y;
               this.Normals[index].Y = swap;
            }
         }

         // Invert u (horizontal) texture axis.
         if ( this.modelTextured && this.loadOptions.smooth )
         {
            // smooth flips u and flat flips v, only for a part with texture coordinates; for
            // example, u 0.25 becomes 0.75. The loop bound Vertices.Length equals TexCoords.Length
            // after the check in state 20.
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.TexCoords[index].X = 1f - this.TexCoords[index].X;
            }
         }

         // Invert v (vertical) texture axis.
         if ( this.modelTextured && this.loadOptions.flat )
         {
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.TexCoords[index].Y = 1f - this.TexCoords[index].Y;
            }
         }

         // Apply scaling to uncompiled mesh.
         if ( this.applyScale )
         {
            // Runs last, so the scale acts on the final axes; for example, scale (2,1,1) after a
            // Y/Z swap stretches the final X coordinate.
            for ( index = 0; index < this.Vertices.Length; index++ )
            {
               this.Vertices[index].X *= this.scale.X;
               this.Vertices[index].Y *= this.scale.Y;
               this.Vertices[index].Z *= this.scale.Z;
            }
         }

         if ( this.exportDisplayLists )
         {
            // Opens the triangle block of the current display list before the per-face output.
            this.exportFile.WriteLine2( "	// fill the current display list" );
            this.exportFile.WriteLine2( "" );
            this.exportFile.WriteLine2( "	glBegin(_TRIANES);" );
            this.exportFile.WriteLine2( "" );
         }

         if ( this.debugOutput )
         {
            Log2.InfoRaw( "    // fill the current display list" );
            Log2.InfoRaw( "" );
            Log2.InfoRaw( "    glBegin(_TRIANES);" );
            Log2.InfoRaw( "" );
         }

         if ( !this.BuildPartArrays() )
         {
            return false;
         }

         if ( this.exportDisplayLists )
         {
            this.exportFile.WriteLine2( "	glEnd();" );
         }

         if ( this.debugOutput )
         {
            Log2.InfoRaw( "    glEnd();" );
         }

         return true;
      }

      /// <summary>
      /// Expands the indexed mesh into flat per-corner arrays on currentPart: 9 position floats, 9
      /// normal floats and 6 texture-coordinate floats per face, so 10 faces give 90, 90 and 60.
      /// Face n uses positions[9n..9n+8] and texCoords[6n..6n+5]. Arrays a part already holds are
      /// not overwritten. Bad indices and unsupported corner counts return false, and some of those
      /// cases also reset the part through ClearPart.
      /// </summary>
      private bool BuildPartArrays()
      {
         if ( this.Vertices == null || this.Vertices.Length == 0 )
         {
            Log2.Error( "No vertices" );
            return false;
         }

         if ( this.Faces == null || this.Faces.Length == 0 )
         {
            Log2.Error( "No faces" );
            return false;
         }

         if ( this.currentPart == null )
         {
            Log2.ReportInternalError( null );
            return false;
         }

         // A part that already holds positions is left as it is and the build fails; the normals
         // and texCoords checks below also reset the part.
         if ( this.currentPart.positions != null )
         {
            Log2.Error( "Memory not free (verts)" );
            return false;
         }

         this.currentPart.positions = new float[this.Faces.Length * 3 * 3];

         if ( this.currentPart.normals != null )
         {
            Log2.Error( "Memory not free (norms)" );

            this.ClearPart();

            return false;
         }

         this.currentPart.normals = new float[this.Faces.Length * 3 * 3];

         if ( this.currentPart.texCoords != null )
         {
            Log2.Error( "Memory not free (tcs)" );

            this.ClearPart();

            return false;
         }

         this.currentPart.texCoords = new float[this.Faces.Length * 3 * 2];

         // faceCount records how many faces the flat arrays describe.
         this.currentPart.faceCount = this.Faces.Length;

         for ( int faceNum = 0; faceNum < this.Faces.Length; faceNum++ )
         {
            if ( this.Faces[faceNum].VertexCount == 3 )
            {
               int vertex0;
               int vertex1;
               int vertex2;

               // invert swaps the second and third corners, reversing the winding: face (0,1,2) is
               // emitted as (0,2,1). The normal indices are swapped the same way, so each corner
               // keeps its own normal.
               if ( this.loadOptions.invert )
               {
                  vertex0 = this.Faces[faceNum].Vertex0;
                  vertex1 = this.Faces[faceNum].Vertex2;
                  vertex2 = this.Faces[faceNum].Vertex1;
               }
               else
               {
                  vertex0 = this.Faces[faceNum].Vertex0;
                  vertex1 = this.Faces[faceNum].Vertex1;
                  vertex2 = this.Faces[faceNum].Vertex2;
               }

               // Only the upper bound needs checking, because the indices come from digit-only
               // patterns and are never negative.
               if ( vertex0 >= this.Vertices.Length || vertex1 >= this.Vertices.Length || vertex2 >= this.Vertices.Length )
               {
                  Log2.Error( "Bad Vertices (" + vertex0.ToString() + ", " + vertex1.ToString() + ", " + vertex2.ToString() + ")." );
                  return false;
               }

               int normal0;
               int normal1;
               int normal2;

               if ( this.loadOptions.invert )
               {
                  normal0 = this.NormalFaces[faceNum].Vertex0;
                  normal1 = this.NormalFaces[faceNum].Vertex2;
                  normal2 = this.NormalFaces[faceNum].Vertex1;
               }
               else
               {
                  normal0 = this.NormalFaces[faceNum].Vertex0;
                  normal1 = this.NormalFaces[faceNum].Vertex1;
                  normal2 = this.NormalFaces[faceNum].Vertex2;
               }

               if ( normal0 >= this.Normals.Length || normal1 >= this.Normals.Length || normal2 >= this.Normals.Length )
               {
                  Log2.Error( "Bad Normals (" + normal0.ToString() + ", " + normal1.ToString() + ", " + normal2.ToString() + ")." );

                  this.ClearPart();

                  return false;
               }

               if ( this.modelTextured )
               {
                  // For vertices, create a list of floats using indices.

                  // for textured parts
                  int offset = faceNum * 9;

                  this.currentPart.positions[offset + 0] = this.Vertices[vertex0].X;
                  this.currentPart.positions[offset + 1] = this.Vertices[vertex0].Y;
                  this.currentPart.positions[offset + 2] = this.Vertices[vertex0].Z;

                  this.currentPart.positions[offset + 3] = this.Vertices[vertex1].X;
                  this.currentPart.positions[offset + 4] = this.Vertices[vertex1].Y;
                  this.currentPart.positions[offset + 5] = this.Vertices[vertex1].Z;

                  this.currentPart.positions[offset + 6] = this.Vertices[vertex2].X;
                  this.currentPart.positions[offset + 7] = this.Vertices[vertex2].Y;
                  this.currentPart.positions[offset + 8] = this.Vertices[vertex2].Z;

                  this.currentPart.normals[offset + 0] = this.Normals[normal0].X;
                  this.currentPart.normals[offset + 1] = this.Normals[normal0].Y;
                  this.currentPart.normals[offset + 2] = this.Normals[normal0].Z;

                  this.currentPart.normals[offset + 3] = this.Normals[normal1].X;
                  this.currentPart.normals[offset + 4] = this.Normals[normal1].Y;
                  this.currentPart.normals[offset + 5] = this.Normals[normal1].Z;

                  this.currentPart.normals[offset + 6] = this.Normals[normal2].X;
                  this.currentPart.normals[offset + 7] = this.Normals[normal2].Y;
                  this.currentPart.normals[offset + 8] = this.Normals[normal2].Z;

                  // Texture coordinates take two floats per corner, so the offset is recomputed
                  // with 6. For example, face 2 uses positions 18-26 and texCoords 12-17. They are
                  // looked up with the vertex indices, not the normal ones.
                  offset = faceNum * 6;

                  this.currentPart.texCoords[offset + 0] = this.TexCoords[vertex0].X;
                  this.currentPart.texCoords[offset + 1] = this.TexCoords[vertex0].Y;
                  this.currentPart.texCoords[offset + 2] = this.TexCoords[vertex1].X;
                  this.currentPart.texCoords[offset + 3] = this.TexCoords[vertex1].Y;
                  this.currentPart.texCoords[offset + 4] = this.TexCoords[vertex2].X;
                  this.currentPart.texCoords[offset + 5] = this.TexCoords[vertex2].Y;

                  if ( this.exportDisplayLists )
                  {
                     Log2.ReportNeedsUpdating( null );
                  }

                  if ( this.debugOutput )
                  {
                     Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal0].ToString() + ");" );
                     Log2.InfoRaw( "    glTexCoord2f(" + this.TexCoords[vertex0].ToString() + ");" );
                     Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex0].ToString() + ");" );

                     Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal1].ToString() + ");" );
                     Log2.InfoRaw( "    glTexCoord2f(" + this.TexCoords[vertex1].ToString() + ");" );
                     Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex1].ToString() + ");" );

                     Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal2].ToString() + ");" );
                     Log2.InfoRaw( "    glTexCoord2f(" + this.TexCoords[vertex2].ToString() + ");" );
                     Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex2].ToString() + ");" );
                  }
               }
               else
               {
                  // for non-textured parts
                  Log2.Error( "Not verified ok for non-tex parts" );

                  int offset = faceNum * 9;

                  this.currentPart.positions[offset + 0] = this.Vertices[vertex0].X;
                  this.currentPart.positions[offset + 1] = this.Vertices[vertex0].Y;
                  this.currentPart.positions[offset + 2] = this.Vertices[vertex0].Z;

                  this.currentPart.positions[offset + 3] = this.Vertices[vertex1].X;
                  this.currentPart.positions[offset + 4] = this.Vertices[vertex1].Y;
                  this.currentPart.positions[offset + 5] = this.Vertices[vertex1].Z;

                  this.currentPart.positions[offset + 6] = this.Vertices[vertex2].X;
                  this.currentPart.positions[offset + 7] = this.Vertices[vertex2].Y;
                  this.currentPart.positions[offset + 8] = this.Vertices[vertex2].Z;

                  this.currentPart.normals[offset + 0] = this.Normals[normal0].X;
                  this.currentPart.normals[offset + 1] = this.Normals[normal0].Y;
                  this.currentPart.normals[offset + 2] = this.Normals[normal0].Z;

                  this.currentPart.normals[offset + 3] = this.Normals[normal1].X;
                  this.currentPart.normals[offset + 4] = this.Normals[normal1].Y;
                  this.currentPart.normals[offset + 5] = this.Normals[normal1].Z;

                  this.currentPart.normals[offset + 6] = this.Normals[normal2].X;
                  this.currentPart.normals[offset + 7] = this.Normals[normal2].Y;
                  this.currentPart.normals[offset + 8] = this.Normals[normal2].Z;

                  if ( this.exportDisplayLists )
                  {
                     Log2.ReportNeedsUpdating( null );
                  }
               }
            }
            else if ( this.Faces[faceNum].VertexCount == 4 )
            {
               int vertex0;
               int vertex1;
               int vertex2;
               int vertex3;

               // For quads, invert keeps the first corner and reverses the rest: (0,1,2,3) becomes
               // (0,3,2,1).
               if ( this.loadOptions.invert )
               {
                  vertex0 = this.Faces[faceNum].Vertex0;
                  vertex1 = this.Faces[faceNum].Vertex3;
                  vertex2 = this.Faces[faceNum].Vertex2;
                  vertex3 = this.Faces[faceNum].Vertex1;
               }
               else
               {
                  vertex0 = this.Faces[faceNum].Vertex0;
                  vertex1 = this.Faces[faceNum].Vertex1;
                  vertex2 = this.Faces[faceNum].Vertex2;
                  vertex3 = this.Faces[faceNum].Vertex3;
               }

               if ( vertex0 >= this.Vertices.Length ||
                    vertex1 >= this.Vertices.Length ||
                    vertex2 >= this.Vertices.Length ||
                    vertex3 >= this.Vertices.Length )
               {
                  Log2.Error( "Bad Vertices (" + vertex0.ToString() + ", " + vertex1.ToString() + ", " + vertex2.ToString() +
                              ", " + vertex3.ToString() + ")." );
                  return false;
               }

               int normal0;
               int normal1;
               int normal2;
               int normal3;

               if ( this.loadOptions.invert )
               {
                  normal0 = this.NormalFaces[faceNum].Vertex0;
                  normal1 = this.NormalFaces[faceNum].Vertex3;
                  normal2 = this.NormalFaces[faceNum].Vertex2;
                  normal3 = this.NormalFaces[faceNum].Vertex1;
               }
               else
               {
                  normal0 = this.NormalFaces[faceNum].Vertex0;
                  normal1 = this.NormalFaces[faceNum].Vertex1;
                  normal2 = this.NormalFaces[faceNum].Vertex2;
                  normal3 = this.NormalFaces[faceNum].Vertex3;
               }

               if ( normal0 >= this.Normals.Length ||
                    normal1 >= this.Normals.Length ||
                    normal2 >= this.Normals.Length ||
                    normal3 >= this.Normals.Length )
               {
                  Log2.Error( "Bad Normals (" + normal0.ToString() + ", " + normal1.ToString() + ", " + normal2.ToString() + ", " +
                              normal3.ToString() + ")." );

                  this.ClearPart();

                  return false;
               }

               if ( this.modelTextured )
               {
                  Log2.Error( "Not updated" );

                  if ( this.exportDisplayLists )
                  {
                     Log2.ReportNeedsUpdating( null );
                  }
               }
               else
               {
                  Log2.Error( "Not updated" );

                  if ( this.exportDisplayLists )
                  {
                     Log2.ReportNeedsUpdating( null );
                  }
               }

               if ( this.exportDisplayLists )
               {
                  Log2.ReportNeedsUpdating( null );
               }

               if ( this.debugOutput )
               {
                  Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal0].ToString() + ")" );
                  Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex0].ToString() + ")" );

                  Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal1].ToString() + ")" );
                  Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex1].ToString() + ")" );

                  Log2.InfoRaw( "    glNormal3f(" + this.Normals[normal2].ToString() + ")" );
                  Log2.InfoRaw( "    glVertex3f(" + this.Vertices[vertex2].ToString() + ")" );
               }
            }
            else
            {
               // A face left at VertexCount 0 because its line was rejected also ends up here.
               Log2.Error( this.Faces[faceNum].VertexCount.ToString() + " point faces not supported" );

               this.ClearPart();

               return false;
            }
         }

         return true;
      }

      private void ClearPart()
      {
         // Clear a meshes memory.
         if ( this.model == null )
         {
            return;
         }

         if ( this.model.parts == null )
         {
            return;
         }

         if ( this.partIndex < 0 || this.partIndex >= this.model.parts.Length )
         {
            return;
         }

         // Hands the reset to the model for the current partIndex. The guards above make this do
         // nothing when there is no model, no parts array, or the index is out of range.
         this.model.ResetPart( this.partIndex );
      }

      private int GetVertexCount()
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok." );
            return 0;
         }

         if ( this.Vertices == null )
         {
            Log2.Error( "No vertices." );
            return 0;
         }

         return this.Vertices.Length;
      }

      private ref Vector3 GetVertex( int num )
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok." );
            return ref this.emptyVector3;
         }

         if ( this.Vertices == null )
         {
            Log2.Error( "No vertices." );
            return ref this.emptyVector3;
         }

         if ( num < 0 || num >= this.Vertices.Length )
         {
            Log2.Error( "Invalid num: " + num.ToString() + " (" + this.Vertices.Length.ToString() + ")" );
            return ref this.emptyVector3;
         }

         return ref this.Vertices[num];
      }

      private int GetNormalCount()
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok." );
            return 0;
         }

         if ( this.Normals == null )
         {
            Log2.Error( "No normals." );
            return 0;
         }

         return this.Normals.Length;
      }

      private ref Vector3 GetNormal( int num )
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok." );
            return ref this.emptyVector3;
         }

         if ( this.Normals == null )
         {
            Log2.Error( "No normals." );
            return ref this.emptyVector3;
         }

         if ( num < 0 || num >= this.Normals.Length )
         {
            Log2.Error( "Invalid num: " + num.ToString() + " (" + this.Normals.Length.ToString() + ")" );
            return ref this.emptyVector3;
         }

         return ref this.Normals[num];
      }

      private int GetFaceCount()
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok" );
            return 0;
         }

         if ( this.Faces == null )
         {
            Log2.Error( "No faces." );
            return 0;
         }

         return this.Faces.Length;
      }

      private ref MeshFace GetFace( int num )
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok" );
            return ref this.emptyFace;
         }

         if ( this.Faces == null )
         {
            Log2.Error( "No faces." );
            return ref this.emptyFace;
         }

         if ( num < 0 || num >= this.Faces.Length )
         {
            Log2.Error( "Invalid num: " + num.ToString() + "(" + this.Faces.Length.ToString() + ")" );

            return ref this.emptyFace;
         }

         return ref this.Faces[num];
      }

      private ref MeshFace GetNormalFace( int num )
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok" );
            return ref this.emptyFace;
         }

         if ( this.NormalFaces == null )
         {
            Log2.Error( "No normal faces." );
            return ref this.emptyFace;
         }

         if ( num < 0 || num >= this.NormalFaces.Length )
         {
            Log2.Error( "Invalid num: " + num.ToString() + "(" + this.NormalFaces.Length.ToString() + ")" );

            return ref this.emptyFace;
         }

         return ref this.NormalFaces[num];
      }

      private ref Vector2 GetTexCoord( int num )
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok" );
            return ref this.emptyVector2;
         }

         if ( !this.modelTextured )
         {
            return ref this.defaultTexCoord;
         }

         if ( num < 0 || num >= this.TexCoords.Length )
         {
            Log2.Error( "Invalid num: " + num.ToString() + "(" + this.TexCoords.Length.ToString() + ")" );
            return ref this.emptyVector2;
         }

         return ref this.TexCoords[num];
      }

      private string GetTextureFile()
      {
         if ( !this.isSetup )
         {
            Log2.Error( "Not setup ok" );
            return null;
         }

         if ( this.currentPart == null )
         {
            Log2.Error( "No part" );
            return null;
         }

         if ( this.currentPart.TextureIndex < 0 )
         {
            return null;
         }

         return this.materialTextures[this.currentPart.TextureIndex].TextureFile;
      }

      /// <summary>
      /// One inline material from a mesh's material list. MaterialIndex is its position in
      /// meshMaterials, MaterialName is its declared or referenced name, and the colour fields come
      /// from states 15-18. A referenced material only gets a name and an index.
      /// </summary>
      public struct MeshMaterial
      {
         public int MaterialIndex;
         public string MaterialName;
         public ColourRGBA FaceColour;
         public float Shininess;
         public ColourRGB SpecularColour;
         public ColourRGB EmissiveColour;

         public override string ToString()
         {
            return "" + this.MaterialIndex + ": " + this.MaterialName + ", Fc: " + this.FaceColour + ", Sh: " + this.Shininess + ", Sp: " + this.SpecularColour + ", Em: " + this.EmissiveColour + ".";
         }
      }

      /// <summary>
      /// Pairs a top-level material name with its texture file. Entries added from inside a mesh
      /// carry only a file, and a named entry has no file until state 31 fills it.
      /// </summary>
      public struct MaterialTexture
      {
         public string MaterialName;
         public string TextureFile;
      }

      /// <summary>
      /// Corner indices of one face, used both by Faces, which index into Vertices, and by
      /// NormalFaces, which index into Normals. VertexCount is 3 or 4 when the face parsed and
      /// stays 0 when its line was rejected; Vertex3 is only set for quads.
      /// </summary>
      public struct MeshFace
      {
         public sbyte VertexCount;

         public int Vertex0;
         public int Vertex1;
         public int Vertex2;
         public int Vertex3;
      }
   }
}
