/*
 * Holds a model as an array of parts, each with a material, an optional texture and flat triangle
 * arrays, plus one vertex buffer per part for drawing. LoadFromFile clears everything, lets a
 * MeshLoader fill the parts, then copies each part's triangles into a buffer, choosing a textured
 * or untextured vertex layout. Textures can be swapped per part afterwards as long as the part and
 * its buffer agree on the current one. ReleaseResources tears down buffers, geometry and textures
 * in that order and also runs from the finalizer.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using App;

namespace Core
{
	public class XModel
	{
		internal AppGame game = null;

		/// <summary>
		/// Lighting colours for a part; only Diffuse is copied into the vertex buffers here.
		/// </summary>
		public struct PartMaterial
		{
			public Engine.ColourRGBA Ambient;

			public Engine.ColourRGBA Diffuse;

			public Engine.ColourRGBA Specular;

			public float Shininess;

			public Engine.ColourRGBA Emissive;
		}

		/// <summary>
		/// Geometry is stored per face, not per indexed vertex: positions and normals hold 9 floats
		/// per triangle and texCoords 6, which is how LoadFromFile reads them.
		/// </summary>
		public class ModelPart
		{
			public XModel.PartMaterial colour;

			public int TextureIndex;

			public ManagedTexture texture;

			public bool isVisible;

			public int flags;

			public float[] positions = null;

			public float[] normals = null;

			public float[] texCoords = null;

			public int faceCount = 0;

			/// <summary>
			/// -1 marks a part with no texture slot; LoadFromFile builds no buffer for such parts.
			/// </summary>
			public ModelPart() { this.TextureIndex = -1; }
		}

		public delegate string NameResolver(XModel model, int part, string folder, string name);

		public delegate void BoundsHandler(Vector3 min, Vector3 max, float first, float second);

		public struct LoadOptions
		{
			public bool useBounds;

			public Engine.BVector3d minBounds;

			public Engine.BVector3d maxBounds;

			public bool flipX;

			public Vector3 offset;

			public bool flipZ;

			public bool flipY;

			public bool flat;

			public bool smooth;

			public bool invert;
		}

		public struct PartMesh
		{
			public VertexBuffer mesh;
		}

		public delegate bool PartFilter(int part);

		public const int NoIndex = -9999;

		internal static readonly int DefaultCapacity = 10;

		internal XModel.ModelPart[] parts = null;

		private MeshLoader loader = null;

		private XModel.BoundsHandler boundsHandler = null;

		/// <summary>
		/// Parallel to parts: entry i is the buffer for part i, null when that part had no drawable
		/// geometry.
		/// </summary>
		private XModel.PartMesh[] meshes = null;

		public XModel(AppGame game) { this.game = game; this.loader = null; this.meshes = null; this.ClearBoundsCallback(); }

		/// <summary>
		/// Releases buffers and textures if the owner never called ReleaseResources.
		/// </summary>
		~XModel() { this.ReleaseResources(); }

		public bool ValidateMaterial(string name, int index)
		{
			if (this.parts == null) { Log2.Error("Parts are not created."); return false; }
			if (index < 0 || index >= this.parts.Length) { Log2.Error("XFile only has " + this.parts.Length.ToString() + " materials (num = " + index.ToString() + ")."); return false; }
			return true;
		}

		/// <summary>
		/// Resets the geometry of every part, keeping materials and textures; false when there are
		/// no parts or any reset fails.
		/// </summary>
		public bool ValidateAllParts()
		{
			if (this.parts == null) return false;
			bool result = true;
			for (int i = 0; i < this.parts.Length; i++) { if (!this.ResetPart(i)) result = false; }
			return result;
		}

		/// <summary>
		/// Drops only the triangle arrays and face count; the material and texture stay on the
		/// part.
		/// </summary>
		public bool ResetPart(int index)
		{
			if (this.parts == null) { Log2.Error("No parts."); return false; }
			if (index < 0 || index >= this.parts.Length) { Log2.Error("Bad part num " + index.ToString() + " (" + this.parts.Length.ToString() + ")."); return false; }
			XModel.ModelPart part = this.parts[index];
			part.positions = null;
			part.normals = null;
			part.texCoords = null;
			part.faceCount = 0;
			return true;
		}

		public void ClearBoundsCallback() { this.boundsHandler = null; }
		public void SetBoundsCallback(XModel.BoundsHandler handler) { this.boundsHandler = handler; }

		public bool LoadFromFile(string folder, string fileName, Vector3 position, XModel.LoadOptions options, bool flag, ManagedTexture.TextureAlphaMode alphaMode, XModel.NameResolver resolver)
		{
			if (StringExtensions.IsNullOrEmpty(fileName)) { Log2.Error("No file name"); return false; }
			int folderLength = 0;
			if (folder != null) folderLength = folder.Length;
			// The combined length does not count the slash added below.
			if (folderLength + fileName.Length > 511) { Log2.Error("Invalid file name <" + folder + "><" + fileName + ">"); return false; }
			string path = "";
			if (folder != null) path = folder + "/" + fileName; else path = fileName;
			// Starts from an empty model, so a failed load leaves no old parts behind.
			this.ReleaseResources();
			this.parts = null;
			this.loader = null;
			this.loader = new MeshLoader();
			// The loader fills this.parts through the passed model; a false result returns before
			// any buffer is built.
			if (!this.loader.LoadModel(this, path, folder, position, options, flag, alphaMode, resolver)) { Log2.Error("Failed to parse the xfile"); return false; }
			if (this.parts.Length < 1) { Log2.Error("No parts."); this.ReleaseResources(); return false; }
			// The array below replaces any existing buffers without clearing them, so existing
			// ones abort the load.
			if (this.meshes != null && this.meshes.Length > 0) { Log2.Error("Extras already set."); this.ReleaseResources(); return false; }
			this.meshes = new XModel.PartMesh[this.parts.Length];
			for (int index = 0; index < this.parts.Length; index++)
			{
				XModel.ModelPart part = this.parts[index];
				// Face counts are cast to short below, so 32767 or more aborts the whole load and
				// releases what was built.
				if (part.faceCount >= 32767) { Log2.Error("Too many faces."); this.ReleaseResources(); return false; }
				// Parts without faces, positions or normals keep a null buffer and are skipped
				// when drawing.
				if (part.faceCount > 0 && part.positions != null && part.normals != null)
				{
					ref XModel.PartMesh entry = ref this.meshes[index];
					int face;
					// The textured layout needs a texture slot, a loaded texture and coordinates;
					// a slot alone gives a coloured layout that still carries part.texture, which
					// may be null.
					if (part.TextureIndex >= 0 && part.texture != null && part.texCoords != null)
					{
						entry.mesh = new VertexBuffer(this.game, VertexBuffer.VertexKind.PositionNormalColorTexture, (short)part.faceCount, part.texture);
						for (face = 0; face < part.faceCount; face++)
						{
							// Face 2 reads positions and normals 18 to 26, and texture coordinates
							// 12 to 17.
							int vertex = face * 9;
							entry.mesh.SetTrianglePositions(face, new Vector3((float)part.positions[vertex + 0 + 0], part.positions[vertex + 0 + 1], part.positions[vertex + 0 + 2]), new Vector3((float)part.positions[vertex + 3 + 0], part.positions[vertex + 3 + 1], part.positions[vertex + 3 + 2]), new Vector3((float)part.positions[vertex + 6 + 0], part.positions[vertex + 6 + 1], part.positions[vertex + 6 + 2]));
							entry.mesh.SetTriangleNormals(face, new Vector3((float)part.normals[vertex + 0 + 0], part.normals[vertex + 0 + 1], part.normals[vertex + 0 + 2]), new Vector3((float)part.normals[vertex + 3 + 0], part.normals[vertex + 3 + 1], part.normals[vertex + 3 + 2]), new Vector3((float)part.normals[vertex + 6 + 0], part.normals[vertex + 6 + 1], part.normals[vertex + 6 + 2]));
							int uv = face * 6;
							entry.mesh.SetTriangleTextureCoordinates(face, new Vector2((float)part.texCoords[uv + 0 + 0], part.texCoords[uv + 0 + 1]), new Vector2((float)part.texCoords[uv + 2 + 0], part.texCoords[uv + 2 + 1]), new Vector2((float)part.texCoords[uv + 4 + 0], part.texCoords[uv + 4 + 1]));
							entry.mesh.SetTriangleColour(face, part.colour.Diffuse);
						}
					}
					else if (part.TextureIndex >= 0)
					{
						entry.mesh = new VertexBuffer(this.game, VertexBuffer.VertexKind.PositionNormalColor, (short)part.faceCount, part.texture);
						for (face = 0; face < part.faceCount; face++)
						{
							int vertex = face * 9;
							entry.mesh.SetTrianglePositions(face, new Vector3((float)part.positions[vertex + 0 + 0], part.positions[vertex + 0 + 1], part.positions[vertex + 0 + 2]), new Vector3((float)part.positions[vertex + 3 + 0], part.positions[vertex + 3 + 1], part.positions[vertex + 3 + 2]), new Vector3((float)part.positions[vertex + 6 + 0], part.positions[vertex + 6 + 1], part.positions[vertex + 6 + 2]));
							entry.mesh.SetTriangleNormals(face, new Vector3((float)part.normals[vertex + 0 + 0], part.normals[vertex + 0 + 1], part.normals[vertex + 0 + 2]), new Vector3((float)part.normals[vertex + 3 + 0], part.normals[vertex + 3 + 1], part.normals[vertex + 3 + 2]), new Vector3((float)part.normals[vertex + 6 + 0], part.normals[vertex + 6 + 1], part.normals[vertex + 6 + 2]));
							entry.mesh.SetTriangleColour(face, part.colour.Diffuse);
						}
					}
					else Log2.ReportNotImplemented(null);
				}
			}
			// The loader is only needed while parsing and is dropped after a successful load.
			this.loader = null;
			return true;
		}

		/// <summary>
		/// Applies the same file to every part and carries on after a failure, returning false if
		/// any part failed.
		/// </summary>
		public bool LoadAllTextures(string fileName, bool flag, ManagedTexture.TextureAlphaMode alphaMode, bool skipUntextured)
		{
			bool result = true;
			for (int i = 0; i < this.parts.Length; i++) { if (!this.LoadTexture(i, fileName, flag, alphaMode, skipUntextured)) result = false; }
			return result;
		}

		public bool LoadTexture(int index, string fileName, bool flag, ManagedTexture.TextureAlphaMode alphaMode, bool skipUntextured)
		{
			if (index < 0 || index >= this.parts.Length) { Log2.Error("Model only has " + this.parts.Length.ToString() + " materials [" + index.ToString() + "]."); return false; }
			if (this.meshes == null) { Log2.Error("No extras."); return false; }
			XModel.ModelPart part = this.parts[index];
			ref XModel.PartMesh entry = ref this.meshes[index];
			if (entry.mesh == null) { Log2.Error("No TL for part " + index.ToString() + "."); return false; }
			ManagedTexture current = entry.mesh.GetRenderState();
			// The part's texture and its buffer's render state must be the same object, or the
			// swap is refused before anything is released.
			if ((object)part.texture != (object)current) { Log2.Error("Textures not the same."); return false; }
			// With skipUntextured, parts that currently have no texture are left as they are.
			if (skipUntextured && current == null) return true;
			// The buffer is detached before the old texture is released, so it never holds a
			// released texture.
			if (part.texture != null) { entry.mesh.SetRenderState((ManagedTexture)null); part.texture.ReleaseTexture(); part.texture = null; }
			// An empty name just removes the texture.
			if (StringExtensions.IsNullOrEmpty(fileName)) return true;
			part.texture = new ManagedTexture(this.game, null, false);
			// On a failed load both the part and its buffer end with no texture.
			if (!part.texture.LoadImage(fileName, flag, alphaMode)) { Log2.Error("Could not load texture <" + fileName + "> for model."); part.texture = null; return false; }
			entry.mesh.SetRenderState(part.texture);
			return true;
		}

		public void DrawAll()
		{
			if (this.parts == null || this.parts.Length == 0) return;
			for (int i = 0; i < this.parts.Length; i++) this.DrawPart(i);
		}

		/// <summary>
		/// False when buffers were never built or this part has none.
		/// </summary>
		public bool DrawPart(int index)
		{
			if (this.meshes == null) return false;
			if (this.meshes[index].mesh == null) return false;
			this.meshes[index].mesh.Draw();
			return true;
		}

		public bool HasParts() { if (this.parts != null && this.parts.Length != 0) return true; else return false; }

		/// <summary>
		/// Buffers are cleared before parts are dropped because their loop is bounded by
		/// parts.Length; geometry is then reset and textures released.
		/// </summary>
		public void ReleaseResources()
		{
			if (this.meshes != null)
			{
				for (int i = 0; i < this.parts.Length; i++) { if (this.meshes[i].mesh != null) { this.meshes[i].mesh.Clear(); this.meshes[i].mesh = null; } }
				this.meshes = null;
			}
			this.loader = null;
			this.ValidateAllParts();
			if (this.parts != null)
			{
				for (int i = 0; i < this.parts.Length; i++)
				{
					XModel.ModelPart part = this.parts[i];
					if (part.texture != null) { part.texture.ReleaseTexture(); part.texture = null; }
				}
				this.parts = null;
			}
			// The bounds callback is cleared too, so a later load starts without one.
			this.ClearBoundsCallback();
		}
	}
}
