/*
 * Holds a scene's game objects in eight numbered layer lists and drives their lifecycle. New
 * objects wait in a pending list until the next Update, which files them by layer and calls Awake.
 * Every awake, active, undestroyed object is then updated, and queued destructions whose time has
 * come are removed from their layer and their parent. Drawing and gizmos walk the same layer
 * lists.
 */
using System;
using System.Collections.Generic;

using GameCore.UI;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    /// <summary>
    ///     Used to manage states and interactions in the game.
    /// </summary>
    public class Scene : IUpdateable, IDrawable, IDrawableGizmo
    {
        protected ContentManager Content { get; }
        public AssetManager Assets { get; }

        /// <summary>
        /// The constructor creates keys 0 to 7; the Layer enum names some of them, and a layer
        /// number outside that range fails the dictionary lookup.
        /// </summary>
        public Dictionary<int, List<GameObject>> layers = new Dictionary<int, List<GameObject>>();

        private const int LAYER_COUNT = 8;
        private readonly List<GameObject> instantiatedObjects = new List<GameObject>();
        private readonly List<GameObjectTimestampPair> destroyedObjects = new List<GameObjectTimestampPair>();
        public Canvas canvas;

        public bool allowSceneLoad = true;

        public enum Layer
        {
            Default = 0,
            SubUI = 5,
            UI = 6,
            Overlay = 7
        }

        public Scene()
        {
            Content = SceneManager.Content;
            Assets = new AssetManager(Content);

            for (int i = 0; i < LAYER_COUNT; i++)
            {
                layers.Add(i, new List<GameObject>());
            }
        }
        
        public virtual void LoadContent()
        {
        }
        
        public virtual void Initialize()
        {
        }

        internal void AddGameObject(GameObject gameObject)
        {
            // Called from the GameObject constructor, so Enable handlers see an object that is not
            // yet awake or in any layer.
            gameObject.GameObject_Enable(this, EventArgs.Empty);
            gameObject.OnEnable();
            instantiatedObjects.Add(gameObject);
        }

        /// <summary>
        /// Occurs when the scene has finished loading.
        /// </summary>
        public event EventHandler<SceneLoadEventArgs> Loaded;

        internal void Scene_Loaded(object sender, SceneLoadEventArgs e)
        {
            Loaded?.Invoke(sender, e);
        }

        internal void AddDestroyedObject(GameObject gameObject, float delay = 0.0f)
        {
            // Stores an absolute removal time: at TotalTime 10 with a delay of 2, the object is
            // removed on the first Update where TotalTime is 12 or more.
            destroyedObjects.Add(new GameObjectTimestampPair
                                 {
                                     gameObject = gameObject, time = Time.TotalTime + delay
                                 });
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Draws one layer; the caller chooses the layer order and the sprite batch state.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int layer)
        {
            foreach (var gameObject in layers[layer])
            {
                if (gameObject.isAwake && gameObject.ActiveInScene && gameObject.IsVisible)
                {
                    gameObject.Draw(spriteBatch);
                }
            }
        }

        public void ClearLayer(int layer)
        {
            // Only empties the list; the objects receive no Destroy or OnDisable call.
            layers[layer].Clear();
        }

        public void ClearAllLayer()
        {
            foreach (var layer in layers)
            {
                layer.Value.Clear();
            }
        }

        public virtual void Update()
        {
            // The indexed loop rereads Count, so objects created inside Awake are filed and
            // awakened in the same pass.
            for (int i = 0; i < instantiatedObjects.Count; i++)
            {
                var gameObject = instantiatedObjects[i];
                layers[gameObject.Layer].Add(gameObject);
                gameObject.Awake();
                gameObject.isAwake = true;
            }

            instantiatedObjects.Clear();

            // Updating layers
            foreach (var layer in layers)
            {
                foreach (var gameObject in layer.Value)
                {
                    if (gameObject.isAwake && gameObject.ActiveInScene && !gameObject.IsDestroyed)
                    {
                        gameObject.Update();
                    }
                }
            }

            // Walked backwards because entries are removed while iterating.
            for (int i = destroyedObjects.Count - 1; i >= 0; i--)
            {
                if (destroyedObjects[i].time <= Time.TotalTime)
                {
                    RemoveFromLayer(destroyedObjects[i].gameObject);

                    if (destroyedObjects[i].gameObject is Transform transform)
                    {
                        // Detaches a Transform from its parent so that the parent no longer holds
                        // it.
                        transform.Parent?.children.Remove(transform);
                    }

                    destroyedObjects.Remove(destroyedObjects[i]);
                }
            }
        }

        private void RemoveFromLayer(GameObject gameObject)
        {
            gameObject.Scene.layers[gameObject.Layer].Remove(gameObject);
        }

        public void OnDrawGizmos()
        {
            foreach (var layer in layers)
            {
                foreach (var gameObject in layer.Value)
                {
                    if (gameObject.ActiveInScene)
                    {
                        // Reset before each object so that each one starts drawing gizmos in world
                        // space.
                        Gizmos.UseWorldMatrix();
                        gameObject.OnDrawGizmos();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A queued destruction: the object, and the TotalTime at or after which Update removes it.
    /// </summary>
    public class GameObjectTimestampPair
    {
        public GameObject gameObject;
        public float time;
    }
}
