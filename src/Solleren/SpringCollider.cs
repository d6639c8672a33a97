using UnityEngine;

namespace Solleren
{
    public class SpringCollider : MonoBehaviour
    {
        public Vector3 addPosition;
        public float radius = 0.5f;

        /// <summary>
        /// When the collider is selected, draws a green wire sphere around it in the scene view.
        /// </summary>

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position + addPosition, radius);
        }

        /// <summary>
        /// Multiplies the current radius rather than the initial one, so repeated sets compound.
        /// From 0.5, setting 2 gives 1 and setting 2 again gives 2.
        /// </summary>
        public float RadiusAdjust { set { this.radius = radius * value; } }
    }
}
