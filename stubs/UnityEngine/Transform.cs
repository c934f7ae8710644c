// Stand-in for the Unity engine: Transform (hierarchy and positions; world position = parent's + local, no rotation or scale applied).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The world rotation composes the parents' rotations, but the world position only adds the
    /// parents' positions, so a child of a rotated or scaled parent lands elsewhere than in Unity.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws its own out-of-bounds exception.
        /// </summary>
        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// The child with that name, or the descendant at that '/' path; inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves under parent (null: to the root); worldPositionStays keeps the world position and rotation.
        /// Activation and deactivation follow the new parent's state.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null)
            {
                Lifecycle.RemoveReference(_parent._children, this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (was != gameObject.activeInHierarchy)
            {
                Lifecycle.ActiveChanged(gameObject, !was);
            }
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        /// <summary>
        /// Only subtracts this transform's world position, whereas Unity also undoes its rotation
        /// and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return position - this.position;
        }

        /// <summary>
        /// Puts other in this transform's place (AddComponent of a RectTransform).
        /// </summary>
        internal void ReplaceWith(Transform other)
        {
            other._parent = _parent;
            other._localPosition = _localPosition;
            other._localRotation = _localRotation;
            other._localScale = _localScale;
            other._children.AddRange(_children);
            foreach (Transform child in _children)
            {
                child._parent = other;
            }
            if (_parent != null)
            {
                _parent._children[_parent._children.FindIndex(x => ReferenceEquals(x, this))] = other;
            }
        }
    }
}
