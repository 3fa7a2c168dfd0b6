using UnityEngine;

public class UtilsColor {
	/// <summary>
	/// Returns the colour as "RRGGBB", as rich text colour tags take it.
	/// </summary>
	public static string RGBToHex(Color color) {
		return ToHex(color.r) + ToHex(color.g) + ToHex(color.b);
	}

	private static string ToHex(float value) {
		return ((int) (Mathf.Clamp01(value) * 255 + 0.5f)).ToString("X2");
	}
}
