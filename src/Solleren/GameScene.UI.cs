/*
 * Builds the canvas and every screen prefab in code. CreateCanvas makes four layer nodes under
 * CanvasManager, puts the home HUD on the bottom layer and the custom dialog on the top one,
 * creates the mapping canvas with its touch pad, and hands CanvasManager one prefab per screen.
 * Each screen passes through ScreenPrefab, which fills empty references, then finds or creates the
 * buttons named by "path:method" strings and wires each one to the controller's handler. The
 * screen prefabs are built under prefabs; the home HUD and the dialog are built straight into the
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
	/// <summary>
	/// キャンバス、ホームのHUD、カスタムダイアログと各画面のプレハブ
	/// </summary>
	public static partial class GameScene {
		private static void CreateCanvas() {
			GameObject canvas = Node("CanvasManager", null);
			Transform bottom = Node("BottomLevel", canvas.transform).transform;
			Transform middle = Node("MiddleLevel", canvas.transform).transform;
			Transform middleTop = Node("MiddleTopLevel", canvas.transform).transform;
			// The layers are added from bottom to top; in a Unity canvas later siblings draw over
			// earlier ones, so TopLevel is drawn last.
			Transform top = Node("TopLevel", canvas.transform).transform;
			CreateHomeGameUI(bottom);
			CreateCustomDialogAdAddUI(top);
			// The mapping canvas becomes a root of its own, not a child of CanvasManager, which is
			// why the example host reaches the pad by its own path.
			CreateMappingCanvas();

			CanvasManager canvasManager = canvas.AddComponent<CanvasManager>();
			canvasManager.BottomLevel = bottom;
			canvasManager.MiddleLevel = middle;
			canvasManager.MiddleTopLevel = middleTop;
			canvasManager.TopLevel = top;
			// Names and prefab roots alternate; each value is the root object that ScreenPrefab or
			// its variants return.
			Set(canvasManager,
				"MissionUI", MissionUI(),
				"PurchaseUI", PurchaseUI(),
				"StoreUI", StoreUI(),
				"BeatMotokareUI", ScreenPrefab<BeatOpponentUIController>("BeatMotokareUI", "ScreenButton:OnClickScreen", "SNSContentTF/TwitterButton:OnClickSNSTwitter", "SNSContentTF/LineButton:OnClickSNSLine"),
				"ClearResultUI", ClearResultUI(),
				"TalkUI", TalkUI(),
				"SelectPlayerUI", SelectPlayerUI(),
				"TargetUI", ScreenPrefab<TargetUIController>("TargetUI"),
				"PrologueUI", PrologueUI(),
				"SelectStoryUI", SelectStoryUI(),
				"GachaUI", GachaUI(),
				"FeverUI", FeverUI(),
				"EndRestartUI", ScreenPrefab<EndRestartUIController>("EndRestartUI", "RestartButton:OnClickRestart"),
				"CustomDialogGachaInfoUI", GachaInfoUI());
		}

		/// <summary>
		/// 画面のプレハブ。空の参照を埋め、"ボタンのパス:ハンドラー" をつなぐ
		/// （パスのボタンがなければ作る）
		/// </summary>
		private static GameObject ScreenPrefab<T>(string name, params string[] buttons) where T : MonoBehaviour {
			return ScreenPrefab(Node(name, prefabs).AddComponent<T>(), null, buttons);
		}

		private static GameObject ScreenPrefab<T>(T controller, Transform parent, params string[] buttons) where T : MonoBehaviour {
			// Fill runs before the buttons are resolved, so children it adds can already be found
			// by the lookups below instead of being created a second time.
			Fill(controller, parent);
			foreach (string button in buttons) {
				string[] pathAndMethod = button.Split(':');
				// The path is looked up under the controller first, then under parent when one is
				// given.
				Transform found = controller.transform.Find(pathAndMethod[0]) ?? (parent != null ? parent.Find(pathAndMethod[0]) : null);
				if (found == null) {
					int slash = pathAndMethod[0].LastIndexOf('/');
					// A nested path takes its parent from the part before the last slash, under
					// the controller first and then under parent; a plain name goes under parent,
					// or under the controller when parent is null. SNSContentTF/TwitterButton
					// gives parent SNSContentTF and button name TwitterButton.
					Transform buttonParent = slash < 0 ? (parent ?? controller.transform) : controller.transform.Find(pathAndMethod[0].Substring(0, slash)) ?? parent.Find(pathAndMethod[0].Substring(0, slash));
					found = AddButton(buttonParent, pathAndMethod[0].Substring(slash + 1)).transform;
				}
				// The part after the colon names the controller handler passed to Wire for this
				// button.
				Wire(found.GetComponent<Button>(), controller, pathAndMethod[1]);
			}
			// The controller's object is the root of the finished screen.
			return controller.gameObject;
		}

		private static void CreateHomeGameUI(Transform bottom) {
			GameObject home = Node("HomeGameUI", bottom);
			Transform hud = Node("HUD", home.transform).transform;
			// The HUD starts inactive, so look skips it and its buttons until something activates
			// it.
			hud.gameObject.SetActive(false);
			GameObject footer = Node("FooterLaunchGameObject", hud);
			// The HUD is passed as parent, so missing footer buttons are created under it rather
			// than under HomeGameUI itself.
			ScreenPrefab(Set(home.AddComponent<HomeGameUIController>(), "FooterLaunchGameObject", footer, "LaunchCountText", Add<Text>(footer.transform, "LaunchCountText")), hud,
				"NextStageButton:OnClickNextStage", "StoreButton:OnClickStore", "MissionButton:OnClickMission", "BookButton:OnClickBook", "FeverButton:OnClickFever");
			// 広告枠（広告の代わりに空のテキスト）
			Add<Text>(((GameObject)Get(home.GetComponent<HomeGameUIController>(), "AdSpaceGameObject")).transform, "AdText");
		}

		/// <summary>
		/// カスタムダイアログ。ContentParentの子1の下に7つのパネルを
		/// CustomDialogAdAddUIControllerの添字の順に並べる（I:画像とその子の数、M:モデルの親、T:テキスト、B:ボタン）
		/// </summary>
		private static void CreateCustomDialogAdAddUI(Transform top) {
			GameObject dialog = Node("CustomDialogAdAddUI", top);
			GameObject content = Node("ContentParent", dialog.transform);
			// BkgShadow is added first, so Contents becomes child 1 of ContentParent, the position
			// the doc comment relies on.
			Image shadow = Add<Image>(content.transform, "BkgShadow");
			Transform panels = Node("Contents", content.transform).transform;
			// Each row's first entry names the panel, and its children are named that name plus
			// their index: TutorialFever yields TutorialFever1 with images TutorialFever1_0 to _2,
			// a text TutorialFever2 and a button TutorialFever3.
			string[][] layouts = new string[][] {
				new string[] { "TutorialFever", "I3", "T", "B" },
				new string[] { "NewCharacter", "M", "T", "B" },
				new string[] { "PunikonHowTo", "I0", "T", "B" },
				new string[] { "Review", "I0", "I0", "I0", "T", "B", "B" },
				new string[] { "LaunchEmpty", "I2", "T", "B" },
				new string[] { "MissionCrystal", "T", "B" },
				new string[] { "FeverEmpty", "T", "T", "T", "B" },
			};
			foreach (string[] layout in layouts) {
				Transform panel = Node(layout[0], panels).transform;
				for (int i = 1; i < layout.Length; i++) {
					string name = layout[0] + i;
					if (layout[i][0] == 'I') {
						Image image = Add<Image>(panel, name);
						// The count is the single digit after I, taken as its char minus '0'; I0
						// adds no child images.
						for (int j = 0; j < layout[i][1] - '0'; j++) {
							Add<Image>(image.transform, name + "_" + j);
						}
					} else if (layout[i] == "M") {
						Node(name, panel);
					} else if (layout[i] == "T") {
						Add<Text>(panel, name);
					} else {
						AddButton(panel, name);
					}
				}
			}
			Set(dialog.AddComponent<CustomDialogAdAddUIController>(), "ContentParentGameObj", content, "BkgShadowImage", shadow);
		}

		private static void CreateMappingCanvas() {
			// Fill returns the component, so the icon and target transforms it filled can be
			// positioned right away.
			MappingCanvasManager mapping = Fill(Node("MappingCanvasManager", null).AddComponent<MappingCanvasManager>());
			((Transform)Get(mapping, "MappingCoinIconTransform")).position = new Vector3(-4f, 40f, 55f);
			((Transform)Get(mapping, "MappingCrystalIconTransform")).position = new Vector3(-4f, 40f, 56f);
			((Transform)Get(mapping, "MappingTargetTransform")).position = new Vector3(2f, 40f, 60f);

			RectTransform punikon = (RectTransform)Node("PunikonManager", mapping.transform).transform;
			// The anchors span 30 to 70 percent of the parent's width and 10 to 30 percent of its
			// height, a box low in the middle.
			punikon.anchorMin = new Vector2(0.3f, 0.1f);
			punikon.anchorMax = new Vector2(0.7f, 0.3f);
			Fill(punikon.gameObject.AddComponent<PunikonManager>());
		}

		#region Prefabs
		private static GameObject StoreUI() {
			GameObject store = Node("StoreUI", prefabs);
			// Both slide clips carry start, middle and complete events, in that order.
			StoreUIController controller = Set(store.AddComponent<StoreUIController>(), "purchaseUIAnimation", AddAnimation(store,
				Clip("UI_SlideInButtomToTop", 0.5f, "OnAnimationSlideInStart", "OnAnimationSlideInMiddle", "OnAnimationSlideInComplete"),
				Clip("UI_SlideOutTopToButtom", 0.5f, "OnAnimationSlideOutStart", "OnAnimationSlideOutMiddle", "OnAnimationSlideOutComplete")));
			// No parent is given, so any of the ten buttons still missing after Fill are created
			// directly under the store object.
			return ScreenPrefab(controller, null,
				"AttackPowerByCoinButton:OnClickAttackPowerByCoin", "AttackPowerByCrystalButton:OnClickAttackPowerByCrystal",
				"CoinDropCountByCoinButton:OnClickCoinDropCountByCoin", "CoinDropCountByCrystalButton:OnClickCoinDropCountByCrystal",
				"LaunchCountByCoinButton:OnClickLauchCountByCoin", "LaunchCountByCrystalButton:OnClickLauchCountByCrystal",
				"GachaByCrystalButton:OnClickGacha", "GachaInfoButton:OnClickGachaInfo", "BuyCrystalButton:OnClickBuyCrystal", "ReturnButton:OnClickReturn");
		}

		/// <summary>
		/// 購入ノードは子1～5に個数、価格、購入ボタン、テキスト、区切り線
		/// </summary>
		private static GameObject PurchaseUI() {
			GameObject node = Node("PurchaseNode", prefabs);
			// Icon is added first as child 0, so the five nodes after it fall on children 1 to 5,
			// as the doc comment lists.
			Add<Image>(node.transform, "Icon");
			Add<Text>(node.transform, "AmountText");
			Add<Text>(node.transform, "PriceText");
			AddButton(node.transform, "BuyButton");
			Add<Text>(node.transform, "NoteText");
			Add<Image>(node.transform, "Divider");
			// The purchase node is a separate template under prefabs, handed to the controller as
			// PurchaseNode.
			return ScreenPrefab(Set(Node("PurchaseUI", prefabs).AddComponent<PurchaseUIController>(), "PurchaseNode", node), null, "ReturnButton:OnClickReturn");
		}

		private static GameObject MissionUI() {
			GameObject node = Node("MissionNode", prefabs);
			Add<Text>(node.transform, "DescriptionText");
			Add<Text>(node.transform, "PresentText");
			AddButton(node.transform, "ReceiveButton");
			GameObject mission = Node("MissionUI", prefabs);
			Transform panel = Node("Panel", mission.transform).transform;
			// With Panel as parent, a missing return button is created under Panel and not
			// directly under MissionUI.
			return ScreenPrefab(Set(mission.AddComponent<MissionUIController>(), "MissionNode", node), panel, "ReturnButton:OnClickReturn");
		}

		private static GameObject ClearResultUI() {
			GameObject result = Node("ClearResultUI", prefabs);
			Button next = AddButton(result.transform, "NextButton");
			// No buttons are wired here; the next button is passed both as a Button and as its
			// GameObject.
			return ScreenPrefab(Set(result.AddComponent<ClearResultUIController>(), "NextButton", next, "NextButtonGameObj", next.gameObject), null);
		}

		private static GameObject TalkUI() {
			GameObject talk = Node("TalkUI", prefabs);
			Transform models = Node("ModelParent", talk.transform).transform;
			Transform talkPanel = Node("TalkPanel", talk.transform).transform;
			Text talkText = Add<Text>(talkPanel, "TalkUIText");
			Transform prologuePanel = Node("ProloguePanel", talk.transform).transform;
			Text prologueText = Add<Text>(prologuePanel, "PrologueUIText");
			// The talk text is assigned twice, as TalkUIText and as DrowText.
			TalkUIController controller = Set(talk.AddComponent<TalkUIController>(),
				"anim", AddAnimation(talk,
					Clip("Talk_CharacterSlideIn", 0.5f, StartAndComplete("CharacterSlideIn")),
					Clip("Talk_CharacterJump", 0.5f, StartAndComplete("CharacterJump")),
					Clip("Talk_CharacterVisible", 0.5f, StartAndComplete("CharacterVisible")),
					Clip("Talk_TargetSlideIn", 1f, StartAndComplete("TargetSlideIn")),
					Loop("Talk_Triangle"), Loop("Talk_PrologueTriangle")),
				"TargetParent", Node("TargetParent", models).transform,
				"MotokareParent", Node("MotokareParent", models).transform,
				"ModelParent", models,
				"TalkUI", talkPanel,
				"PrologueUI", prologuePanel,
				"TalkUIText", talkText,
				"TalkUITextTransform", talkText.transform,
				"Triangle", Node("Triangle", talkPanel).transform,
				"PrologueUIText", prologueText,
				"PrologueUITextTransform", prologueText.transform,
				"PrologueTriangle", Node("PrologueTriangle", prologuePanel).transform,
				"DrowText", talkText);
			// No parent is given, so a missing next button is created directly under the talk
			// root.
			return ScreenPrefab(controller, null, "NextButton:OnClickNext");
		}

		private static GameObject SelectPlayerUI() {
			GameObject select = Node("SelectPlayerUI", prefabs);
			Transform panel = Node("Panel", select.transform).transform;
			Transform character = Node("SelectMainCharacterParent", panel).transform;
			character.gameObject.AddComponent<RotationTouchController>();
			Transform nodes = Node("Horizontal3DNodesParent", panel).transform;
			GameObject baseNode = Node("BaseNode", nodes);
			Add<Text>(baseNode.transform, "NameText");
			Node("Visual", baseNode.transform);
			AddButton(baseNode.transform, "Button");
			// BaseNode stays inactive inside Horizontal3DNodesParent, the same node that
			// InfiniteScroll receives as NodesParent.
			baseNode.SetActive(false);
			SelectPlayerUIController controller = Set(select.AddComponent<SelectPlayerUIController>(),
				"m_InfiniteScroll", Set(select.AddComponent<InfiniteScroll>(), "NodesParent", nodes),
				"SelectMainCharacterParent", character,
				"Horizontal3DNodesParent", nodes,
				"AddOffSetX", 0.001f,
				"AddOffSetY", 0.001f);
			// Missing buttons are created under Panel; the two share buttons need an SNSContentTF
			// node, under the controller or Panel, to exist before they are made.
			return ScreenPrefab(controller, panel, "ReturnButton:OnClickReturn", "SelectButton:OnClickCharacterSelect",
				"SNSContentTF/TwitterButton:OnClickSNSTwitter", "SNSContentTF/LineButton:OnClickSNSLine");
		}

		private static GameObject PrologueUI() {
			GameObject prologue = Node("PrologueUI", prefabs);
			Image background = Add<Image>(prologue.transform, "Background");
			Text text = Add<Text>(prologue.transform, "PrologueText");
			return ScreenPrefab(Set(prologue.AddComponent<PrologueUIController>(),
				"anim", AddAnimation(prologue, Loop("Prologue_Triangle")),
				"Background", background,
				"DrowText", text,
				"PrologueTextTransform", text.transform,
				"TriangleGameObject", Node("Triangle", prologue.transform)), null, "NextButton:OnClickNextMessage");
		}

		private static GameObject SelectStoryUI() {
			GameObject story = Node("SelectStoryUI", prefabs);
			Text title = Add<Text>(story.transform, "TitleText");
			// The title text is assigned as both TitleText and DrowText.
			SelectStoryUIController controller = Set(story.AddComponent<SelectStoryUIController>(), "TitleText", title, "DrowText", title);
			return ScreenPrefab(controller, null, "SelectMotokareButton:OnClickSelectMotokare", "SelectOwnButtom:OnClickSelectOwn");
		}

		private static GameObject GachaUI() {
			GameObject gacha = Node("GachaUI", prefabs);
			// Nine clips: index 0 is HenshinText, and each star from 1 to 4 puts its piece clip at
			// star*2-1 and its text clip at star*2, so star 4 fills indexes 7 and 8, the last two.
			AnimationClip[] clips = new AnimationClip[9];
			clips[0] = Clip("HenshinText", 1f);
			for (int star = 1; star <= 4; star++) {
				clips[star * 2 - 1] = Clip("PiecesGachaStar" + star, 1f, StartAndComplete("PiecesGachaStar"));
				clips[star * 2] = Clip("PiecesGachaTextStar" + star, 1f, StartAndComplete("PiecesGachaStarText"));
			}
			return ScreenPrefab(Set(gacha.AddComponent<GachaUIController>(), "UIAnim", AddAnimator(gacha, clips)), null, "NextButton:OnClickNext");
		}

		private static GameObject FeverUI() {
			GameObject fever = Node("FeverUI", prefabs);
			Transform lights = Node("FeverLightParent", fever.transform).transform;
			for (int i = 0; i < 2; i++) {
				GameObject light = Node("FeverLight" + i, lights);
				// Each light gets its own new material instance, so changing one light's material
				// leaves the other unchanged.
				light.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("FeverLight"));
				light.AddComponent<FeverLightController>();
			}
			// The fever screen wires no buttons.
			return ScreenPrefab(Set(fever.AddComponent<FeverUIController>(), "FeverLightParent", lights), null);
		}

		private static GameObject GachaInfoUI() {
			GameObject info = Node("CustomDialogGachaInfoUI", prefabs);
			// The slide-in and slide-out clips each carry start and complete events built from
			// their own names.
			return ScreenPrefab(Set(info.AddComponent<CustomDialogGachaInfoUIController>(), "animator", AddAnimator(info,
				Clip("GachaInfoSlideIn", 0.5f, StartAndComplete("GachaInfoSlideIn")),
				Clip("GachaInfoSlideOut", 0.5f, StartAndComplete("GachaInfoSlideOut")))), null,
				"ReturnButton:OnClickReturn", "BonusButton:OnClickBonus");
		}
		#endregion
	}
}
