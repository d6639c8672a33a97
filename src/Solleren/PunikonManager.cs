/*
 * Turns pointer presses, drags and releases on a UI element into aiming and launching the active
 * player. Awake sizes two bones from the screen width and stores the element's anchor centre in
 * screen pixels. OnDrag measures the pointer against that centre to rotate both bones, offset one
 * of them and aim the player, keeping the drag length. OnPointerUp launches only for a release
 * below the centre, then animates the offset bone back through a chained pair of iTween moves.
 * Virtual input axes are registered on enable and removed on disable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace Solleren
{
	public class PunikonManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		private static PunikonManager _instance;
		public enum AxisOption
		{
			// Options for which axes to use
			Both,               // Use both
			OnlyHorizontal,     // Only horizontal
			OnlyVertical        // Only vertical
		}

		public int MovementRange = 100;
		public AxisOption axesToUse = AxisOption.Both; // The options for the axes that the still will use
		public string horizontalAxisName = "Horizontal"; // The name given to the horizontal axis for the cross platform input
		public string verticalAxisName = "Vertical"; // The name given to the vertical axis for the cross platform input

		bool m_UseX;                          // Toggle for using the x axis
		bool m_UseY;                          // Toggle for using the Y axis
		CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;     // Reference to the joystick in the cross platform input
		CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

		private static RectTransform m_Rect;

		public Transform PunikonTrs;
		public Transform SBone;
		public Transform MBone;

		private static Vector3 m_PunikonScaleV3;
		private static Vector3 m_PunikonPosV3;
		private static bool isRight;
		private static bool isUp;
		private Vector2 m_tmpDragPos;

		public static PunikonManager Instance
		{
			get
			{
				_instance = _instance ?? (_instance = GameObject.Find("MappingCanvasManager/PunikonManager").GetComponent<PunikonManager>());
				return _instance;
			}
		} 
		private float DragSpan { get; set; }
		public float PunikonRotate { get; set; }
		public bool IsDown { get; set; }
		public bool Visivle { set { gameObject.SetActive(value); } }


		void Awake()
		{
			m_Rect = (RectTransform)transform;
			// Uniform bone scale of one eighth of the screen width, e.g. 135 on a 1080-pixel-wide
			// screen.
			m_PunikonScaleV3 = Vector3.one * Screen.width * 0.125f;
			// The anchor midpoint times the screen size gives the element's centre in pixels, e.g.
			// x anchors 0.4 and 0.6 at width 1080 give 540.
			m_PunikonPosV3 = new Vector3(Screen.width * ((m_Rect.anchorMax.x + m_Rect.anchorMin.x) / 2), Screen.height * ((m_Rect.anchorMax.y + m_Rect.anchorMin.y) / 2), 0);
			SBone.localScale = MBone.localScale = m_PunikonScaleV3;
		}

		void OnEnable()
		{
			CreateVirtualAxes();
		}

		void Update()
		{

		}

		/// <summary>
		/// OnDisable removes only the axes flagged here, so the flags and the registrations must
		/// stay paired.
		/// </summary>
		void CreateVirtualAxes()
		{
			// set axes to use
			m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
			m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

			// create new axes based on axes to use
			if (m_UseX)
			{
				m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
				CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
			}
			if (m_UseY)
			{
				m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
				CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
			}
		}

		void OnDisable()
		{
			// remove the joysticks from the cross platform input
			if (m_UseX)
			{
				m_HorizontalVirtualAxis.Remove();
			}
			if (m_UseY)
			{
				m_VerticalVirtualAxis.Remove();
			}
		}

		public void OnDrag(PointerEventData data)
		{
			isRight = m_PunikonPosV3.x < data.position.x;
			isUp = m_PunikonPosV3.y < data.position.y;
			var forward = Mathf.Abs(m_PunikonPosV3.x - data.position.x);
			var withs = Mathf.Abs(m_PunikonPosV3.y - data.position.y);
			// Pointer angle against the horizontal in degrees, negative above the centre; e.g. 100
			// right and 100 below gives 45, and a pointer straight below (forward 0) gives 90
			// because the float division yields infinity.
			var angle = isUp ? -(Mathf.Atan(withs / forward) * 180 / Mathf.PI) : (Mathf.Atan(withs / forward) * 180 / Mathf.PI);
			// Continuing the example, 45 below-right gives -45 here and straight below gives 0;
			// the player aim on the last line gets -45 too, and the left mirror gives 45.
			PunikonRotate = isRight ? -(90 - angle) : 90 - angle;
			SBone.localRotation = Quaternion.Euler(new Vector3(PunikonRotate, 270, 270));

			// The y offset is centre minus pointer, the reverse of x, so the bone's local y runs
			// opposite to screen y.
			MBone.localPosition = new Vector3(data.position.x - m_PunikonPosV3.x, m_PunikonPosV3.y - data.position.y, m_PunikonPosV3.z);
			MBone.localRotation = Quaternion.Euler(new Vector3(PunikonRotate, 270, 270));

			// The larger axis distance, not the straight-line length, becomes the launch speed in
			// OnPointerUp.
			DragSpan = (forward > withs) ? forward : withs;

			PlayerManager.Instance.SetPlayerLunchRotate(isRight ? (angle - 90f) : (90 - angle));
		}


		public void OnPointerDown(PointerEventData data)
		{
			SBone.localPosition = Vector3.zero;
			MBone.localPosition = Vector3.zero;
			// No drag yet: a release without one cancels, as a release above the centre does.
			isUp = true;
			IsDown = true;
			CameraManager.Instance.MoveTopTween();
			PlayerManager.Instance.ActivePlayerController.MoveToSetposition();
		}

		public void OnPointerUp(PointerEventData data)
		{
			IsDown = false;

			// The return animation and camera reservation run on every release, before the checks
			// below can return early.
			ITweenPunikonFusionBone(MBone.gameObject, SBone);
			CameraManager.Instance.ReservationMoveDefTween();
			if(GameManager.Instance.HomeGameUIController.IsNextStage || GameManager.Instance.ActiveEventType == GameEventType.CUSTOM_DIALOG_TUTORIAL_FEVER || GameManager.Instance.ActiveEventType == GameEventType.CUSTOM_DIALOG_LAUNCH_EMPTY)
				return;
			
			// A launch needs launches left, the player at its set position and a release below the
			// centre; a drag span of 200 gives a forward speed of 14.
			if(PlayerManager.PlayerLaunchAbleCount > 0)
			{
				if(PlayerManager.Instance.ActivePlayerController.IsSetposition)
				{
					if(!isUp)
					{
						PlayerManager.Instance.ActivePlayerController.ForwardSpeed = Mathf.Abs(DragSpan * 0.07f);
						PlayerManager.PlayerLaunchAbleCount--;
						CameraManager.Instance.HomeGameLookUpdateTarget = PlayerManager.Instance.ActivePlayerController.HeadBone;
						PlayerManager.Instance.GoLaunchPlayer();
						GameManager.Instance.HomeGameUIController.RefreshFooterLaunchCountImage();
					}
					else
					{
						PlayerManager.Instance.SetPlayerLunchRotate(0);
					}
				}
			}
			else
			{
				// A release below with no launches left plays the empty-launch animation and opens
				// its dialog only from the plain home-game event.
				if(!isUp)
				{
					GameManager.Instance.HomeGameUIController.OnLaunchEmpltyAnimation();
					if(GameManager.Instance.ActiveEventType == GameEventType.HOME_GAME)
						GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_LAUNCH_EMPTY);
				}
				else
				{
					PlayerManager.Instance.SetPlayerLunchRotate(0);
				}
			}
		}


		/// Punikonの融合アニメーション
		void ITweenPunikonFusionBone(GameObject target, Transform transformTo)
		{
			// 移動方向 
			var directionX = transformTo.localPosition.x - target.transform.localPosition.x;
			var directionY = transformTo.localPosition.y - target.transform.localPosition.y;
			var directionV3 = new Vector3(directionX, directionY, 0);

			var tmpTable = new Hashtable();
			tmpTable.Add("target", target);
			tmpTable.Add("transformTo", transformTo);
			tmpTable.Add("bouncV3", directionV3);

			Hashtable hashtable = new Hashtable();
			hashtable.Add("position", transformTo.localPosition);
			hashtable.Add("islocal", true);
			hashtable.Add("time", 0.05f);
			hashtable.Add("easetype", iTween.EaseType.linear);
			hashtable.Add("oncomplete", "ITweenPunikonFusionBone2");
			hashtable.Add("oncompleteparams", tmpTable);
			hashtable.Add("oncompletetarget", gameObject);
			// Moves the offset bone onto the resting bone in 0.05 seconds, then iTween calls
			// ITweenPunikonFusionBone2 on this object with tmpTable.
			iTween.MoveTo(target, hashtable);
		}
		/// Punikonのバウンドアニメーション
		void ITweenPunikonFusionBone2(Hashtable param)
		{
			// The bounce runs only when both entries exist with exactly these types.
			if(param["target"] != null 
				&& param["transformTo"] != null
				&& param["target"].GetType() == typeof(GameObject) 
				&& param["transformTo"].GetType() == typeof(Transform))
			{
				(param["target"] as GameObject).transform.position = (param["transformTo"] as Transform).position;
				Transform transformTo = param["transformTo"] as Transform;
				Vector3 startPos = transformTo.localPosition;
				Vector3 bouncV3 = (Vector3)param["bouncV3"];

				// The resting bone swings 15 percent of the pull each way, then 7.5 percent, and
				// ends at rest; a pull of (0,100) visits y offsets 15, -15, 7.5, -7.5, 0.
				Vector3[] posvec3s = {
					startPos + bouncV3 * 0.15f,
					startPos - bouncV3 * 0.15f,
					startPos + bouncV3 * 0.075f,
					startPos - bouncV3 * 0.075f,
					startPos
				};

				Hashtable hashtable = new Hashtable();
				hashtable.Add("path", posvec3s);
				hashtable.Add("movetopath", false);
				hashtable.Add("time", 0.1f);
				hashtable.Add("islocal", true);
				hashtable.Add("easetype", iTween.EaseType.linear);
				hashtable.Add("oncomplete", "ITweenPunikonFusionBone3");
				hashtable.Add("oncompletetarget", gameObject);
				iTween.MoveTo(transformTo.gameObject, hashtable);
			}
		}




	}

}
