/*
 * Turns the prologue JSON into an ordered list of messages. Each message carries its text, font
 * size and color, alignment, anchors and a background color. fontSize must be an integer string,
 * and textAnchor must name a TextAnchor member such as UpperLeft, or parsing throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// プロローグクラス
	/// </summary>
	public class PrologueClass {
		public PrologueClass(JsonNode json) {
			MessageList = new List<PrologueMessageClass>();
			foreach (JsonNode message in json["messages"]) {
				MessageList.Add(new PrologueMessageClass(message));
			}
		}

		public List<PrologueMessageClass> MessageList {get; set;}
	}

	/// <summary>
	/// プロローグメッセージクラス
	/// </summary>
	public class PrologueMessageClass {
		public PrologueMessageClass(JsonNode json) {
			Message = json["message"].Get<string>();
			FontSize = int.Parse(json["fontSize"].Get<string>());
			FontColor = LoadData.ToColor(json["fontColor"]);
			TextAnchor = (TextAnchor)Enum.Parse(typeof(TextAnchor), json["textAnchor"].Get<string>());
			// Anchors come from this same message object's anchorMin and anchorMax keys.
			RectTransAnchors = new RectTransAnchors(json);
			UIColor = LoadData.ToColor(json["uiColor"]);
		}

		public string Message {get; set;}

		public int FontSize {get; set;}

		public Color FontColor {get; set;}

		public TextAnchor TextAnchor {get; set;}

		public RectTransAnchors RectTransAnchors {get; set;}

		/// <summary>
		/// 背景色
		/// </summary>
		public Color UIColor {get; set;}
	}
}
