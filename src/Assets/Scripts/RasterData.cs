/*
 * Samples a texture laid over the extents rectangle, with GetUV and GetCoords as inverse mappings
 * between coordinates and texture space.
 */
using UnityEngine;

public class RasterData : MonoBehaviour {
	public Texture2D texture;
	public Rect extents;
	public bool flipY;

	public Color GetPixel(Vector2 coords) {
		Vector2 uv = GetUV(coords);
		// Points on or outside the rectangle's edges return transparent.
		if(uv.x <= 0 || uv.x >= 1 || uv.y <= 0 || uv.y >= 1) {
			return Color.clear;
		}
		return texture.GetPixelBilinear(uv.x, uv.y);
	}
	
	public Vector2 GetUV(Vector2 coords) {
		Vector2 offset = new Vector2(coords.x - extents.x, coords.y - extents.y);
		// The axes cross: for extents at (0,0) sized 100 by 50, coords (25,10) give uv (0.2,
		// 0.25).
		Vector2 uv = new Vector2(offset.y / extents.height, offset.x / extents.width);
		if(flipY) uv.y = 1-uv.y;
		return uv;
	}
	
	public Vector2 GetCoords(Vector2 uv) {
		if (flipY) uv.y = 1-uv.y;
		return new Vector2(extents.x + uv.y * extents.width, extents.y + uv.x * extents.height);
	}
}
