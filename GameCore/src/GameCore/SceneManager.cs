/*
 * SceneManager keeps the set of running scenes and drives their update and draw each frame.
 * LoadScene prepares a scene at once but only queues it, and UpdateScenes moves queued scenes into
 * the running set when the scene allows it. UnloadScene also only queues, and removal happens
 * after every running scene has updated, so the running set is never changed while it is being
 * enumerated. DrawScenes then draws each running scene in a fixed series of sprite batch passes:
 * world layers, the UI layers, and gizmos.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCore
{
    public static class SceneManager
    {
        /// <summary>
        /// Raised with a null sender, since the manager is static.
        /// </summary>
        public static event EventHandler<SceneLoadEventArgs> SceneLoaded;
        public static Scene ActiveScene { get; private set; }
        public static ContentManager Content { get; set; }
        public static Game Game { get; private set; }

        /// <summary>
        /// A HashSet, so loading the same scene twice still updates and draws it only once; its
        /// enumeration order, and therefore the order scenes are drawn in, is not guaranteed.
        /// </summary>
        static readonly HashSet<Scene> loaded = new HashSet<Scene>();
        static readonly List<Scene> addedScenes = new List<Scene>();
        static readonly List<Scene> removedScenes = new List<Scene>();
        /// <summary>
        /// Toggled with F1 in UpdateScenes; when false, DrawScenes skips the SubUI, UI and Overlay
        /// passes.
        /// </summary>
        static bool drawUI = true;

        public static void Initialize(ContentManager content, Game game)
        {
            Content = content;
            Game = game;
        }

        /// <summary>
        /// A null scene is ignored. Otherwise the steps run in order: content is loaded, the scene
        /// becomes active if asked, it is initialized, and then it is queued for UpdateScenes.
        /// </summary>
        public static void LoadScene(Scene scene, bool loadAsActive = true)
        {
            if (scene != null)
            {
                scene.LoadContent();

                if (loadAsActive)
                    ActiveScene = scene;

                scene.Initialize();
                addedScenes.Add(scene);

                // The check runs after Initialize and after queueing, so a scene that throws here
                // is already in addedScenes.
                if (Camera.main == null)
                    throw new MissingMainCameraException("A main camera is missing from the scene!");
                
                // The global listeners are notified before the scene's own handler.
                SceneLoaded?.Invoke(null, new SceneLoadEventArgs(scene));
                scene.Scene_Loaded(null, new SceneLoadEventArgs(scene));
            }
        }

        public static void UnloadScene(Scene scene)
        {
            removedScenes.Add(scene);
        }

        public static void UpdateScenes()
        {
            // Walks backwards so RemoveAt does not shift entries that have not been visited yet; a
            // scene whose allowSceneLoad is still false stays queued and is checked again next
            // frame.
            for (int i = addedScenes.Count - 1; i >= 0; i--)
            {
                if (addedScenes[i].allowSceneLoad)
                {
                    loaded.Add(addedScenes[i]);
                    addedScenes.RemoveAt(i);
                }
            }
            foreach (Scene item in loaded)
            {
                item.Update();
            }
            // Removals are applied only after the update loop, so a scene can unload itself or
            // another scene from inside Update.
            for (int i = removedScenes.Count - 1; i >= 0; i--)
            {
                loaded.Remove(removedScenes[i]);
            }
            removedScenes.Clear();

            if (Input.GetKeyDown(Keys.F1))
            {
                drawUI = !drawUI;
            }
        }
        public static void DrawScenes(SpriteBatch spriteBatch)
        {
            foreach (Scene item in loaded)
            {
                // World passes use the camera matrix; this one draws the Default layer.
                spriteBatch.Begin(SpriteSortMode.FrontToBack, null, SamplerState.PointWrap, null, null, null, Camera.main.WorldToScreenMatrix);
                item.Draw(spriteBatch, (int)Scene.Layer.Default);
                spriteBatch.End();

                // The second world pass draws layer 1 with the same batch settings, after the
                // Default layer.
                spriteBatch.Begin(SpriteSortMode.FrontToBack, null, SamplerState.PointWrap, null, null, null, Camera.main.WorldToScreenMatrix);
                item.Draw(spriteBatch, 1);
                spriteBatch.End();

                if (drawUI)
                {
                    // UI passes begin with no transform matrix, so UI is drawn in screen
                    // coordinates, with Deferred sorting keeping call order.
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);
                    item.Draw(spriteBatch, (int)Scene.Layer.SubUI);
                    spriteBatch.End();

                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);
                    item.Draw(spriteBatch, (int)Scene.Layer.UI);
                    spriteBatch.End();

                    // Overlay sorts FrontToBack by depth instead of keeping call order.
                    spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied, SamplerState.PointClamp);
                    item.Draw(spriteBatch, (int)Scene.Layer.Overlay);
                    spriteBatch.End();
                }

                if (Gizmos.enabled)
                {
                    // No matrix is passed here because Gizmos transforms its own points with
                    // Gizmos.matrix.
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointWrap);
                    item.OnDrawGizmos();
                    spriteBatch.End();
                }

                // Called after every batch above has ended, so no batch is open at this point.
                item.Draw(spriteBatch);
            }
        }
    }
}
