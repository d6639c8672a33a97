/*
 * Turns a stage conversation's JSON into the hero image tag and an ordered list of messages. Each
 * message says which UI shows it, which character animation plays, its text and styling, its
 * anchors, and whether the target enters. fontSize, lineSpacing and isTargetIn are stored as
 * strings and parsed, so a missing key or a badly formed value throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solleren.Event {
	/// <summary>
	/// ステージ会話クラス
	/// </summary>
	public class TalkClass {
		public TalkClass(JsonNode json) {
			UserTag = json["userTag"].Get<string>();
			MessageList = new List<TalkMessageClass>();
			foreach (JsonNode message in json["messages"]) {
				MessageList.Add(new TalkMessageClass(message));
			}
		}

		/// <summary>
		/// 主人公の2D画像タグ
		/// </summary>
		public string UserTag {get; set;}

		public List<TalkMessageClass> MessageList {get; set;}
	}

	/// <summary>
	/// 会話メッセージクラス
	/// </summary>
	public class TalkMessageClass {
		public TalkMessageClass(JsonNode json) {
			UITag = json["uiTag"].Get<string>();
			AnimationTag = json["animationTag"].Get<string>();
			Message = json["message"].Get<string>();
			FontSize = int.Parse(json["fontSize"].Get<string>());
			LineSpacing = float.Parse(json["lineSpacing"].Get<string>());
			FontColor = LoadData.ToColor(json["fontColor"]);
			TextAnchor = (TextAnchor)Enum.Parse(typeof(TextAnchor), json["textAnchor"].Get<string>());
			// Anchors are read from this same message object, not from a nested one.
			RectTransAnchors = new RectTransAnchors(json);
			// bool.Parse accepts only True or False, in any letter case.
			IsTargetIn = bool.Parse(json["isTargetIn"].Get<string>());
		}

		/// <summary>
		/// 表示UI（target / alone / nobody）
		/// </summary>
		public string UITag {get; set;}

		/// <summary>
		/// キャラクターアニメーション（SlideIn / Jump / Visible / None）
		/// </summary>
		public string AnimationTag {get; set;}

		public string Message {get; set;}

		public int FontSize {get; set;}

		public float LineSpacing {get; set;}

		public Color FontColor {get; set;}

		public TextAnchor TextAnchor {get; set;}

		public RectTransAnchors RectTransAnchors {get; set;}

		/// <summary>
		/// ターゲットを入場させるか
		/// </summary>
		public bool IsTargetIn {get; set;}
	}
}
