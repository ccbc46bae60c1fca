using UnityEngine;

public class RasterData : MonoBehaviour {
	public Texture2D texture;
	public Rect extents;
	public bool flipY;

	public Color GetPixel(Vector2 coords) {
		Vector2 uv = GetUV(coords);
		if(uv.x <= 0 || uv.x >= 1 || uv.y <= 0 || uv.y >= 1) {
			return Color.clear;
		}
		return texture.GetPixelBilinear(uv.x, uv.y);
	}
	
	public Vector2 GetUV(Vector2 coords) {
		Vector2 m1 = new Vector2(coords.x - extents.x, coords.y - extents.y);
		Vector2 m2 = new Vector2(m1.y / extents.height, m1.x / extents.width);
		if(flipY) m2.y = 1-m2.y;
		return m2;
	}
	
	public Vector2 GetCoords(Vector2 uv) {
		if (flipY) uv.y = 1-uv.y;
		return new Vector2(extents.x + uv.y * extents.width, extents.y + uv.x * extents.height);
	}
}
