// Stand-in for the Unity engine (UnityEngine): Transform with a real parent chain, and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        // Like the engine, a rotation that is not a number is refused and the old one kept.
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = float.IsNaN(value.x + value.y + value.z + value.w) ? m_LocalRotation : value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 q = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Rotate(Vector3 eulers) => localRotation = m_LocalRotation * Quaternion.Euler(eulers);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            AttachTo(p, -1);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0f ? worldScale.x : worldScale.x / ps.x, ps.y == 0f ? worldScale.y : worldScale.y / ps.y, ps.z == 0f ? worldScale.z : worldScale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.RefreshTree(gameObject);
            }
        }

        // Moves this transform into p's children (or the scene roots) at index (-1: last), keeping local values.
        internal void AttachTo(Transform p, int index)
        {
            Siblings?.Remove(this);
            parentTransform = p;
            List<Transform> list = Siblings;
            list?.Insert(index < 0 || index > list.Count ? list.Count : index, this);
        }

        internal void Detach()
        {
            Siblings?.Remove(this);
            parentTransform = null;
        }

        private List<Transform> Siblings => parentTransform != null ? parentTransform.children : gameObject.registered ? Engine.Roots : null;

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings;
            if (list != null)
            {
                list.Remove(this);
                list.Insert(index < 0 ? 0 : index > list.Count ? list.Count : index, this);
            }
        }

        // A direct child by name, or an a/b path of children; inactive ones too.
        public Transform Find(string n)
        {
            string[] parts = n.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
            foreach (Transform child in children)
            {
                Transform found = child.FindPath(parts, 0, false);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal Transform FindPath(string[] parts, int index, bool activeOnly)
        {
            if (name != parts[index] || activeOnly && !gameObject.activeInHierarchy)
            {
                return null;
            }
            if (index == parts.Length - 1)
            {
                return this;
            }
            foreach (Transform child in children)
            {
                Transform found = child.FindPath(parts, index + 1, activeOnly);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // A snapshot, so callers may destroy or reparent children while looping.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// Anchors and offsets here are stored values only. Setting them moves nothing and never
    /// changes localPosition, whereas Unity's RectTransform derives its position and size from
    /// them.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_OffsetMin = new Vector2(-50f, -50f);
        [SerializeField] private Vector2 m_OffsetMax = new Vector2(50f, 50f);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 offsetMin { get => m_OffsetMin; set => m_OffsetMin = value; }
        public Vector2 offsetMax { get => m_OffsetMax; set => m_OffsetMax = value; }
    }
}
