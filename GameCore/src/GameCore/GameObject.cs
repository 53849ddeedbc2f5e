/*
 * Base entity that registers itself with the active scene on construction and then receives Awake,
 * Update, Draw and gizmo calls from that scene. The scene awakens new objects and files them by
 * layer on its next update. Destruction only queues the object with the scene, which removes it
 * once its delay has passed.
 */
using System;

using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    /// <summary>
    ///     Base class for all game entities in scenes.
    /// </summary>
    public class GameObject : IUpdateable, IDrawable, IDrawableGizmo
    {
        public string name;
        public int tag;
        protected internal bool isAwake;
        protected bool active;
        protected bool activeSelf;
        private bool preDestroy;
        protected int layer;

        public bool ActiveInScene => active && activeSelf;
        public Scene Scene { get; }
        public bool IsDestroyed { get; private set; }
        public virtual bool IsVisible => true;

        public int Layer
        {
            get => layer;
            set
            {
                // Before its first Awake the object is in no layer list, and the scene files it by
                // its current Layer at that point, so only awake objects are moved between lists.
                if (value != layer && isAwake)
                {
                    Scene.layers[layer].Remove(this);
                    Scene.layers[value].Add(this);
                }

                layer = value;
            }
        }

        public GameObject()
        {
            active = true;
            activeSelf = true;
            Scene = SceneManager.ActiveScene;
            // Construction fails with ArgumentNullException when no scene is active.
            if (Scene == null)
            {
                throw new ArgumentNullException(nameof(Scene),
                                                "The object can not be instantiated, because there is no active scene!");
            }

            name = string.Empty;
            // Enable and OnEnable fire here, inside the base constructor, before any derived
            // constructor body runs.
            Scene.AddGameObject(this);
        }

        public virtual void Awake()
        {
        }

        public GameObject(string name) : this()
        {
            this.name = name;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }

        public event EventHandler<EventArgs> Enable;

        internal void GameObject_Enable(object sender, EventArgs e)
        {
            Enable?.Invoke(sender, e);
        }

        protected internal virtual void OnEnable()
        {
        }

        public event EventHandler<EventArgs> Disable;

        internal void GameObject_Disable(object sender, EventArgs e)
        {
            Disable?.Invoke(sender, e);
        }

        protected internal virtual void OnDisable()
        {
        }

        public virtual void Destroy(float delay = 0)
        {
            DestroyInstance(this, delay);
        }

        public static void DestroyInstance(GameObject gameObject, float delay = 0)
        {
            // Repeated calls are ignored, so a second Destroy cannot shorten or extend the first
            // delay.
            if (gameObject.preDestroy)
            {
                return;
            }

            gameObject.preDestroy = true;

            if (delay <= 0)
            {
                // With no delay the object is flagged at once, so the scene skips its Update from
                // then on, though it stays in its layer until the queued removal runs.
                gameObject.IsDestroyed = true;
            }

            gameObject.Scene.AddDestroyedObject(gameObject, delay);
        }

        public class StateChangeEventArgs : EventArgs
        {
            public bool Enabled { get; }

            public StateChangeEventArgs(bool enabled)
            {
                Enabled = enabled;
            }
        }
    }
}
