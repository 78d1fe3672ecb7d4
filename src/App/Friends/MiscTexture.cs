/*
 * Loads one image from a fixed content path into a managed texture, keeps it until Unload or a
 * reload, and draws it into a rectangle the caller gives, using texture coordinates fixed in the
 * constructor. Draw begins the scene renderer's frame and sprite batch only when those calls
 * report that they started them, and ends only what it started.
 */
using Core;

namespace App.Friends
{
	public class MiscTexture
	{
		private const string TexturePath = "Content/Common/Misc/Misc.png";

		private AppGame game;

		private ManagedTexture texture;

		private Engine.TexCoords texCoords;

		public MiscTexture(AppGame d)
		{
			this.game = d;
			this.texCoords = new Engine.TexCoords(0.5f, 0f, 1f, 0.5f);
		}

		/// <summary>
		/// Any texture already held is reported and released before loading again. If the load
		/// fails, the new texture is released too and the field is left null, so EnsureLoaded will
		/// try again.
		/// </summary>
		public bool LoadTexture()
		{
			if (this.texture != null)
			{
				Log2.ReportAlreadyExists(null);
				this.texture.ReleaseTexture();
				this.texture = null;
			}
			this.texture = new ManagedTexture(this.game, null, false);
			bool result;
			if (!this.texture.LoadImage(TexturePath, true, ManagedTexture.TextureAlphaMode.RequireAlpha))
			{
				this.texture.ReleaseTexture();
				this.texture = null;
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool EnsureLoaded()
		{
			bool result = this.texture != null || this.LoadTexture();
			return result;
		}

		public void Unload()
		{
			if (this.texture != null)
			{
				this.texture.ReleaseTexture();
				this.texture = null;
			}
		}

		public void Draw(Engine.Dimension d, float? e = null)
		{
			if (this.texture == null)
			{
				Log2.ReportDoesNotExist(null);
			}
			else
			{
				// The begin calls' results decide the cleanup: when no frame was begun here the
				// world transform is reset instead, and FinishFrame and EndSpriteBatch run only
				// for what was begun here.
				bool batchActive = this.game.SceneRenderer.TryBeginFrame(true);
				if (!batchActive)
				{
					this.game.SceneRenderer.ResetWorldTransform();
				}
				bool stateChanged = this.game.SceneRenderer.TryBeginSpriteBatch();
				this.texture.SetDimension(in d);
				// An alpha applies to this one draw only and is put back to 1 right after, so
				// later draws are not faded.
				if (e != null)
				{
					this.texture.SetAlpha(e.Value);
					this.texture.DrawNoColor(in this.texCoords, false);
					this.texture.SetAlpha(1f);
				}
				else
				{
					this.texture.DrawNoColor(in this.texCoords, false);
				}
				if (stateChanged)
				{
					this.game.SceneRenderer.EndSpriteBatch();
				}
				if (batchActive)
				{
					this.game.SceneRenderer.FinishFrame();
				}
			}
		}
	}
}
