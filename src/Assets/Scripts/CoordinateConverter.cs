/*
 * Static conversions between lest coordinates and world units and back: XY swaps axes, then scales
 * and offsets, and Z scales with extra exaggeration. The inverse methods undo these steps in
 * reverse order using the same static fields.
 */
using UnityEngine;

public class CoordinateConverter : MonoBehaviour {

	// from lest to world units
	public static Vector2 offsetXY = new Vector2(-73, -1345);
	public static float scale = 0.0002f;
	public static float zMultiplier = 25; // z exaggeration
	
	public static Vector2 ConvertXY(Vector2 input) {
		return new Vector2(input.y, input.x) * scale + offsetXY;
	}
	
	public static float ConvertZ(float input) {
		return input * scale * zMultiplier;
	}
	
	public static Vector2 ConvertXYToLEst(Vector2 input) {
		Vector2 result = (input - offsetXY) / scale;		
		return new Vector2(result.y, result.x);
	}
	
	public static float ConvertZToLEst(float input) {
		return input / scale / zMultiplier;
	}
	
}
