/*
 * Helpers for parsing saved numbers across decimal conventions, averaging positions, formatting
 * the save point, opening the build folder, and placing the on-screen panel through the static
 * xAnchor and yAnchor values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace BuildShare {
	public static class Utilities {
		public static float xAnchor = 0f;
		public static float yAnchor = 0f;
		/// <summary>
		/// Parses a saved number whatever decimal separator it uses, with any exponent like
		/// "1.5E-05". A failed parse logs and returns 0.
		/// </summary>
		public static float AdvancedParse(string value, bool commaValid) {
			// For a value with one kind of separator, the separator picks the culture: a comma
			// parses with the comma-decimal culture, a dot with the dot-decimal one, so "-1,5"
			// gives -1.5 either way. commaValid only decides which branch matches and whether
			// failure logs a warning or a message. Without a separator, as in "3" or an empty
			// field, the current culture is used, and an empty field yields 0.
			float result;
			if (value.Contains(",") && !commaValid) {
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("fr-FR");
				if (float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, cultureInfo, out result)) {
					return result;
				}
				Log.Warning("<Region-Conversion>: " + value, "Conversion Failed!");
			} else if (value.Contains(".") & commaValid) {
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-GB");
				if (float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, cultureInfo, out result)) {
					return result;
				}
				Log.Warning("<Region-Conversion>: " + value, "Conversion Failed!");
			} else if (!commaValid && value.Contains(".")) {
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-GB");
				if (float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, cultureInfo, out result)) {
					return result;
				}
				Log.Message("<Failed-Output>: " + value);
			} else if (commaValid && value.Contains(",")) {
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("fr-FR");
				if (float.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, cultureInfo, out result)) {
					return result;
				}
				Log.Message("<Failed-Output>: " + value);
			} else if (float.TryParse(value, out result)) {
				return result;
			} else {
				Log.Message("<Failed-Output>: " + value);
			}
			return 0f;
		}
		/// <summary>
		/// Sums the positions and divides by the count; an empty list divides the zero vector by 0
		/// and gives NaN components.
		/// </summary>
		public static Vector3 Centroid(List<Transform> centerPoints) {
			Vector3 result = Vector3.zero;
			int count = centerPoints.Count;
			foreach (Transform transform in centerPoints) {
				result += transform.position;
			}
			result /= count;
			return result;
		}
		public static void DirectToNexus() {
			Application.OpenURL("https://www.nexusmods.com/valheim/mods/categories/10/");
			// Path.Combine returns the build directory unchanged if it is absolute, otherwise
			// resolves it under the working directory.
			System.Diagnostics.Process.Start(Path.Combine(Directory.GetCurrentDirectory(), Init.instance.GetBuildDirectory()));
		}
		public static string GetSavePoint() {
			Vector3 savePoint = Init.instance.savePoint;
			if (!BuildShare.HasCenterPoint()) {
				return "NONE SET";
			}
			// Components are cast to int, truncating toward zero: (12.7, -3.4, 0.9) shows as "X:
			// 12,Y: -3,Z: 0".
			return "X: " + ((int)savePoint.x).ToString() + ",Y: " + ((int)savePoint.y).ToString() + ",Z: " + ((int)savePoint.z).ToString();
		}
		/// <summary>
		/// Anchors 0 to 4 set xAnchor and yAnchor from the screen size, e.g. anchor 0 on a 1920 by
		/// 1080 screen gives (1750, 540); any other value leaves them unchanged. The Interface
		/// display flag is then set false and back to true.
		/// </summary>
		public static void SetUIAnchor(int anchor) {
			if (anchor == 0) {
				xAnchor = Screen.width - 170f;
				yAnchor = Screen.height / 2;
			} else if (anchor == 1) {
				xAnchor = 6f;
				yAnchor = Screen.height / 2;
			} else if (anchor == 2) {
				xAnchor = 6f;
				yAnchor = 6f;
			} else if (anchor == 3) {
				xAnchor = 6f;
				yAnchor = Screen.height - 50f;
			} else if (anchor == 4) {
				xAnchor = Screen.width - 170f;
				yAnchor = Screen.height - 50f;
			}
			Init.instance.manager.GetComponent<Interface>().display = false;
			Init.instance.manager.GetComponent<Interface>().display = true;
		}
	}
}
