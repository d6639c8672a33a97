/*
 * Supplies world-space positions of UI anchor points held as serialized transforms, through a
 * lazily cached singleton. Coin, crystal and target positions come straight from their transforms,
 * while the front-target, soul-damage text and combo text positions treat the transform's position
 * as screen pixels and convert it through the main camera.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Solleren
{
	public class MappingCanvasManager : MonoBehaviour
	{
		private static MappingCanvasManager _instance;
		#region Transform
		[SerializeField]
		private Transform MappingCoinIconTransform;
		[SerializeField]
		private Transform MappingCrystalIconTransform;
		[SerializeField]
		private Transform MappingTargetTransform;
		[SerializeField]
		private Transform MappingTargetFrontTransform;
		[SerializeField]
		private Transform MappingSoulDamageTextTransform;
		[SerializeField]
		private Transform MappingComboTextTransform;
		#endregion

		public static MappingCanvasManager Instance
		{
			get
			{
				// The scene lookup by object name runs only while nothing is cached; later calls
				// reuse the stored component.
				_instance = _instance ?? (_instance = GameObject.Find("MappingCanvasManager").GetComponent<MappingCanvasManager>());
				return _instance;
			}
		}

		public Vector3 HomeGameUICoinIconWorldPosition
		{
			get
			{
				return MappingCoinIconTransform.position;
			}
		}

		public Vector3 HomeGameUICrystalIconWorldPosition
		{
			get
			{
				return MappingCrystalIconTransform.position;
			}
		}

		public Vector3 HomeGameUITargetWorldPosition
		{
			get
			{
				return MappingTargetTransform.position;
			}
		}
		public Vector3 HomeGameUITargetFrontWorldPosition
		{
			get
			{
				// ScreenToWorldPoint reads the position's z as distance in front of the camera, so
				// the mapped transform's depth sets how far away the result lies.
				return Camera.main.ScreenToWorldPoint(MappingTargetFrontTransform.position);
			}
		}

		public Vector3 HomeGameUISoulDamageTextWorldPosition
		{
			get
			{
				return Camera.main.ScreenToWorldPoint(MappingSoulDamageTextTransform.position);
			}
		}

		public Vector3 HomeGameUIComboTextWorldPosition
		{
			get
			{
				return Camera.main.ScreenToWorldPoint(MappingComboTextTransform.position);
			}
		}
	}

}
