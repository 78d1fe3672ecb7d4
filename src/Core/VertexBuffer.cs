/*
 * Holds a triangle list in one of six vertex formats and draws it with the scene renderer's
 * lighting effect. The constructor fixes the format and calls Build, which allocates three
 * vertices and three short indices per triangle. The per-triangle setters then fill positions,
 * colours, texture coordinates or normals, and Draw binds any texture, applies each effect pass
 * and submits the arrays. Only the array matching the kind can hold vertices, so every setter and
 * Draw switch on the kind. Build or Clear must run before the setters, and both discard earlier
 * data.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Engine;

namespace Core
{
	public class VertexBuffer
	{
		/// <summary>
		/// Source of the graphics device, viewport manager, scaler and renderer; the device may be
		/// null, and AddTriangle builds a viewport from the base size in that case.
		/// </summary>
		App.AppGame game;
		public bool IsBuilt() { return built; }
		/// <summary>
		/// True only after Build allocated at least one triangle; Clear and an empty Build both
		/// leave it false.
		/// </summary>
		private bool built;
		private VertexPositionNormalColor[] normalColorVertices;
		private VertexPositionColor[] colorVertices;
		private VertexPositionTexture[] textureVertices;
		private VertexPositionColorTexture[] colorTextureVertices;
		private VertexPositionNormalTexture[] normalTextureVertices;
		private PositionColorTextureNormalVertex[] normalColorTextureVertices;
		/// <summary>
		/// Null after Clear or a rejected Build; the setters treat null as not set up, and Draw
		/// returns without drawing.
		/// </summary>
		private short[] indices;
		public VertexBuffer.VertexKind GetVertexKind() { return kind; }
		/// <summary>
		/// Fixed at construction; Build uses it to pick the one vertex array it allocates.
		/// </summary>
		private VertexBuffer.VertexKind kind;
		private ScreenScaler scaler;
		private App.SpriteRenderer renderer;
		/// <summary>
		/// Bound by Draw only for the four texture-carrying kinds; when it is null, nothing is
		/// bound or cleared.
		/// </summary>
		private ManagedTexture texture;
		public ManagedTexture GetRenderState() { return texture; }
		public void SetRenderState(ManagedTexture e) { texture = e; }
		/// <summary>
		/// Number of triangles allocated by the last successful Build; the setters reject triangle
		/// numbers outside 0 to triangleCount - 1.
		/// </summary>
		private short triangleCount;
		/// <summary>
		/// The scaler and renderer are fetched once here, so the game must already provide them.
		/// Build's result is not checked, so a rejected count leaves a cleared, unbuilt buffer.
		/// </summary>
		public VertexBuffer(App.AppGame e, VertexBuffer.VertexKind f, short g, ManagedTexture h = null)
		{
			game = e;
			built = false;
			kind = f;
			texture = h;
			triangleCount = (short)0;
			scaler = game.GetGameData();
			renderer = game.GetSceneRenderer();
			Build(g);
		}
		/// <summary>
		/// Clear only drops array references and resets counters; this class owns no device
		/// resources of its own.
		/// </summary>
		~VertexBuffer() {
			Clear();
		}
		public bool Build(short e)
		{
			Clear();
			// A zero or negative count makes every array empty rather than null, so Draw sees
			// Length 0 and returns, and every setter rejects any triangle number. It reports
			// success but leaves IsBuilt false.
			if (e <= (short)0) {
				triangleCount = (short)0;
				indices = new short[0];
				colorVertices = new VertexPositionColor[0];
				textureVertices = new VertexPositionTexture[0];
				colorTextureVertices = new VertexPositionColorTexture[0];
				normalTextureVertices = new VertexPositionNormalTexture[0];
				normalColorVertices = new VertexPositionNormalColor[0];
				normalColorTextureVertices = new PositionColorTextureNormalVertex[0];
				built = false;
				return true;
			}
			// Runs after Clear, so a rejected count leaves all arrays null. The largest accepted
			// count, 10921, needs 32763 indices whose highest value, 32762, fits in a short.
			if (e >= (short)10922) {
				App.Log2.Error("Too many triangles");
				return false;
			}
			// Only this kind's array is allocated; the others stay null from Clear. Kind None
			// reaches the else branch and fails, also leaving the buffer cleared.
			if (kind == VertexBuffer.VertexKind.PositionColor) {
				colorVertices = new VertexPositionColor[3 * e];
			} else if (kind == VertexBuffer.VertexKind.PositionTexture) {
				textureVertices = new VertexPositionTexture[3 * e];
			} else if (kind == VertexBuffer.VertexKind.PositionColorTexture) {
				colorTextureVertices = new VertexPositionColorTexture[3 * e];
			} else if (kind == VertexBuffer.VertexKind.PositionNormalTexture) {
				normalTextureVertices = new VertexPositionNormalTexture[3 * e];
			} else if (kind == VertexBuffer.VertexKind.PositionNormalColor) {
				normalColorVertices = new VertexPositionNormalColor[3 * e];
			} else if (kind == VertexBuffer.VertexKind.PositionNormalColorTexture) {
				normalColorTextureVertices = new PositionColorTextureNormalVertex[3 * e];
			} else {
				App.Log2.ReportNotImplemented(null);
				return false;
			}
			indices = new short[3 * e];
			// Triangle n owns vertex slots 3n to 3n+2 and is indexed as 3n, 3n+2, 3n+1; for n = 1
			// that is 3, 5, 4. The setters store the second point in slot 3n+2 and the third in
			// 3n+1, so drawing meets the points in the order they were passed.
			for (short num = (short)0; num < e; num = (short)((int)num + 1)) {
				int num2 = (int)num * 3;
				indices[num2] = (short)(3 * (int)num);
				indices[num2 + 1] = (short)(2 + 3 * (int)num);
				indices[num2 + 2] = (short)(1 + 3 * (int)num);
			}
			triangleCount = e;
			built = true;
			return true;
		}
		public short GetTriangleCount() { return triangleCount; }
		public bool HasTriangles() { return triangleCount > (short)0; }
		/// <summary>
		/// Returns false only when the count reaches the same limit that Build rejects.
		/// </summary>
		public bool Validate()
		{
			if (triangleCount >= (short)10922) {
				App.Log2.Error("Too many triangles");
				return false;
			}
			App.Log2.ReportNotImplemented(null);
			return true;
		}
		/// <summary>
		/// Converts three points and writes them as triangle e's positions. Each point first goes
		/// through the scaler's ToBaseVector3. The result is then read as viewport pixel
		/// coordinates and unprojected with identity matrices, which maps it into the -1 to 1 range
		/// with y flipped; for example, x = 400 in an 800-wide viewport at X 0 becomes 0.
		/// </summary>
		public void AddTriangle(int e, in Vector3 a, in Vector3 b, in Vector3 c)
		{
			Vector3 vector = scaler.ToBaseVector3(a);
			Vector3 vector2 = scaler.ToBaseVector3(b);
			Vector3 vector3 = scaler.ToBaseVector3(c);
			// With no device, or with the renderer's viewport at its default, the scaled point
			// goes straight to Unproject. Without a device, the viewport is sized from the
			// viewport manager's base size.
			if (game.GraphicsDevice == null || renderer.IsViewportDefault()) {
				Viewport viewport;
				if (game.GraphicsDevice != null) {
					viewport = game.GraphicsDevice.Viewport;
				} else {
					viewport = new Viewport(0, 0, game.ViewportManager.BaseSize().W, game.ViewportManager.BaseSize().H);
				}
				Vector3 vector4 = viewport.Unproject(vector, Matrix.Identity, Matrix.Identity, Matrix.Identity);
				Vector3 vector5 = viewport.Unproject(vector2, Matrix.Identity, Matrix.Identity, Matrix.Identity);
				Vector3 vector6 = viewport.Unproject(vector3, Matrix.Identity, Matrix.Identity, Matrix.Identity);
				SetTrianglePositions(e, in vector4, in vector5, in vector6);
				return;
			}
			// Otherwise the renderer first projects each point into the device viewport, and the
			// result is unprojected the same way.
			Viewport viewport2;
			if (game.GraphicsDevice != null) {
				viewport2 = game.GraphicsDevice.Viewport;
			} else {
				viewport2 = new Viewport(0, 0, game.ViewportManager.BaseSize().W, game.ViewportManager.BaseSize().H);
			}
			Vector3 vector7 = renderer.ProjectToViewport(in viewport2, in vector);
			Vector3 vector8 = renderer.ProjectToViewport(in viewport2, in vector2);
			Vector3 vector9 = renderer.ProjectToViewport(in viewport2, in vector3);
			Vector3 vector10 = viewport2.Unproject(vector7, Matrix.Identity, Matrix.Identity, Matrix.Identity);
			Vector3 vector11 = viewport2.Unproject(vector8, Matrix.Identity, Matrix.Identity, Matrix.Identity);
			Vector3 vector12 = viewport2.Unproject(vector9, Matrix.Identity, Matrix.Identity, Matrix.Identity);
			SetTrianglePositions(e, in vector10, in vector11, in vector12);
		}
		/// <summary>
		/// The nine floats are read as three x, y, z points, in order.
		/// </summary>
		public void AddTriangleCoordinates(int e, float f, float g, float h, float i, float j, float k, float l, float m, float n)
		{
			AddTriangle(e,
				new Vector3(f, g, h),
				new Vector3(i, j, k),
				new Vector3(l, m, n)
			);
		}
		/// <summary>
		/// Stores the points exactly as given, without the scaling and unprojection that
		/// AddTriangle applies. An out-of-range triangle number or a buffer without indices is
		/// logged and ignored.
		/// </summary>
		public void SetTrianglePositions(int e, in Vector3 a, in Vector3 b, in Vector3 c)
		{
			if (e < 0 || e >= (int)triangleCount) {
				App.Log2.Error("Bad triangle num: " + e.ToString());
				return;
			}
			if (indices == null) {
				App.Log2.ReportNotSetup(null);
				return;
			}
			// The second point goes to slot num+2 and the third to num+1, matching the index order
			// that Build wrote.
			int num = e * 3;
			switch (kind) {
				case VertexBuffer.VertexKind.PositionColor: {
					colorVertices[num].Position = a;
					colorVertices[num + 2].Position = b;
					colorVertices[num + 1].Position = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionTexture: {
					textureVertices[num].Position = a;
					textureVertices[num + 2].Position = b;
					textureVertices[num + 1].Position = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionColorTexture: {
					colorTextureVertices[num].Position = a;
					colorTextureVertices[num + 2].Position = b;
					colorTextureVertices[num + 1].Position = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalTexture: {
					normalTextureVertices[num].Position = a;
					normalTextureVertices[num + 2].Position = b;
					normalTextureVertices[num + 1].Position = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColor: {
					normalColorVertices[num].Position = a;
					normalColorVertices[num + 2].Position = b;
					normalColorVertices[num + 1].Position = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColorTexture: {
					normalColorTextureVertices[num].Position = a;
					normalColorTextureVertices[num + 2].Position = b;
					normalColorTextureVertices[num + 1].Position = c;
					break;
				}
				default: {
					App.Log2.Error("Not supported for type: " + kind.ToString());
					break;
				}
			}
		}
		/// <summary>
		/// Sets all three positions of triangle e, not a single vertex, from nine floats read as
		/// three x, y, z points, with no conversion.
		/// </summary>
		public void SetVertex(int e, float f, float g, float h, float i, float j, float k, float l, float m, float n)
		{
			SetTrianglePositions(e,
				new Vector3(f, g, h),
				new Vector3(i, j, k),
				new Vector3(l, m, n)
			);
		}
		/// <summary>
		/// Gives all three vertices of triangle e the same colour; kinds without a colour channel
		/// log an error and change nothing.
		/// </summary>
		public void SetTriangleColour(int e, in ColourRGBA col)
		{
			if (e < 0 || e >= (int)triangleCount) {
				App.Log2.Error("Bad triangle num: " + e.ToString());
				return;
			}
			if (indices == null) {
				App.Log2.ReportNotSetup(null);
				return;
			}
			int num = e * 3;
			Color color = new Color(col.R, col.G, col.B, col.A);
			switch (kind)
			{
				case VertexBuffer.VertexKind.PositionColor: {
					colorVertices[num].Color = color;
					colorVertices[num + 1].Color = color;
					colorVertices[num + 2].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionColorTexture: {
					colorTextureVertices[num].Color = color;
					colorTextureVertices[num + 1].Color = color;
					colorTextureVertices[num + 2].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColor: {
					normalColorVertices[num].Color = color;
					normalColorVertices[num + 1].Color = color;
					normalColorVertices[num + 2].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColorTexture: {
					normalColorTextureVertices[num].Color = color;
					normalColorTextureVertices[num + 1].Color = color;
					normalColorTextureVertices[num + 2].Color = color;
					break;
				}
				default: {
					App.Log2.Error("Not applicable for type: " + kind.ToString());
					break;
				}
			}
		}
		/// <summary>
		/// Wraps the RGB colour in a ColourRGBA built with 1f and forwards it.
		/// </summary>
		public void SetTriangleColourRgb(int e, in ColourRGB col)
		{
			SetTriangleColour(e, new ColourRGBA(in col, 1f));
		}
		/// <summary>
		/// Colours one stored slot of triangle e. f is the slot, 0 to 2, not the order the points
		/// were passed, so slot 1 holds the third position and slot 2 the second.
		/// </summary>
		public void SetRGB(int e, sbyte f, in ColourRGBA col)
		{
			if (e < 0 || e >= (int)triangleCount) {
				App.Log2.Error("Bad triangle num: " + e.ToString());
				return;
			}
			if (f < 0 || f >= 3) {
				App.Log2.Error("Bad vertex num: " + f.ToString());
				return;
			}
			if (indices == null) {
				App.Log2.ReportNotSetup(null);
				return;
			}
			// For example, e = 2 and f = 1 select slot 7.
			int num = e * 3 + (int)f;
			Color color = new Color(col.R, col.G, col.B, col.A);
			switch (kind)
			{
				case VertexBuffer.VertexKind.PositionColor: {
					colorVertices[num].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionColorTexture: {
					colorTextureVertices[num].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColor: {
					normalColorVertices[num].Color = color;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColorTexture: {
					normalColorTextureVertices[num].Color = color;
					break;
				}
				default: {
					App.Log2.Error("Not applicable for type: " + kind.ToString());
					break;
				}
			}
		}
		public void SetVertexColourRgb(int e, sbyte f, in ColourRGB col)
		{
			SetRGB(e, f, new ColourRGBA(in col, 1f));
		}
		/// <summary>
		/// Uses the same slot order as positions, so f, g and h pair with the first, second and
		/// third points given to SetTrianglePositions.
		/// </summary>
		public void SetTriangleTextureCoordinates(int e, Vector2 f, Vector2 g, Vector2 h) {
			if (e < 0 || e >= (int)triangleCount) {
				App.Log2.Error("Bad triangle num: " + e.ToString());
				return;
			}
			if (indices == null) {
				App.Log2.ReportNotSetup(null);
				return;
			}
			int num = e * 3;
			switch (kind)
			{
				case VertexBuffer.VertexKind.PositionTexture: {
					textureVertices[num].TextureCoordinate = f;
					textureVertices[num + 2].TextureCoordinate = g;
					textureVertices[num + 1].TextureCoordinate = h;
					break;
				}
				case VertexBuffer.VertexKind.PositionColorTexture: {
					colorTextureVertices[num].TextureCoordinate = f;
					colorTextureVertices[num + 2].TextureCoordinate = g;
					colorTextureVertices[num + 1].TextureCoordinate = h;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalTexture: {
					normalTextureVertices[num].TextureCoordinate = f;
					normalTextureVertices[num + 2].TextureCoordinate = g;
					normalTextureVertices[num + 1].TextureCoordinate = h;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColorTexture: {
					normalColorTextureVertices[num].TextureCoordinate = f;
					normalColorTextureVertices[num + 2].TextureCoordinate = g;
					normalColorTextureVertices[num + 1].TextureCoordinate = h;
					break;
				}
				default: {
					App.Log2.Error("Not applicable for type: " + kind.ToString());
					break;
				}
			}
		}
		/// <summary>
		/// The six floats are read as three u, v pairs.
		/// </summary>
		public void SetUV(int e, float f, float g, float h, float i, float j, float k)
		{
			SetTriangleTextureCoordinates(e, new Vector2(f, g), new Vector2(h, i), new Vector2(j, k));
		}
		/// <summary>
		/// Same slot order as positions; only the three kinds that carry normals accept them.
		/// </summary>
		public void SetTriangleNormals(int e, in Vector3 a, in Vector3 b, in Vector3 c)
		{
			if (e < 0 || e >= (int)triangleCount) {
				App.Log2.Error("Bad triangle num: " + e.ToString());
				return;
			}
			if (indices == null) {
				App.Log2.ReportNotSetup(null);
				return;
			}
			int num = e * 3;
			switch (kind)
			{
				case VertexBuffer.VertexKind.PositionNormalTexture: {
					normalTextureVertices[num].Normal = a;
					normalTextureVertices[num + 2].Normal = b;
					normalTextureVertices[num + 1].Normal = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColor: {
					normalColorVertices[num].Normal = a;
					normalColorVertices[num + 2].Normal = b;
					normalColorVertices[num + 1].Normal = c;
					break;
				}
				case VertexBuffer.VertexKind.PositionNormalColorTexture: {
					normalColorTextureVertices[num].Normal = a;
					normalColorTextureVertices[num + 2].Normal = b;
					normalColorTextureVertices[num + 1].Normal = c;
					break;
				}
				default: {
					App.Log2.Error("Not applicable for type: " + kind.ToString());
					break;
				}
			}
		}
		/// <summary>
		/// Works in three phases: set per-kind effect state, draw once per technique pass, then
		/// undo that state. Nothing happens without a lighting effect or when the buffer is cleared
		/// or empty.
		/// </summary>
		public void Draw()
		{
			if (renderer.lightingEffect == null || indices == null || indices.Length == 0) {
				return;
			}
			try {
				VertexBuffer.VertexKind bkt = kind;
				switch (bkt)
				{
					// Formats without a colour channel turn vertex colour off for the draw, and it
					// is switched back on afterwards.
					case VertexBuffer.VertexKind.PositionTexture: {
						if (texture != null) {
							renderer.SetTexture(texture.Texture());
						}
						renderer.lightingEffect.SetVertexColourEnabled(false);
						break;
					}
					case VertexBuffer.VertexKind.PositionColorTexture: {
						if (texture != null) {
							renderer.SetTexture(texture.Texture());
						}
						break;
					}
					case VertexBuffer.VertexKind.PositionNormalTexture: {
						if (texture != null) {
							renderer.SetTexture(texture.Texture());
						}
						renderer.lightingEffect.SetVertexColourEnabled(false);
						break;
					}
					case VertexBuffer.VertexKind.PositionNormalColorTexture: {
						if (texture != null) {
							renderer.SetTexture(texture.Texture());
						}
						break;
					}
				}
				// Called after the texture and vertex-colour settings change and before any pass
				// is applied.
				renderer.FlushEffect();
				foreach (EffectPass current in renderer.lightingEffect.CurrentTechnique.Passes) {
					current.Apply();
					bkt = kind;
					switch (bkt)
					{
						case VertexBuffer.VertexKind.PositionColor: {
							// The primitive count, indices.Length / 3, equals triangleCount after
							// a successful Build.
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, colorVertices, 0, colorVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						case VertexBuffer.VertexKind.PositionTexture: {
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, textureVertices, 0, textureVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						case VertexBuffer.VertexKind.PositionColorTexture: {
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, colorTextureVertices, 0, colorTextureVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						case VertexBuffer.VertexKind.PositionNormalTexture: {
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, normalTextureVertices, 0, normalTextureVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						case VertexBuffer.VertexKind.PositionNormalColor: {
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, normalColorVertices, 0, normalColorVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						case VertexBuffer.VertexKind.PositionNormalColorTexture: {
							game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, normalColorTextureVertices, 0, normalColorTextureVertices.Length, indices, 0, indices.Length / 3);
							break;
						}
						default: {
							App.Log2.Error("Not implemented for type: " + kind.ToString());
							break;
						}
					}
				}
				// Restores the state set before drawing: the texture is cleared only if one was
				// bound, and vertex colour is re-enabled for the two kinds that disabled it.
				bkt = kind;
				switch (bkt)
				{
					case VertexBuffer.VertexKind.PositionTexture: {
						if (texture != null) {
							renderer.ClearTexture();
						}
						renderer.lightingEffect.SetVertexColourEnabled(true);
						break;
					}
					case VertexBuffer.VertexKind.PositionColorTexture: {
						if (texture != null) {
							renderer.ClearTexture();
						}
						break;
					}
					case VertexBuffer.VertexKind.PositionNormalTexture: {
						if (texture != null) {
							renderer.ClearTexture();
						}
						renderer.lightingEffect.SetVertexColourEnabled(true);
						break;
					}
					case VertexBuffer.VertexKind.PositionNormalColorTexture: {
						if (texture != null) {
							renderer.ClearTexture();
						}
						break;
					}
				}
			} catch (Exception e) {
				// Exceptions from the renderer or device are logged here and do not reach the
				// caller.
				App.Log2.LogException(e, null);
			}
		}
		/// <summary>
		/// Leaves indices null, so the setters report not set up until Build runs again.
		/// </summary>
		public void Clear()
		{
			indices = null;
			colorVertices = null;
			textureVertices = null;
			colorTextureVertices = null;
			normalTextureVertices = null;
			normalColorVertices = null;
			normalColorTextureVertices = null;
			triangleCount = (short)0;
			built = false;
		}
		/// <summary>
		/// None has no vertex array, and Build rejects it.
		/// </summary>
		public enum VertexKind
		{
			None,
			PositionColor,
			PositionTexture,
			PositionNormalTexture,
			PositionColorTexture,
			PositionNormalColor,
			PositionNormalColorTexture
		}
	}
}
