/*
 * Reads a text box's min and max anchors from a JSON object. The Vector3 from LoadData is narrowed
 * to a Vector2, which drops z.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// テキストのRectTransformアンカー
	/// </summary>
	public class RectTransAnchors {
		public RectTransAnchors(JsonNode json) {
			AnchorMin = LoadData.ToVector3(json["anchorMin"]);
			AnchorMax = LoadData.ToVector3(json["anchorMax"]);
		}

		public Vector2 AnchorMin {get; set;}

		public Vector2 AnchorMax {get; set;}
	}
}
