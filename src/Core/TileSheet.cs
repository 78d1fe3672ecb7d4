/*
 * Splits a screen area into a grid of cells and draws the same texture into each cell, optionally
 * giving each cell its matching slice of the image. The constructor sizes the per-cell arrays,
 * TryLoad loads the image, and one of the SetBounds methods fills the cell positions through
 * LayoutCells. Draw replays the stored cells, and Finish releases the texture.
 */
using System;
using App;
using Engine;
using Microsoft.Xna.Framework;
namespace Core
{
	public class TileSheet
	{
		readonly AppGame game;
		ManagedTexture texture;
		int columns;
		int rows;
		Vector2 spacing;
		bool useTexCoords;
		Dimension? bounds;
		Dimension[] cellRects;
		TexCoords[] cellTexCoords;
		public TileSheet(AppGame game, int columns, int rows, float spacing = 0f, bool useTexCoords = true)
		{
			this.game = game;
			if (columns < 1 || rows < 1) {
				throw new Exception("Bad parameters.");
			}
			texture = new ManagedTexture(this.game, null, false);
			this.columns = columns;
			this.rows = rows;
			// One spacing value serves both axes. It is a fraction of a cell's unspaced width or
			// height, not a pixel count.
			this.spacing = new Vector2(spacing, spacing);
			this.useTexCoords = useTexCoords;
			// Cells are stored row-major: the index is row * columns + col.
			cellRects = new Dimension[this.rows * this.columns];
			if (this.useTexCoords) {
				cellTexCoords = new TexCoords[this.rows * this.columns];
			}
			bounds = null;
		}
		public bool TryLoad(string path, bool flag = false, ManagedTexture.TextureAlphaMode alphaMode = ManagedTexture.TextureAlphaMode.Auto)
		{
			if (!texture.LoadImage(path, flag, alphaMode)) {
				return false;
			}
			return true;
		}
		public void Finish()
		{
			texture.ReleaseTexture();
		}
		public void SetBoundsFromTexture()
		{
			bounds = new Dimension?(ManagedTexture.FullScreenDimension(game));
			LayoutCells();
		}
		public void SetBoundsFromRef(ref Dimension area)
		{
			bounds = new Dimension?(ManagedTexture.ToScreenDimension(game, ref area));
			LayoutCells();
		}
		public void SetBoundsFromRect(float x, float y, float w, float h)
		{
			bounds = new Dimension?(ManagedTexture.ToScreenRect(game, x, y, w, h));
			LayoutCells();
		}
		void LayoutCells()
		{
			// Without bounds, the cell arrays keep whatever they held before.
			if (!bounds.HasValue) {
				return;
			}
			float x = bounds.Value.X;
			float y = bounds.Value.Y;
			float cellW = bounds.Value.W / (float)columns;
			float cellH = bounds.Value.H / (float)rows;
			float u = 0f;
			float v = 0f;
			float du = 1f / (float)columns;
			float dv = 1f / (float)rows;
			float gapX = 0f;
			float gapY = 0f;
			if (columns > 1 && spacing.X != 0f) {
				// Worked case: W = 300, columns = 3, spacing = 0.1 gives gapX = 10 and cellW =
				// (300 − 20) / 3 ≈ 93.33. Gaps sit only between cells, not at the edges.
				gapX = spacing.X * bounds.Value.W / (float)columns;
				cellW = (bounds.Value.W - gapX * (float)(columns - 1)) / (float)columns;
			}
			if (rows > 1 && spacing.Y != 0f) {
				gapY = spacing.Y * bounds.Value.H / (float)rows;
				cellH = (bounds.Value.H - gapY * (float)(rows - 1)) / (float)rows;
			}
			for (int row = 0; row < rows; row++) {
				int rowStart = row * columns;
				for (int col = 0; col < columns; col++) {
					cellRects[rowStart + col].Set(x, y, cellW, cellH);
					x += cellW + gapX;
					if (useTexCoords) {
						// With 2 columns, du = 0.5, so the cells take u ranges 0–0.5 and 0.5–1.
						// The spacing does not change these ranges.
						cellTexCoords[rowStart + col].Set(u, v, u + du, v + dv);
						u += du;
					}
				}
				if (row < rows - 1) {
					x = bounds.Value.X;
					y += cellH + gapY;
					if (useTexCoords) {
						u = 0f;
						v += dv;
					}
				}
			}
		}
		public void Draw()
		{
			if (texture == null) {
				return;
			}
			for (int row = 0; row < rows; row++) {
				int rowStart = row * columns;
				for (int col = 0; col < columns; col++) {
					texture.SetDimension(cellRects[rowStart + col]);
					if (useTexCoords) {
						texture.SetTexCoords(cellTexCoords[rowStart + col]);
					}
					texture.Flush();
				}
			}
		}
	}
}
