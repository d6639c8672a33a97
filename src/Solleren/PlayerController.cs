/*
 * Drives a player character that runs forward once launched, attacks when it reaches the target,
 * misses at the destroy area, and walks between a spawn spot and a set position near the stage.
 * The IsLaunch, IsRunAble and IsSetposition flags hold its state, and Update moves it only while
 * launched and runnable. Animation events at the end of an attack or a miss reset it to spawn and
 * deactivate it, and other events forward to the UI, camera and sound managers. Forward speed is
 * static, so every instance shares it.
 */
namespace Solleren
{
	using UnityEngine;
	using System;
	using System.Collections;
	
	public class PlayerController : MonoBehaviour {

		[SerializeField] private Animator anim;
		[SerializeField] private GameObject LeftHandWeapon;
		[SerializeField] private GameObject RightHandWeapon;
		[HideInInspector] public Transform HeadBone;

		[SerializeField] SkinnedMeshRenderer[] SkMeshRenderers;

		private const float FORWARD_MINIMUN = 5f;
		private bool _isRunAble = true;
		private bool _isLaunch = false;

		private bool _isSetposition = false;
		private static float _forwardSpeed = 0f;

		private void Awake()
		{
			// Walks six levels down the first-child chain, so it depends on the prefab hierarchy
			// and throws if any level has no child.
			HeadBone = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0);
		}

		private void OnEnable()
		{
			// On each enable, every material of each listed renderer gets the shader PlayerManager
			// provides. Reading materials gives per-renderer instances.
			foreach( SkinnedMeshRenderer SkMeshRenderer in SkMeshRenderers )
			{
				foreach( Material material in SkMeshRenderer.materials )
				{
					material.shader = PlayerManager.Instance.CharacterUnShadowShader;
				}
			}
		}

		// Update is called once per frame
		private void Update ()
		{
			// A hit on the target or the destroy area clears IsRunAble, which stops movement here.
			if( IsLaunch && IsRunAble )
			{
				anim.SetBool("Stand", false);
				anim.SetBool("Run", true);
				// Translate works in local space by default, so the character moves along its own
				// facing at ForwardSpeed units per second.
				transform.Translate( Vector3.forward * Time.deltaTime * ForwardSpeed);
			}
		}

		private void OnTriggerEnter( Collider col )
		{
			// The checks run in order: the destroy area always causes a miss, even when not
			// runnable. The spread body and any object whose name contains Player are ignored, and
			// other colliders count only while runnable.
			if( col.gameObject.name == "DestroyArea" ) {
				IsRunAble = false;
				PlayAnim("AttackMiss");
				CameraManager.Instance.ReservationMoveDefTween();
			} else if( col.gameObject.name == SpreadBodyManager.SPREAD_BODY_GAMEOBJECT_NAME ) {
				return;
			} else if( col.gameObject.name.Contains("Player") ) {
				return;
			} else if( IsRunAble == true ) {

				if( col.gameObject.name == "Target" ) {
					// A rush type keeps running through the target instead of stopping to attack.
					if (PlayerManager.Instance.ActivePlayerClass.SpecialType != "rush") {
						IsRunAble = false;
						// Takes the target's x and y but keeps its own z, and turns to the
						// target's yaw minus 180; a target at 30° gives -150°.
						transform.position = new Vector3(col.transform.position.x, col.transform.position.y, transform.position.z);
						transform.eulerAngles = new Vector3(col.transform.eulerAngles.x, col.transform.eulerAngles.y - 180f, col.gameObject.transform.eulerAngles.z);
						PlayAnim("Attack");
					}
				}
			}
		}

		private void PlayAnim( string Lanim )
		{
			anim.SetBool("Stand", false);
			anim.SetBool("Run", false);
			// Restarts the named state on layer 0 from its start, even if it is already playing.
			anim.Play(Lanim, 0, 0f);
		}

		public void SetWeapon( WeaponHandType type )
		{
			switch( type )
			{
				case WeaponHandType.RIGHT:
					LeftHandWeapon.SetActive (false);
					RightHandWeapon.SetActive (true);
					break;
				case WeaponHandType.LEFT:
					LeftHandWeapon.SetActive (true);
					RightHandWeapon.SetActive (false);
					break;
				case WeaponHandType.BOTH:
					LeftHandWeapon.SetActive (true);
					RightHandWeapon.SetActive (true);
					break;
				case WeaponHandType.NONE:
					LeftHandWeapon.SetActive (false);
					RightHandWeapon.SetActive (false);
					break;
				// Any other value hides both weapons, the same as NONE.
				default:
					LeftHandWeapon.SetActive (false);
					RightHandWeapon.SetActive (false);
					break;
			}
		}

		public float ForwardSpeed
		{
			get
			{
				// A stored value of zero or less is replaced by the active class's base speed when
				// read.
				if( _forwardSpeed <= 0f )
				{
					_forwardSpeed = PlayerManager._CharacterSpeed[PlayerManager.Instance.ActivePlayerClass.Speed];
				}
				return _forwardSpeed;
			}
			set
			{
				// The value is a multiplier on the class speed; 1.5 with a base of 4 stores 6 for
				// every instance. A product of zero or less falls back to the base speed on the
				// next read.
				_forwardSpeed = value * PlayerManager._CharacterSpeed[PlayerManager.Instance.ActivePlayerClass.Speed];
			}
		}
		public bool IsLaunch
		{
			get
			{
				return _isLaunch;
			}
			set
			{
				_isLaunch = value;
			}
		}
		public bool IsRunAble
		{
			get
			{
				return _isRunAble;
			}
			set
			{
				_isRunAble = value;
			}
		}
		public bool IsSetposition
		{
			get
			{
				return _isSetposition;
			}
			set
			{
				_isSetposition = value;
			}
		}

		#region [animation event]
		private void OnAnimationAttackComplete() {

			// Resets to spawn and deactivates, then releases the camera's look target.
			InitPlayerGameObjectStatus();

			CameraManager.Instance.HomeGameLookUpdateTarget = null;
		}

		private void OnAnimationAttackMissComplete() {

			InitPlayerGameObjectStatus();
			CameraManager.Instance.HomeGameLookUpdateTarget = null;
		}

		private void OnAniamtionSelectPoseCompete() {

			GameManager.Instance.SelectPlayerUIController.CallAnimaitonSelectPoseComplete();
		}

		private void OnAnimationFeverPoseStart() {

		}

		private void OnAnimationFeverPoseComplete() {

			GameManager.Instance.FeverUIController.OnAnimationFeverPoseComplete();
		}

		private void OnAnimationHenshinStart() {

			GameManager.Instance.GachaUIController.OnStartUIAnimation();
		}

		private void OnAnimationHenshinJumpStart() {
			SoundManager.Instance.PlayEffect(EffectType.GACHA_1, true, 1.0f);
			
			Hashtable ht = new Hashtable();
			ht.Add("easetype", "easeInCubic");
			// Rises 60 units above the current local position over one second, starting slow.
			ht.Add("position", Vector3.up * 60.0f + transform.localPosition);
			ht.Add("time", 1.0f);

			iTween.MoveTo(gameObject, ht);

			CameraManager.Instance.StartGachaChaseTargetAnimation();
		}

		private void OnAnimationHenshinComplete() {

			GameManager.Instance.GachaUIController.OnStartLightBallRespawnAnimation();

		}

		private void OnAnimationJumpKickStart() {

		}

		private void OnAnimationJumpKickComplete() {

		}

		private void OnAnimationJumpKickedPoseStart() {
			
		}
		
		private void OnAnimationJumpKickedPoseComplete() {

		}

		private void OnAnimationJumpKickedPoseEndStart() {
			
		}
		
		private void OnAnimationJumpKickedPoseEndComplete() {

		}
		#endregion

		#region [private methods]
		private void InitPlayerGameObjectStatus() {

			// Returns to the spawn offset from the stage and resets all three flags. Because the
			// object is deactivated after this, it must be enabled again before the next launch.
			transform.localPosition = GameStatusClass.Stage.Position + PlayerManager.ResponePosiPlus;
			transform.eulerAngles = PlayerManager.ResponeRotaPlus;

			PlayAnim("Stand");

			IsLaunch = false;
			IsRunAble = true;
			IsSetposition = false;

			gameObject.SetActive(false);
		}
		#endregion

		#region [public methods]
		public void MoveToSetposition()
		{
			// Run is set even when already in place, and the else branch switches straight to
			// Stand.
			PlayAnim ("Run");

			if( IsSetposition == false ) {

				Hashtable ht = new Hashtable();
				ht.Add("position", GameStatusClass.Stage.Position + PlayerManager.SetPositionPlus);
				// Looking at the destination turns the character toward where it runs.
				ht.Add("looktarget", GameStatusClass.Stage.Position + PlayerManager.SetPositionPlus);
				ht.Add("easetype", "linear");
				ht.Add("oncomplete","OnITweenCallbackMoveToSetposition");
				ht.Add("oncompletetarget", this.gameObject);
				ht.Add("time", 1f);
				iTween.MoveTo(gameObject, ht);				
			} else {
				// Already at the set position, so the end state is applied at once without a
				// tween.
				OnITweenCallbackMoveToSetposition();
			}
		}

		private void OnITweenCallbackMoveToSetposition()
		{
			transform.eulerAngles = PlayerManager.PlayerRotaPlus;
			
			PlayAnim ("Stand");
			// Writes the final position directly, so the direct call and the finished tween leave
			// the character in the same spot.
			transform.localPosition = GameStatusClass.Stage.Position + PlayerManager.SetPositionPlus;
			
			IsSetposition = true;
			
			CameraManager.Instance.HomeGameLookUpdateTarget = null;
		}
		
		public void MoveToDefposition()
		{
			// Acts only while at the set position; IsSetposition stays true until the return tween
			// completes.
			if( IsSetposition == true )
			{
				PlayAnim ("Run");
				
				Hashtable ht = new Hashtable();
				ht.Add("position", GameStatusClass.Stage.Position + PlayerManager.ResponePosiPlus);
				ht.Add("looktarget", GameStatusClass.Stage.Position + PlayerManager.ResponePosiPlus);
				ht.Add("easetype", "linear");
				ht.Add("oncomplete","OnITweenCallbackMoveToDefposition");
				ht.Add("oncompletetarget", this.gameObject);
				ht.Add("time", 1f);
				iTween.MoveTo(gameObject, ht);
			}
		}
		
		private void OnITweenCallbackMoveToDefposition()
		{
			transform.eulerAngles = PlayerManager.ResponeRotaPlus;
			PlayAnim ("Stand");
			
			IsSetposition = false;
		}
		#endregion
	}
}
