/*
 * Holds a fixed-size batch of quads as CPU-side vertex and index arrays for one vertex layout, and
 * draws them with one indexed triangle-list call per effect pass. The constructor picks the
 * layout. Allocate then creates one vertex array with four vertices per quad, plus a shared index
 * list with six entries per quad. Each setter writes position, colour, texture-coordinate or
 * normal fields into a quad's vertices, after checking the quad number, the vertex number and that
 * buffers exist. Draw binds the texture and lighting-effect state the layout needs, runs every
 * pass, then undoes that state. A setter that does not apply to the current layout logs an error
 * and leaves the arrays unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Core
{
  // Graphics primitives
  public class QuadBatch
  {
    /// <summary>
    /// The layout is chosen once, in the constructor. Allocate has vertex storage only for
    /// PositionColor, PositionNormalTexture, PositionColorTexture, PositionNormalColor and
    /// PositionColorTextureNormal, so None and Position make Allocate fail and leave the batch
    /// without buffers.
    /// </summary>
    public enum VertexKind
    {
      None = 0,
      Position = 1,
      PositionNormalTexture = 2,
      PositionColorTexture = 3,
      PositionColor = 4,
      PositionColorTextureNormal = 5,
      PositionNormalColor = 6,
    };

    /// <summary>
    /// Stores the layout and optional texture, caches the scaler and scene renderer used by
    /// SetQuadBounds and Draw, then sizes the buffers. The bool from Allocate is not kept here, so
    /// a failed allocation shows up later as setters logging and Draw returning without drawing.
    /// </summary>
    public QuadBatch ( App.AppGame app_game, VertexKind provide_type, short max_quads, ManagedTexture primitive_texture = null )
    {
      app = app_game;
      kind = provide_type;
      texture = primitive_texture;

      quadCount = 0;

      scaler = app.GetGameData ();
      renderer = app.GetSceneRenderer ();

      Allocate ( max_quads );
    }

    /// <summary>
    /// Drops the managed array references through ReleaseBuffers; the class holds no
    /// graphics-device buffers of its own.
    /// </summary>
    ~QuadBatch ()
    {
      ReleaseBuffers ();
    }

    // Initialize buffers and prepare for updating/drawing
    public bool Allocate ( short max_quads )
    {
      // Releasing first means every exit below, including the failure returns, leaves no arrays
      // from a previous size. On failure quadCount keeps its old value, and the indices null
      // checks in the setters then stop them from indexing released arrays.
      ReleaseBuffers ();

      // A zero or negative count is accepted as an empty batch: with quadCount 0 every setter
      // rejects any quad number, and Draw returns early because indices is null.
      if ( max_quads <= 0 )
      {
        quadCount = 0;
        return true;
      }

      // Indices are shorts, so vertex numbers must stay within short range. At the highest
      // accepted count, 8190, the largest vertex index is 4 * 8190 + 3 = 32763.
      if ( max_quads >= 8191 )
      {
        App.Log2.Error ( "Too many quads" );
        return false;
      }

      // Only the array matching kind is created and the others stay null, so every later switch on
      // kind must touch only that array.
      switch ( kind )
      {
        case VertexKind.PositionColor :
          colorVerts = new VertexPositionColor [ max_quads * 4 ];
          break;

        case VertexKind.PositionNormalTexture :
          normalTextureVerts = new VertexPositionNormalTexture [ max_quads * 4 ];
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts = new VertexPositionColorTexture [ max_quads * 4 ];
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts = new VertexPositionNormalColor [ max_quads * 4 ];
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts = new PositionColorTextureNormalVertex [ max_quads * 4 ];
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          return false;
      }

      // One index list serves every layout because it refers to vertex slots, not vertex data.
      indices = new short [ max_quads * 6 ];

      // Primitive triangle indexing
      // To plot 2 triangles and draw a quad
      for ( short i = 0; i < max_quads; ++i )
      {
        // Quad i owns vertices 4i..4i+3 in the order 0 left-top, 1 right-top, 2 left-bottom, 3
        // right-bottom (the order SetQuadRect writes). It emits triangles (0,2,1) and (1,2,3),
        // which share the 1-2 diagonal. For i = 1, entries 6..11 are 4, 6, 5, 5, 6, 7.
        int index = i * 6;
        indices [ index + 0 ] = ( short ) ( 4 * i + 0 );
        indices [ index + 1 ] = ( short ) ( 4 * i + 2 );
        indices [ index + 2 ] = ( short ) ( 4 * i + 1 );

        indices [ index + 3 ] = ( short ) ( 4 * i + 1 );
        indices [ index + 4 ] = ( short ) ( 4 * i + 2 );
        indices [ index + 5 ] = ( short ) ( 4 * i + 3 );
      }

      // Two triangles per quad, fixed here. Draw always submits every allocated quad, including
      // quads never positioned, whose zeroed vertices form zero-area triangles.
      primitiveCount = indices.Length / 3;
      quadCount = max_quads;

      return true;
    }

    public bool Prepare ()
    {
      // Applies the same count limit as Allocate, this time to the current quadCount.
      if ( quadCount >= 8191 )
      {
        App.Log2.Error ( "Too many quads" );
        return false;
      }

      App.Log2.ReportNotImplemented ( null );

      return true;
    }

    public void SetQuadBounds (
      int               quad_num,
      in Engine.Dimension new_dims )
    {
      // The corners taken are bottom-left (X, Y+H) and top-right (X+W, Y), each run through the
      // scaler. Viewport.Unproject with identity matrices maps pixels to the -1..1 range with Y
      // flipped, so the bottom-left point gives the smaller Y and the height wv2.Y - wv1.Y comes
      // out positive. On an 800x600 viewport, points (0,600) and (800,0) unproject to (-1,-1) and
      // (1,1), giving the rect (-1,-1,2,2).
      var v1 = scaler.ToBaseVector3 ( new Vector3 ( new_dims.X, new_dims.Y + new_dims.H, 0.0f ) );
      var v2 = scaler.ToBaseVector3 ( new Vector3 ( new_dims.X + new_dims.W, new_dims.Y, 0.0f ) );
      Viewport viewport;
      // With no device, or with the renderer's viewport at its default, the scaled corners are
      // unprojected directly. Otherwise they first pass through renderer.ProjectToViewport for the
      // current viewport.
      if ( app.GraphicsDevice == null || renderer.IsViewportDefault () )
      {
        // When no graphics device exists yet, a viewport the size of ViewportManager.BaseSize with
        // depth 0..1 is built instead, so bounds can be set before the device is created.
        viewport = ( app.GraphicsDevice != null ) ? app.GraphicsDevice.Viewport : new Viewport ( 0, 0, app.ViewportManager.BaseSize ().W, app.ViewportManager.BaseSize ().H, 0.0f, 1.0f );
        var wv1 = viewport.Unproject ( v1, Matrix.Identity, Matrix.Identity, Matrix.Identity );
        var wv2 = viewport.Unproject ( v2, Matrix.Identity, Matrix.Identity, Matrix.Identity );
        this.SetQuadRect ( quad_num, new Engine.Dimension ( wv1.X, wv1.Y, wv2.X - wv1.X, wv2.Y - wv1.Y ) );
      }
      else
      {
        viewport = ( app.GraphicsDevice != null ) ? app.GraphicsDevice.Viewport : new Viewport ( 0, 0, app.ViewportManager.BaseSize ().W, app.ViewportManager.BaseSize ().H, 0.0f, 1.0f );
        var src_vector = renderer.ProjectToViewport ( viewport, v1 );
        var dst_vector = renderer.ProjectToViewport ( viewport, v2 );
        var vv1 = viewport.Unproject ( src_vector, Matrix.Identity, Matrix.Identity, Matrix.Identity );
        var vv2 = viewport.Unproject ( dst_vector, Matrix.Identity, Matrix.Identity, Matrix.Identity );
        this.SetQuadRect ( quad_num, new Engine.Dimension ( vv1.X, vv1.Y, vv2.X - vv1.X, vv2.Y - vv1.Y ) );
      }
    }

    public void SetQuadRect (
      int               quad_num,
      in Engine.Dimension new_dims )
    {
      // The range check against the allocated count comes first. The indices null check below
      // covers buffers released by ReleaseBuffers or by a failed Allocate.
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Writes positions only, at depth 0, with top = Y and bottom = Y + H, in the vertex order
      // the Allocate index pattern assumes. For (10, 20, 30, 40) the corners are (10,20), (40,20),
      // (10,60) and (40,60).
      int qn4 = quad_num * 4;

      float left = new_dims.X;
      float right = new_dims.X + new_dims.W;
      float top = new_dims.Y;
      float bottom = new_dims.Y + new_dims.H;

      switch ( kind )
      {
        case VertexKind.PositionColor :
          colorVerts [ qn4 + 0 ].Position = new Vector3 ( left, top, 0.0f );
          colorVerts [ qn4 + 1 ].Position = new Vector3 ( right, top, 0.0f );
          colorVerts [ qn4 + 2 ].Position = new Vector3 ( left, bottom, 0.0f );
          colorVerts [ qn4 + 3 ].Position = new Vector3 ( right, bottom, 0.0f );
          break;

        case VertexKind.PositionNormalTexture :
          normalTextureVerts [ qn4 + 0 ].Position = new Vector3 ( left, top, 0.0f );
          normalTextureVerts [ qn4 + 1 ].Position = new Vector3 ( right, top, 0.0f );
          normalTextureVerts [ qn4 + 2 ].Position = new Vector3 ( left, bottom, 0.0f );
          normalTextureVerts [ qn4 + 3 ].Position = new Vector3 ( right, bottom, 0.0f );
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4 + 0 ].Position = new Vector3 ( left, top, 0.0f );
          colorTextureVerts [ qn4 + 1 ].Position = new Vector3 ( right, top, 0.0f );
          colorTextureVerts [ qn4 + 2 ].Position = new Vector3 ( left, bottom, 0.0f );
          colorTextureVerts [ qn4 + 3 ].Position = new Vector3 ( right, bottom, 0.0f );
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts [ qn4 + 0 ].Position = new Vector3 ( left, top, 0.0f );
          normalColorVerts [ qn4 + 1 ].Position = new Vector3 ( right, top, 0.0f );
          normalColorVerts [ qn4 + 2 ].Position = new Vector3 ( left, bottom, 0.0f );
          normalColorVerts [ qn4 + 3 ].Position = new Vector3 ( right, bottom, 0.0f );
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4 + 0 ].Position = new Vector3 ( left, top, 0.0f );
          colorTextureNormalVerts [ qn4 + 1 ].Position = new Vector3 ( right, top, 0.0f );
          colorTextureNormalVerts [ qn4 + 2 ].Position = new Vector3 ( left, bottom, 0.0f );
          colorTextureNormalVerts [ qn4 + 3 ].Position = new Vector3 ( right, bottom, 0.0f );
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    public void SetVertexPosition (
      int     quad_num,
      int     vertex_num,
      in Vector3 pos )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( vertex_num < 0 || vertex_num >= 4 )
      {
        App.Log2.Error ( "Bad vertex num: " + vertex_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Sets the full position of one corner, including Z, and leaves the other three corners and
      // all non-position fields unchanged. Slot = quad_num * 4 + vertex_num, so quad 2, vertex 3
      // is slot 11.
      var qn4v = quad_num * 4 + vertex_num;

      switch ( kind )
      {
        case VertexKind.PositionColor :
          colorVerts [ qn4v ].Position = pos;
          break;

        case VertexKind.PositionNormalTexture :
          normalTextureVerts [ qn4v ].Position = pos;
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4v ].Position = pos;
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts [ qn4v ].Position = pos;
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4v ].Position = pos;
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    public Vector3 GetVertexPosition (
      int quad_num,
      int vertex_num,
      out bool valid )
    {
      // On any rejected input, valid stays false and the zero vector comes back. That is also a
      // legitimate position, so callers must test valid, not the value.
      valid = false;

      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return default;
      }

      if ( vertex_num < 0 || vertex_num >= 4 )
      {
        App.Log2.Error ( "Bad vertex num: " + vertex_num.ToString () );
        return default;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return default;
      }

      var qn4v = quad_num * 4 + vertex_num;

      switch ( kind )
      {
        case VertexKind.PositionColor :
          valid = true;
          return colorVerts [ qn4v ].Position;

        case VertexKind.PositionNormalTexture :
          valid = true;
          return normalTextureVerts [ qn4v ].Position;

        case VertexKind.PositionColorTexture :
          valid = true;
          return colorTextureVerts [ qn4v ].Position;

        case VertexKind.PositionNormalColor :
          valid = true;
          return normalColorVerts [ qn4v ].Position;

        case VertexKind.PositionColorTextureNormal :
          valid = true;
          return colorTextureNormalVerts [ qn4v ].Position;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }

      return default;
    }

    //
    // Set quad corner positions.
    //
    public void SetQuadCorners ( int quad_num, ManagedTexture.CornerVertex axis, in Vector3 ul, in Vector3 br )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Vertices 0 and 1 take br's Y and vertices 2 and 3 take ul's Y, the opposite row order to
      // SetQuadRect, and all four use ul.Z. With ul = (0,10,0) and br = (5,0,0) the corners are
      // (0,0), (5,0), (0,10) and (5,10). This pairs with SetQuadTexCoords, where vertices 0 and 1
      // take TV2.
      var qn4 = quad_num * 4;

      // Only one axis supported
      if ( axis == default ( ManagedTexture.CornerVertex ) )
      {
        switch ( kind )
        {
          case VertexKind.PositionColor :
            colorVerts [ qn4 + 0 ].Position = new Vector3 ( ul.X, br.Y, ul.Z );
            colorVerts [ qn4 + 1 ].Position = new Vector3 ( br.X, br.Y, ul.Z );
            colorVerts [ qn4 + 2 ].Position = new Vector3 ( ul.X, ul.Y, ul.Z );
            colorVerts [ qn4 + 3 ].Position = new Vector3 ( br.X, ul.Y, ul.Z );
            break;

          case VertexKind.PositionNormalTexture :
            normalTextureVerts [ qn4 + 0 ].Position = new Vector3 ( ul.X, br.Y, ul.Z );
            normalTextureVerts [ qn4 + 1 ].Position = new Vector3 ( br.X, br.Y, ul.Z );
            normalTextureVerts [ qn4 + 2 ].Position = new Vector3 ( ul.X, ul.Y, ul.Z );
            normalTextureVerts [ qn4 + 3 ].Position = new Vector3 ( br.X, ul.Y, ul.Z );
            break;

          case VertexKind.PositionColorTexture :
            colorTextureVerts [ qn4 + 0 ].Position = new Vector3 ( ul.X, br.Y, ul.Z );
            colorTextureVerts [ qn4 + 1 ].Position = new Vector3 ( br.X, br.Y, ul.Z );
            colorTextureVerts [ qn4 + 2 ].Position = new Vector3 ( ul.X, ul.Y, ul.Z );
            colorTextureVerts [ qn4 + 3 ].Position = new Vector3 ( br.X, ul.Y, ul.Z );
            break;

          case VertexKind.PositionNormalColor :
            normalColorVerts [ qn4 + 0 ].Position = new Vector3 ( ul.X, br.Y, ul.Z );
            normalColorVerts [ qn4 + 1 ].Position = new Vector3 ( br.X, br.Y, ul.Z );
            normalColorVerts [ qn4 + 2 ].Position = new Vector3 ( ul.X, ul.Y, ul.Z );
            normalColorVerts [ qn4 + 3 ].Position = new Vector3 ( br.X, ul.Y, ul.Z );
            break;

          case VertexKind.PositionColorTextureNormal :
            colorTextureNormalVerts [ qn4 + 0 ].Position = new Vector3 ( ul.X, br.Y, ul.Z );
            colorTextureNormalVerts [ qn4 + 1 ].Position = new Vector3 ( br.X, br.Y, ul.Z );
            colorTextureNormalVerts [ qn4 + 2 ].Position = new Vector3 ( ul.X, ul.Y, ul.Z );
            colorTextureNormalVerts [ qn4 + 3 ].Position = new Vector3 ( br.X, ul.Y, ul.Z );
            break;

          default :
            App.Log2.Error ( "Not supported for type: " + kind.ToString () );
            break;
        }
      }
      else
      {
        App.Log2.Error ( "Axis " + axis.ToString () + " not implemented." );
      }
    }

    //
    // Set quad corner positions from coordinates.
    //
    public void SetQuadCoords ( int quad_num, ManagedTexture.CornerVertex axis, float pos_x0, float pos_y0, float pos_z0, float pos_x1, float pos_y1, float pos_z1 )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Uses the same corner layout as SetQuadCorners, with (pos_x0, pos_y0) as ul and (pos_x1,
      // pos_y1) as br: vertices 0 and 1 get pos_y1, and every corner takes depth pos_z0.
      int qn4 = quad_num*4;

      // Only one axis supported
      if ( axis == default ( ManagedTexture.CornerVertex ) )
      {
        switch ( kind )
        {
          case VertexKind.PositionColor :
            colorVerts [ qn4 + 0 ].Position = new Vector3 ( pos_x0, pos_y1, pos_z0 );
            colorVerts [ qn4 + 1 ].Position = new Vector3 ( pos_x1, pos_y1, pos_z0 );
            colorVerts [ qn4 + 2 ].Position = new Vector3 ( pos_x0, pos_y0, pos_z0 );
            colorVerts [ qn4 + 3 ].Position = new Vector3 ( pos_x1, pos_y0, pos_z0 );
            break;

          case VertexKind.PositionNormalTexture :
            normalTextureVerts [ qn4 + 0 ].Position = new Vector3 ( pos_x0, pos_y1, pos_z0 );
            normalTextureVerts [ qn4 + 1 ].Position = new Vector3 ( pos_x1, pos_y1, pos_z0 );
            normalTextureVerts [ qn4 + 2 ].Position = new Vector3 ( pos_x0, pos_y0, pos_z0 );
            normalTextureVerts [ qn4 + 3 ].Position = new Vector3 ( pos_x1, pos_y0, pos_z0 );
            break;

          case VertexKind.PositionColorTexture :
            colorTextureVerts [ qn4 + 0 ].Position = new Vector3 ( pos_x0, pos_y1, pos_z0 );
            colorTextureVerts [ qn4 + 1 ].Position = new Vector3 ( pos_x1, pos_y1, pos_z0 );
            colorTextureVerts [ qn4 + 2 ].Position = new Vector3 ( pos_x0, pos_y0, pos_z0 );
            colorTextureVerts [ qn4 + 3 ].Position = new Vector3 ( pos_x1, pos_y0, pos_z0 );
            break;

          case VertexKind.PositionNormalColor :
            normalColorVerts [ qn4 + 0 ].Position = new Vector3 ( pos_x0, pos_y1, pos_z0 );
            normalColorVerts [ qn4 + 1 ].Position = new Vector3 ( pos_x1, pos_y1, pos_z0 );
            normalColorVerts [ qn4 + 2 ].Position = new Vector3 ( pos_x0, pos_y0, pos_z0 );
            normalColorVerts [ qn4 + 3 ].Position = new Vector3 ( pos_x1, pos_y0, pos_z0 );
            break;

          case VertexKind.PositionColorTextureNormal :
            colorTextureNormalVerts [ qn4 + 0 ].Position = new Vector3 ( pos_x0, pos_y1, pos_z0 );
            colorTextureNormalVerts [ qn4 + 1 ].Position = new Vector3 ( pos_x1, pos_y1, pos_z0 );
            colorTextureNormalVerts [ qn4 + 2 ].Position = new Vector3 ( pos_x0, pos_y0, pos_z0 );
            colorTextureNormalVerts [ qn4 + 3 ].Position = new Vector3 ( pos_x1, pos_y0, pos_z0 );
            break;

          default :
            App.Log2.Error ( "Not supported for type: " + kind.ToString () );
            break;
        }
      }
      else
      {
        App.Log2.Error ( "Axis " + axis.ToString () + " not implemented." );
      }
    }

    //
    // Get ref to quad position block
    //
    public ref Vector3 GetVertexPositionRef ( int quad_num, int vertex_num, out bool success )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        success = false;
        // On failure this returns a reference to the batch's zero field, so check success before
        // writing through the result, or the write lands there instead of in a vertex.
        return ref zero;
      }

      if ( vertex_num < 0 || vertex_num >= 4 )
      {
        App.Log2.Error ( "Bad vertex num: " + vertex_num.ToString () );
        success = false;
        return ref zero;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        success = false;
        return ref zero;
      }

      // The reference points into the current vertex array, so writes through it change the quad
      // directly. A reference taken before Allocate replaces the arrays still points into the old
      // array and no longer affects drawing.
      var qn4 = quad_num * 4;

      switch ( kind )
      {
        case VertexKind.PositionColor :
          {
            success = true;
            return ref colorVerts [ qn4 + vertex_num ].Position;
          }

        case VertexKind.PositionNormalTexture :
          {
            success = true;
            return ref normalTextureVerts [ qn4 + vertex_num ].Position;
          }

        case VertexKind.PositionColorTexture :
          {
            success = true;
            return ref colorTextureVerts [ qn4 + vertex_num ].Position;
          }

        case VertexKind.PositionNormalColor :
          {
            success = true;
            return ref normalColorVerts [ qn4 + vertex_num ].Position;
          }

        case VertexKind.PositionColorTextureNormal :
          {
            success = true;
            return ref colorTextureNormalVerts [ qn4 + vertex_num ].Position;
          }

        default :
          success = false;
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          return ref zero;
      }
    }

    //
    // Set quad colours
    //
    public void SetQuadColourRgba ( int quad_num, in Engine.ColourRGBA col )
    {
      // Converts to Color and delegates, so the quad-number and setup checks in SetQuadColor
      // apply.
      this.SetQuadColor ( quad_num, new Color ( col.R, col.G, col.B, col.A ) );
    }

    public void SetQuadColourRgb ( int quad_num, in Engine.ColourRGB col )
    {
      // Alpha is fixed at 1.0f; only R, G and B come from the argument.
      this.SetQuadColor ( quad_num, new Color ( col.R, col.G, col.B, 1.0f ) );
    }

    //
    // Set quad colours
    //
    public void SetQuadColor ( int quad_num, in Color color )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      int qn4 = quad_num * 4;

      // Gives all four corners one colour. PositionNormalTexture has no colour field, so it falls
      // through to the error log.
      switch ( kind )
      {
        case VertexKind.PositionColor :
          colorVerts [ qn4 + 0 ].Color = color;
          colorVerts [ qn4 + 1 ].Color = color;
          colorVerts [ qn4 + 2 ].Color = color;
          colorVerts [ qn4 + 3 ].Color = color;
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4 + 0 ].Color = color;
          colorTextureVerts [ qn4 + 1 ].Color = color;
          colorTextureVerts [ qn4 + 2 ].Color = color;
          colorTextureVerts [ qn4 + 3 ].Color = color;
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts [ qn4 + 0 ].Color = color;
          normalColorVerts [ qn4 + 1 ].Color = color;
          normalColorVerts [ qn4 + 2 ].Color = color;
          normalColorVerts [ qn4 + 3 ].Color = color;
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4 + 0 ].Color = color;
          colorTextureNormalVerts [ qn4 + 1 ].Color = color;
          colorTextureNormalVerts [ qn4 + 2 ].Color = color;
          colorTextureNormalVerts [ qn4 + 3 ].Color = color;
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    //
    // Set vertex colour
    //
    public void SetVertexColor ( int quad_num, int vertex_num, in Color color )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( vertex_num < 0 || vertex_num >= 4 )
      {
        App.Log2.Error ( "Bad vertex num: " + vertex_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Same slot arithmetic as SetVertexPosition. Only layouts with a Color field accept it.
      var qn4v = quad_num * 4 + vertex_num;

      switch ( kind )
      {
        case VertexKind.PositionColor :
          colorVerts [ qn4v ].Color = color;
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4v ].Color = color;
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts [ qn4v ].Color = color;
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4v ].Color = color;
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    //
    // Set texture coords
    //
    public void SetQuadTexCoords ( int quad_num, in Engine.TexCoords tc )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      int qn4 = quad_num * 4;

      // Vertices 0 and 1 get TV2 and vertices 2 and 3 get TV1, matching the row order of
      // SetQuadCorners. With TU1 = 0, TU2 = 1, TV1 = 0 and TV2 = 1, vertex 0 maps to (0,1) and
      // vertex 3 to (1,0). PositionColor and PositionNormalColor have no texture coordinates and
      // only log.
      switch ( kind )
      {
        case VertexKind.PositionNormalTexture :
          normalTextureVerts [ qn4 + 0 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV2 );
          normalTextureVerts [ qn4 + 1 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV2 );
          normalTextureVerts [ qn4 + 2 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV1 );
          normalTextureVerts [ qn4 + 3 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV1 );
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4 + 0 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV2 );
          colorTextureVerts [ qn4 + 1 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV2 );
          colorTextureVerts [ qn4 + 2 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV1 );
          colorTextureVerts [ qn4 + 3 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV1 );
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4 + 0 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV2 );
          colorTextureNormalVerts [ qn4 + 1 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV2 );
          colorTextureNormalVerts [ qn4 + 2 ].TextureCoordinate = new Vector2 ( tc.TU1, tc.TV1 );
          colorTextureNormalVerts [ qn4 + 3 ].TextureCoordinate = new Vector2 ( tc.TU2, tc.TV1 );
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    //
    // Set texture coords of a single vertex
    //
    public void SetVertexTexCoord ( int quad_num, int vertex_num, in Vector2 tc )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( vertex_num < 0 || vertex_num >= 4 )
      {
        App.Log2.Error ( "Bad vertex num: " + vertex_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      // Writes a single corner, which lets a quad take a mapping that is not an axis-aligned
      // rectangle in texture space.
      var qn4v = quad_num * 4 + vertex_num;

      switch ( kind )
      {
        case VertexKind.PositionNormalTexture :
          normalTextureVerts [ qn4v ].TextureCoordinate = tc;
          break;

        case VertexKind.PositionColorTexture :
          colorTextureVerts [ qn4v ].TextureCoordinate = tc;
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4v ].TextureCoordinate = tc;
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    //
    // Set normals
    //
    public void SetQuadNormal ( int quad_num, in Vector3 normal )
    {
      if ( quad_num < 0 || quad_num >= quadCount )
      {
        App.Log2.Error ( "Bad quad num: " + quad_num.ToString () );
        return;
      }

      if ( indices == null )
      {
        App.Log2.ReportNotSetup ( null );
        return;
      }

      int qn4 = quad_num * 4;

      // One normal on all four corners shades the quad flat. Only layouts with a Normal field
      // accept it.
      switch ( kind )
      {
        case VertexKind.PositionNormalTexture :
          normalTextureVerts [ qn4 + 0 ].Normal = normal;
          normalTextureVerts [ qn4 + 1 ].Normal = normal;
          normalTextureVerts [ qn4 + 2 ].Normal = normal;
          normalTextureVerts [ qn4 + 3 ].Normal = normal;
          break;

        case VertexKind.PositionNormalColor :
          normalColorVerts [ qn4 + 0 ].Normal = normal;
          normalColorVerts [ qn4 + 1 ].Normal = normal;
          normalColorVerts [ qn4 + 2 ].Normal = normal;
          normalColorVerts [ qn4 + 3 ].Normal = normal;
          break;

        case VertexKind.PositionColorTextureNormal :
          colorTextureNormalVerts [ qn4 + 0 ].Normal = normal;
          colorTextureNormalVerts [ qn4 + 1 ].Normal = normal;
          colorTextureNormalVerts [ qn4 + 2 ].Normal = normal;
          colorTextureNormalVerts [ qn4 + 3 ].Normal = normal;
          break;

        default :
          App.Log2.Error ( "Not supported for type: " + kind.ToString () );
          break;
      }
    }

    /// <summary>
    /// Each call binds layout state, flushes the effect, draws once per pass, then undoes the
    /// layout state. All of it sits inside the try, so an exception is logged and does not reach
    /// the caller.
    /// </summary>
    public void Draw ()
    {
      // If the effect (shader) hasn't been loaded we can't draw yet.
      if ( renderer.lightingEffect == null || indices == null )
      {
        return;
      }

      try
      {
        // PositionNormalTexture vertices carry no colour, so vertex colouring is switched off on
        // the shared lighting effect here and switched back on after the passes. For textured
        // layouts, a set texture is bound here and cleared afterwards, so later draws on the
        // renderer do not inherit it.
        switch ( kind )
        {
          case VertexKind.PositionNormalTexture :
            renderer.lightingEffect.SetVertexColourEnabled ( false );

            if ( texture != null )
            {
              renderer.SetTexture ( texture.Texture () );
            }

            break;

          case VertexKind.PositionColorTexture :
            if ( texture != null )
            {
              renderer.SetTexture ( texture.Texture () );
            }

            break;

          case VertexKind.PositionColorTextureNormal :
            if ( texture != null )
            {
              renderer.SetTexture ( texture.Texture () );
            }

            break;

          case VertexKind.PositionColor :
            break;

          case VertexKind.PositionNormalColor :
            break;

          default :
            App.Log2.Warn ( "Not implemented yet." );
            break;
        }

        // Runs after the texture and vertex-colour settings above and before any pass is applied.
        this.app.SceneRenderer.FlushEffect ();

        foreach ( var pass in renderer.lightingEffect.CurrentTechnique.Passes )
        {
          pass.Apply ();

          switch ( kind )
          {
            case VertexKind.PositionColor :
              // Every pass submits the whole CPU-side vertex array and all primitiveCount
              // triangles; the class keeps no vertex or index buffer on the device between draws.
              app.GraphicsDevice.DrawUserIndexedPrimitives ( PrimitiveType.TriangleList, colorVerts, 0, colorVerts.Length, indices, 0, primitiveCount );
              break;

            case VertexKind.PositionNormalTexture :
              app.GraphicsDevice.DrawUserIndexedPrimitives ( PrimitiveType.TriangleList, normalTextureVerts, 0, normalTextureVerts.Length, indices, 0, primitiveCount );
              break;

            case VertexKind.PositionColorTexture :
              app.GraphicsDevice.DrawUserIndexedPrimitives ( PrimitiveType.TriangleList, colorTextureVerts, 0, colorTextureVerts.Length, indices, 0, primitiveCount );
              break;

            case VertexKind.PositionNormalColor :
              app.GraphicsDevice.DrawUserIndexedPrimitives ( PrimitiveType.TriangleList, normalColorVerts, 0, normalColorVerts.Length, indices, 0, primitiveCount );
              break;

            case VertexKind.PositionColorTextureNormal :
              app.GraphicsDevice.DrawUserIndexedPrimitives ( PrimitiveType.TriangleList, colorTextureNormalVerts, 0, colorTextureNormalVerts.Length, indices, 0, primitiveCount );
              break;

            default :
              App.Log2.Error ( "Not supported for type: " + kind.ToString () );
              break;
          }
        }

        // Restores state only for the layouts that changed it in the first switch.
        switch ( kind )
        {
          case VertexKind.PositionNormalTexture :
            renderer.lightingEffect.SetVertexColourEnabled ( true );

            if ( texture != null )
            {
              renderer.ClearTexture ();
            }

            break;

          case VertexKind.PositionColorTexture :
            if ( texture != null )
            {
              renderer.ClearTexture ();
            }

            break;

          case VertexKind.PositionColorTextureNormal :
            if ( texture != null )
            {
              renderer.ClearTexture ();
            }

            break;
        }
      }
      catch ( Exception exception )
      {
        App.Log2.LogException ( exception, null );
      }
    }

    //
    // Cleanup
    //
    public void ReleaseBuffers ()
    {
      // quadCount is left as it is. A null indices is what the setters and Draw test to detect
      // missing buffers.
      indices = null;
      primitiveCount = 0;

      colorVerts = null;
      normalTextureVerts = null;
      colorTextureVerts = null;
      colorTextureNormalVerts = null;
    }

    public QuadBatch.VertexKind GetKind ()
    {
      return this.kind;
    }

    public ManagedTexture GetTexture ()
    {
      return this.texture;
    }

    public void SetTexture ( ManagedTexture new_texture )
    {
      // Takes effect at the next Draw, which reads the field on every call; null means no texture
      // is bound.
      this.texture = new_texture;
    }

    private App.AppGame app;
    /// <summary>
    /// Used only by SetQuadBounds to convert corner points before unprojection.
    /// </summary>
    private ScreenScaler scaler;
    /// <summary>
    /// Supplies the lighting effect, texture binding and viewport projection used by Draw and
    /// SetQuadBounds.
    /// </summary>
    private App.SpriteRenderer renderer;
    private VertexKind     kind;
    private ManagedTexture texture;

    /// <summary>
    /// Number of quads the arrays hold, set by Allocate; every quad_num check tests against it.
    /// </summary>
    private short   quadCount;
    private short [] indices;
    /// <summary>
    /// Triangle count passed to each draw call: two per allocated quad.
    /// </summary>
    private int     primitiveCount;

    /// <summary>
    /// Only the array for kind is ever allocated, because kind has no setter.
    /// </summary>
    private VertexPositionColor [] colorVerts;
    private VertexPositionNormalTexture [] normalTextureVerts;
    private VertexPositionColorTexture [] colorTextureVerts;
    private VertexPositionNormalColor [] normalColorVerts;
    private PositionColorTextureNormalVertex [] colorTextureNormalVerts;

    // Zero
    private Vector3 zero = Vector3.Zero;
  }

}
