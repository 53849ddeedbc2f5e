/*
 * Event data for SceneManager.SceneLoaded, carrying the scene that LoadScene has just prepared.
 */
using System;

namespace GameCore
{
    public class SceneLoadEventArgs : EventArgs
    {
        public Scene Scene { get; }

        public SceneLoadEventArgs(Scene scene)
        {
            Scene = scene;
        }
    }
}
