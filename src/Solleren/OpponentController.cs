/*
 * Records the object's local position and rotation in Awake and snaps back to them at both the
 * start and the end of the soul-damage sequence, discarding any displacement made in between.
 */
using UnityEngine;

namespace Solleren
{
    public class OpponentController : MonoBehaviour
    {

        private Vector3 originalPosition;
        private Quaternion originalRotation;

        // Use this for initialization
        void Awake()
        {
            originalPosition = transform.localPosition;
            originalRotation = transform.localRotation;
        }

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnAnimationSoulDamageStart()
        {
            // Resetting at the start as well as on completion means each sequence begins from the
            // recorded pose.
            transform.localPosition = originalPosition;
            transform.localRotation = originalRotation;            
        }

        void OnAnimationSoulDamageComplete()
        {
            transform.localPosition = originalPosition;
            transform.localRotation = originalRotation;            
        }
    }
}
