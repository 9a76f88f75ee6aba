// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders that the host
// registers by index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<Action> scenes = new List<Action>();

        /// <summary>
        /// Destroys the current scene's objects but those kept by DontDestroyOnLoad, then builds scene _index.
        /// </summary>
        public static void LoadScene(int _index)
        {
            foreach (Transform root in Engine.live.OfType<Transform>().Where(t => t.parent == null && !t.gameObject.kept).ToArray())
            {
                Object.Destroy(root.gameObject);
            }
            Engine.Build(scenes[_index]);
        }
    }
}
