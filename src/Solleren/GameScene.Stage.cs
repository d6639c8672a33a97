/*
 * Builds the home stage in code. CreateStage makes the target manager with a respawn point at each
 * end of every lane and a ring of destroy areas, the player and spread body managers, the home
 * stage with its opponent and animated decorations, the piece manager, and the environment with
 * the gacha stage, filling serialized fields through Set. CreateModels registers player, target
 * and sprite target models under resource paths built from tags in the player and stage JSON.
 * Every model is an empty object under prefabs that carries an Animator with named clips. The
 * helpers used here are shared with CreateCanvas.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// ホームステージ（ターゲットのレーン、プレイヤー、相手、ピース）とモデルのプレハブ
	/// </summary>
	public static partial class GameScene {
		/// <summary>
		/// ステージ位置から見たレーンの奥行き（ターゲットはx方向に歩き、プレイヤーはz方向に走る）
		/// </summary>
		private static readonly float[] LANES = new float[] { -2f, 2f, 6f };
		private const float RESPAWN_X = 18f;
		private const string HEROINE_TAG = "heroine";

		private static GameObject opponent;

		private static void CreateStage() {
			Vector3 stagePosition = GameStatusClass.Stage.Position;

			GameObject target = Node("TargetManager", null, false);
			Transform respawnParent = Node("TargetRespawnParent", target.transform, false).transform;
			GameObject[] right = new GameObject[LANES.Length];
			GameObject[] left = new GameObject[LANES.Length];
			// With three lanes this makes RespawnRight0 to 2 at x 18 and RespawnLeft0 to 2 at x
			// -18, each at z -2, 2 and 6.
			for (int i = 0; i < LANES.Length; i++) {
				// A yaw of 270 turns the right-hand points toward -x, and 90 turns the left-hand
				// ones toward +x, so both face the stage.
				right[i] = Respawn("RespawnRight" + i, respawnParent, new Vector3(RESPAWN_X, 0f, LANES[i]), 270f);
				left[i] = Respawn("RespawnLeft" + i, respawnParent, new Vector3(-RESPAWN_X, 0f, LANES[i]), 90f);
			}
			// レーンの両端、走る先、斜めと真横に走った先で消える（どの向きに走っても届く）
			DestroyArea(respawnParent, new Vector3(26f, 0f, 2f), 6f);
			DestroyArea(respawnParent, new Vector3(-26f, 0f, 2f), 6f);
			DestroyArea(respawnParent, new Vector3(0f, 0f, 26f), 10f);
			DestroyArea(respawnParent, new Vector3(23f, 0f, 23f), 13f);
			DestroyArea(respawnParent, new Vector3(-23f, 0f, 23f), 13f);
			DestroyArea(respawnParent, new Vector3(24f, 0f, -10f), 8f);
			DestroyArea(respawnParent, new Vector3(-24f, 0f, -10f), 8f);
			// Field names and their values alternate in the argument list, and Set returns the
			// component it was given.
			Set(target.AddComponent<TargetManager>(),
				"RespawnsRight", right,
				"RespawnsLeft", left,
				"TargetRespawnParent", respawnParent,
				"TargetParent", Node("TargetParent", target.transform, false).transform,
				"SpriteTargetParent", Node("SpriteTargetParent", target.transform, false).transform,
				"CharacterShader", Shader.Find("Character"),
				"CharacterUnShadowShader", Shader.Find("CharacterUnShadow"));

			GameObject player = Node("PlayerManager", null, false);
			Set(player.AddComponent<PlayerManager>(),
				"PlayerParent", Node("PlayerParent", player.transform, false).transform,
				"CharacterUnShadowShader", Shader.Find("CharacterUnShadow"));

			// SpreadBody is a template under prefabs with a collider and a trail;
			// SpreadBodyManager receives it along with a parent node of its own.
			GameObject spreadBody = Node("SpreadBody", prefabs, false);
			spreadBody.AddComponent<CapsuleCollider>().radius = 0.5f;
			Set(spreadBody.AddComponent<SpreadBodyController>(), "trailRenderer", spreadBody.AddComponent<TrailRenderer>());
			GameObject spreadBodyManager = Node("SpreadBodyManager", null, false);
			Set(spreadBodyManager.AddComponent<SpreadBodyManager>(),
				"SpreadBodyGameObject", spreadBody,
				"SpreadBodyParent", Node("SpreadBodyParent", spreadBodyManager.transform, false).transform);

			// ホームステージ：相手とその奥の飾り
			Transform homeStage = Node("HomeStage", null, false).transform;
			// The home stage stands 15 units along +z from the stage position.
			homeStage.position = stagePosition + Vector3.forward * 15f;
			// SoulDamage gets start and complete event names from StartAndComplete;
			// JumpKickedDamage gets no events.
			opponent = Model("Opponent", homeStage, Clip("SoulDamage", 0.5f, StartAndComplete("SoulDamage")), Clip("JumpKickedDamage", 1f));
			opponent.AddComponent<OpponentController>();
			GameObject windmill = Node("Windmill", homeStage, false);
			Set(windmill.AddComponent<RotateAnimationController>(), "RotateY1", 30, "SelectGameEventType", GameEventType.HOME_GAME);
			GameObject sea = Node("Sea", homeStage, false);
			MeshRenderer seaRenderer = sea.AddComponent<MeshRenderer>();
			seaRenderer.sharedMaterial = new Material(Shader.Find("Sea"));
			// The controller receives the renderer's own material instance, so its changes to
			// _MainTex show up on the sea.
			Set(sea.AddComponent<MaterialAnimationController>(),
				"AddOffSetX", 0.01f,
				"SelectGameEventType", GameEventType.HOME_GAME,
				"SelectMaterial", seaRenderer.sharedMaterial,
				"SelectPropertyName", "_MainTex",
				"SelectMaterialAnimationEventType", 1);
			Set(sea.AddComponent<SortingLayer>(), "layerName", "Background", "orderInLayer", -1);

			GameObject piece = Node("GamePieceManager", null, false);
			// This is the opponent created above, so BeatOpponentUIController instantiates copies
			// of this same model.
			Set(piece.AddComponent<GamePieceManager>(),
				"Opponent", opponent,
				"OwnInsanityGameObject", Model("OwnInsanity", prefabs),
				"DropCoinGameObject", DropPiece<DropCoinController>("DropCoin", "Coin_DropBound"),
				"DropCrystalGameObject", DropPiece<DropCrystalController>("DropCrystal", "Crystal_DropBound"),
				"SoulAttackBallGameObject", DropPiece<SoulAttackBallController>("SoulAttackBall", null),
				"PieceParent", Node("PieceParent", piece.transform, false).transform);

			GameObject environment = Node("EnvironmentManager", null, false);
			Transform gachaStage = Node("GachaStage", environment.transform, false).transform;
			GameObject lightCircle = Node("LightCircle", gachaStage, false);
			Node("Light", lightCircle.transform, false);
			Fill(lightCircle.AddComponent<LightCircleController>());
			// The gacha stage's respawn parent is exposed as GachaStageCharacterRespawnParent on
			// the environment manager.
			Set(environment.AddComponent<EnvironmentManager>(),
				"GachaStageCharacterRespawnParent", Node("CharacterRespawnParent", gachaStage, false).transform,
				"SkyBoxes", new Material[] { new Material(Shader.Find("Skybox/Black")) },
				"StageSkyBox", new Material(Shader.Find("Skybox/Stage")));
		}

		private static GameObject Respawn(string name, Transform parent, Vector3 position, float rotationY) {
			GameObject respawn = Node(name, parent, false);
			respawn.transform.localPosition = position;
			// Only the yaw is set, relative to the parent.
			respawn.transform.localEulerAngles = Vector3.up * rotationY;
			return respawn;
		}

		private static void DestroyArea(Transform parent, Vector3 position, float radius) {
			GameObject area = Node("DestroyArea", parent, false);
			area.transform.localPosition = position;
			// The radius sets the area's size; the capsule keeps its default height.
			area.AddComponent<CapsuleCollider>().radius = radius;
		}

		/// <summary>
		/// 落とすピース。子が飛んでいき、親ごと非表示になって使い回される
		/// </summary>
		private static GameObject DropPiece<T>(string name, string bound) where T : MonoBehaviour {
			GameObject root = Node(name, prefabs, false);
			GameObject child = Node(name + "Body", root.transform, false);
			// The controller sits on the child, which is the part ActivatePiece resets to local
			// zero before each reuse.
			T controller = child.AddComponent<T>();
			if (bound != null) {
				Set(controller, "anim", AddAnimation(child, Clip(bound, 0.5f, "OnAnimationDropBoundCompleate")));
			}
			return root;
		}

		#region Models
		private static void CreateModels() {
			// Each player in the player JSON gets a model registered at Player/ followed by its
			// tag.
			foreach (JsonNode player in LoadData.PlayerJson) {
				string tag = player["tag"].Get<string>();
				Resources.Register("Player/" + tag, PlayerModel(tag));
			}
			foreach (JsonNode stage in LoadData.StageJson) {
				string tag = stage["targetTag"].Get<string>();
				// Stages can share a target tag, so the Load check skips tags already registered
				// and each target model is built once.
				if (Resources.Load("Target/" + tag) == null) {
					GameObject target = Model(tag, prefabs, Loop("Stand"));
					target.AddComponent<CapsuleCollider>().radius = 0.5f;
					target.AddComponent<TargetController>();
					Resources.Register("Target/" + tag, target);

					// Each target also gets a sprite variant, named Sprite plus the tag, at
					// SpriteTarget/ plus the tag.
					GameObject spriteTarget = Model("Sprite" + tag, prefabs, Clip("Sprite", 0.5f, StartAndComplete("Sprite")));
					Set(spriteTarget.AddComponent<SpriteTargetController>(), "targetType", SpriteTargetController.TargetType.Target);
					Resources.Register("SpriteTarget/" + tag, spriteTarget);
				}
			}
			// A new 1×1 texture with its pivot at the bottom-left corner serves as the sprite
			// registered under CharacterSprite/heroine.
			Resources.Register("CharacterSprite/" + HEROINE_TAG, Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero));
		}

		/// <summary>
		/// 空のモデル（アニメーターとクリップのみ）
		/// </summary>
		private static GameObject Model(string name, Transform parent, params AnimationClip[] clips) {
			GameObject model = Node(name, parent, false);
			AddAnimator(model, clips);
			return model;
		}

		/// <summary>
		/// キャラクターのモデル。最初の子から6段目が頭のボーン
		/// </summary>
		private static GameObject PlayerModel(string tag) {
			GameObject model = Model(tag, prefabs,
				Loop("Stand"), Loop("Run"), Clip("StandUp", 1f),
				Clip("Attack", 0.5f, "OnAnimationAttackComplete"),
				Clip("AttackMiss", 0.5f, "OnAnimationAttackMissComplete"),
				Clip("SelectPose", 1f, "OnAniamtionSelectPoseCompete"),
				Clip("FeverPose", 1.5f, StartAndComplete("FeverPose")),
				Clip("Henshin", 3f, "OnAnimationHenshinStart", "OnAnimationHenshinJumpStart", "OnAnimationHenshinComplete"),
				Clip("JumpKick", 1f, StartAndComplete("JumpKick")),
				Clip("JumpKickedPose", 2f, StartAndComplete("JumpKickedPose")));
			model.AddComponent<CapsuleCollider>().radius = 0.5f;

			// Each name nests under the one before, giving Armature/Hips/Spine/Chest/Neck/Head,
			// and the hair with its SpringCollider hangs below Head.
			Transform bone = model.transform;
			foreach (string name in new string[] { "Armature", "Hips", "Spine", "Chest", "Neck", "Head" }) {
				bone = Node(name, bone, false).transform;
			}
			Node("Hair", bone, false).AddComponent<SpringCollider>();

			// The body renderer gets a material and no mesh; it is the only entry in
			// SkMeshRenderers.
			SkinnedMeshRenderer body = Node("Body", model.transform, false).AddComponent<SkinnedMeshRenderer>();
			body.sharedMaterial = new Material(Shader.Find("Character"));
			// anim reuses the Animator that Model already added.
			Set(model.AddComponent<PlayerController>(),
				"anim", model.GetComponent<Animator>(),
				"LeftHandWeapon", Node("LeftHandWeapon", model.transform, false),
				"RightHandWeapon", Node("RightHandWeapon", model.transform, false),
				"SkMeshRenderers", new SkinnedMeshRenderer[] { body });
			return model;
		}
		#endregion
	}
}
