/*
 * Transform gives a game object a position and rotation relative to an optional parent, and keeps
 * a cached LocalToWorld matrix for every node in the hierarchy. Setting LocalPosition or
 * LocalRotation rebuilds that matrix for the node and then, depth first, for every descendant,
 * because each child multiplies in its parent's matrix. World Position and Rotation are derived
 * from those local values and the parent. SetActive and Destroy walk down the same child list, so
 * activation and destruction reach the whole subtree.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameCore
{
    public class Transform : GameObject, IEnumerable<Transform>, ITransform
    {
        public Matrix LocalToWorld { get; private set; }

        /// <summary>
        /// Stored as objects and cast to Transform when enumerated.
        /// </summary>
        internal readonly List<object> children = new List<object>();

        protected Matrix model = Matrix.Identity;

        public int ChildCount => children.Count;

        public Transform()
        {
            Position = Vector2.Zero;
        }

        public void SetActive(bool value)
        {
            bool previousValue = ActiveInScene;

            // activeSelf records what was asked; active is the effective state, which becomes true
            // only if there is no parent or the parent is active in the scene.
            activeSelf = value;

            if (value == false)
            {
                active = value;
            }
            else if (Parent == null)
            {
                active = value;
            }
            else if (Parent.ActiveInScene == true)
            {
                active = value;
            }

            // The enable or disable events fire only on an actual change of ActiveInScene, not on
            // repeated calls with the same value.
            if (previousValue == false && ActiveInScene == true)
            {
                GameObject_Enable(this, EventArgs.Empty);
                OnEnable();
            }
            else if (previousValue == true && ActiveInScene == false)
            {
                GameObject_Disable(this, EventArgs.Empty);
                OnDisable();
            }

            // Children go through the private overload, which leaves their own activeSelf
            // unchanged.
            foreach (Transform transform in this)
            {
                SetActive(transform, value);
            }
        }

        private void SetActive(Transform transform, bool value)
        {
            bool previousValue = transform.ActiveInScene;

            if (value == false)
            {
                transform.active = value;
            }
            else if (transform.Parent == null)
            {
                // A child turns back on only if its own activeSelf is true, so a child that was
                // switched off itself stays off when an ancestor is re-enabled.
                if (transform.activeSelf)
                {
                    transform.active = value;
                }
            }
            else if (transform.activeSelf == true && transform.Parent.ActiveInScene == true)
            {
                transform.active = value;
            }

            if (previousValue == false && transform.ActiveInScene == true)
            {
                transform.GameObject_Enable(transform, EventArgs.Empty);
                transform.OnEnable();
            }
            else if (previousValue == true && transform.ActiveInScene == false)
            {
                transform.GameObject_Disable(transform, EventArgs.Empty);
                transform.OnDisable();
            }

            foreach (Transform transformChild in transform)
            {
                SetActive(transformChild, value);
            }
        }

        public override bool IsVisible
        {
            get
            {
                Vector2 cameraPos = Camera.WorldToViewportPoint(Position);
                // The culling test uses only the position point, with no margin for size.
                if (cameraPos.X < 0 || cameraPos.X > Screen.Width || cameraPos.Y < 0 || cameraPos.Y > Screen.Height) { return false; }
                else { return true; }
            }
        }

        private Vector2 localPosition;
        public Vector2 Position
        {
            // The world position is the local origin pushed through LocalToWorld.
            get { return Vector2.Transform(Vector2.Zero, LocalToWorld); }
            set
            {
                if (parent == null)
                {
                    LocalPosition = value;
                }
                else
                {
                    // A world position is converted into the parent's space with the inverse of
                    // the parent's matrix before it is stored.
                    LocalPosition = Vector2.Transform(value, Matrix.Invert(Parent.LocalToWorld));
                }
            }
        }
        public Vector2 LocalPosition
        {
            get { return localPosition; }
            set
            {
                localPosition = value;
                // Every write rebuilds this node's matrix and its whole subtree.
                UpdateAll(this);
            }
        }

        float localRotation;
        public float LocalRotation
        {
            get { return localRotation; }
            set
            {
                // The stored value is wrapped to the range -pi to pi; for example, 4 pi / 3 is
                // stored as -2 pi / 3.
                localRotation = MathHelper.WrapAngle(value);
                UpdateAll(this);
            }
        }

        /// <summary>
        /// Parents are rebuilt before their children because each child's matrix reads its parent's
        /// LocalToWorld.
        /// </summary>
        void UpdateAll(Transform parent)
        {
            parent.UpdateLocalToWorldMatrix();
            foreach (Transform child in parent.children)
            {
                UpdateAll(child);
            }
        }

        public float Rotation
        {
            get
            {
                if (parent == null)
                {
                    return LocalRotation;
                }
                else
                {
                    // The world rotation is the sum of the ancestors' local rotations and is not
                    // wrapped.
                    return Parent.Rotation + LocalRotation;
                }
            }
            set
            {
                if (parent == null)
                {
                    LocalRotation = value;
                }
                else
                {
                    LocalRotation = value - Parent.Rotation;
                }
            }
        }

        protected object parent;
        public Transform Parent
        {
            get
            {
                return (Transform)parent;
            }
            set
            {
                SetParent(value);
            }
        }

        /// <summary>
        /// The Position getters below still read the old LocalToWorld, because it has not been
        /// rebuilt yet, so the world position is kept across reparenting. LocalRotation is kept as
        /// it was, so the world rotation can change.
        /// </summary>
        public void SetParent(object p)
        {
            Parent?.children.Remove(this);
            parent = p;
            Parent?.children.Add(this);

            if (parent == null)
            {
                LocalPosition = Position;
            }
            else
            {
                LocalPosition = Vector2.Transform(Position, Matrix.Invert(Parent.LocalToWorld));
            }
        }

        /// <summary>
        /// A unit vector for the world rotation: a rotation of 0 gives (1, 0).
        /// </summary>
        public Vector2 Forward => new Vector2(Mathf.Cos(Rotation), Mathf.Sin(Rotation));

        private void UpdateLocalToWorldMatrix()
        {
            // Rotates about the local origin and then translates; multiplying by the parent's
            // matrix afterwards places the result in the parent's frame.
            model = Matrix.CreateRotationZ(localRotation) * Matrix.CreateTranslation(new Vector3(localPosition.X, localPosition.Y, 0));

            if (parent != null)
            {
                LocalToWorld = model * Parent.LocalToWorld;
            }
            else
            {
                LocalToWorld = model;
            }
        }

        public override void Destroy(float delay = 0)
        {
            base.Destroy(delay);

            // Children are destroyed with the same delay as their parent.
            foreach (Transform child in this)
            {
                child.Destroy(delay);
            }
        }

        public IEnumerator<Transform> GetEnumerator()
        {
            return children.Cast<Transform>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }
}
